using System;
using System.Collections;
using System.Windows;

namespace EvdaZa
{
    /// <summary>
    /// A drop target that hosts item containers without being an ItemsControl.
    /// </summary>
    public interface IItemsHost
    {
        /// <summary>
        /// Gets the data items.
        /// </summary>
        ICollection Items { get; }

        /// <summary>
        /// Gets the item containers that are realised.
        /// </summary>
        IEnumerable ItemContainers { get; }

        Boolean ContainsItemContainer(DependencyObject container);

        DependencyObject ContainerFromIndex(Int32 index);

        Int32 IndexFromContainer(DependencyObject container);
    }

    /// <summary>
    /// Marks the container of a group of items in an IItemsHost.
    /// </summary>
    public interface IGroupHost
    {
    }

    /// <summary>
    /// Marks an element that is a drop target item of its parent drop target.
    /// </summary>
    public interface IDropTargetItem
    {
    }
}
