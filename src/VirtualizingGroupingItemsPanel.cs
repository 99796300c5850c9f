using System;
using System.Windows;
using System.Windows.Controls;
using EvdaZa.Extensions;

namespace EvdaZa
{
    /// <summary>
    /// A virtualizing stack panel for grouped items that tells the size of its items.
    /// </summary>
    public class VirtualizingGroupingItemsPanel : VirtualizingStackPanel
    {
        public static readonly DependencyProperty ItemSizeProperty =
            DependencyProperty.Register("ItemSize", typeof(Size), typeof(VirtualizingGroupingItemsPanel), new PropertyMetadata(Size.Empty));

        /// <summary>
        /// Gets or sets the size of the items.
        /// </summary>
        public Size ItemSize
        {
            get { return (Size)GetValue(ItemSizeProperty); }
            set { SetValue(ItemSizeProperty, value); }
        }

        /// <summary>
        /// Gets the item size of the items panel of the items control or items host.
        /// </summary>
        /// <param name="itemsControl">The items control or items host; null gives Size.Empty.</param>
        /// <returns>Returns the ItemSize of the items panel.</returns>
        /// <exception cref="InvalidOperationException">The items panel is not a VirtualizingGroupingItemsPanel.</exception>
        public static Size GetItemSize(FrameworkElement itemsControl)
        {
            if (itemsControl == null)
                return Size.Empty;

            var panel = itemsControl.TryFindDescendant<Panel>(p => p.IsItemsHost) as VirtualizingGroupingItemsPanel;
            if (panel == null)
                throw new InvalidOperationException("The items panel is not a VirtualizingGroupingItemsPanel.");

            return panel.ItemSize;
        }
    }
}
