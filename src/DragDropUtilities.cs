using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using EvdaZa.Extensions;

namespace EvdaZa
{
    /// <summary>
    /// Provides utility methods associated with Drag and Drop operations.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public static class DragDropUtilities
    {
        #region Find typed item in visual tree as used for the first DataTemplateIndex example


        /// <summary>
        /// Gets the first direct child windows of a dependency object. Use this to iterate through the top level items in an item control.
        /// </summary>
        /// <param name="itemsControl">ItemsControl object to handle</param>
        /// <param name="item">Dependency object parameter we want get item container</param>
        /// <returns>Returns the container object or null</returns>
        public static FrameworkElement GetItemContainer(ItemsControl itemsControl, DependencyObject item)
        {
            // Only a ContentControl ancestor that the generator knows as a container counts. A
            // GroupItem result is turned into null so callers can fall back to the nearest item.
            if (itemsControl == null)
                throw new ArgumentNullException("itemsControl");
            if (item == null)
                throw new ArgumentNullException("item");

            ItemContainerGenerator gen = itemsControl.ItemContainerGenerator;

            var container = item.TryFindAncestor<ContentControl>(itemsControl, (c) =>
            {
                return gen.IndexFromContainer(c) >= 0;
            });

            // remove none content group object
            if (container is GroupItem)
                return null;

            return container;
        }

        /// <summary>
        /// Gets nearest container of the item's container.
        /// </summary>
        /// <param name="itemsControl">ItemsControl object to handle</param>
        /// <param name="e">Drag event parameter</param>
        /// <returns>Returns the nearest container of the item's container or null</returns>
        public static FrameworkElement GetNearestContainer(ItemsControl itemsControl, DragEventArgs e)
        {
            if (itemsControl == null)
                throw new ArgumentNullException("itemsControl");
            if (e == null)
                throw new ArgumentNullException("e");

            // any record in underlaying control
            if (itemsControl.Items.Count <= 0)
                return null;

            // be siple for now. Use ItemContainerGenerator service for enumeration
            ItemContainerGenerator gen = itemsControl.ItemContainerGenerator;
            FrameworkElement next_closest_item_container = null;

            Double currentOverlapDistance = Double.MaxValue;
            // Starts from the first realised container and walks upward by index. The walk stops
            // at the first index with no container, or once the distance begins to grow after a
            // minimum.
            var generatorIndex = ((IItemContainerGenerator)gen).IndexFromGeneratorPosition(new GeneratorPosition(0, 0));

            for (; ; )
            {
                FrameworkElement nextItemContainerInPanel = (FrameworkElement)itemsControl.ItemContainerGenerator.ContainerFromIndex(generatorIndex);

                if (nextItemContainerInPanel == null)
                    break;

                // The container centre is measured in the container's own coordinates plus its
                // margin, and compared with the cursor position in the same coordinates.
                Point ItemContainerCenter = new Point(nextItemContainerInPanel.Margin.Left + nextItemContainerInPanel.ActualWidth * 0.5,
                                                      nextItemContainerInPanel.Margin.Top + nextItemContainerInPanel.ActualHeight * 0.5);

                Point DragDropObjectCenter = e.GetPosition(nextItemContainerInPanel);

                Vector diff = ItemContainerCenter - DragDropObjectCenter;

                if (diff.Length < currentOverlapDistance)
                {
                    currentOverlapDistance = diff.Length;
                    next_closest_item_container = nextItemContainerInPanel;
                }
                else if (next_closest_item_container != null)
                    break; // stop

                generatorIndex++;
            }
            return next_closest_item_container;
        }

        /// <summary>
        /// Gets the first direct child windows of a dependency object. Use this to iterate through the top level items in an item control.
        /// </summary>
        /// <param name="itemsHost">ItemsControl object to handle</param>
        /// <param name="item">Dependency object parameter we want get item container</param>
        /// <returns>Returns the container object or null</returns>
        public static FrameworkElement GetItemContainer(IItemsHost itemsHost, DependencyObject item)
        {
            if (itemsHost == null)
                throw new ArgumentNullException("itemsHost");
            if (item == null)
                throw new ArgumentNullException("item");

            var container = item.TryFindAncestor<ContentControl>(itemsHost as DependencyObject, (c) =>
            {
                return itemsHost.ContainsItemContainer(c);
            });

            // remove none content group object
            if (container is IGroupHost)
                return null;

            return container;
        }

        /// <summary>
        /// Gets nearest container of the item's container.
        /// </summary>
        /// <param name="itemsHost">ItemsControl object to handle</param>
        /// <param name="e">Drag event parameter</param>
        /// <returns>Returns the nearest container of the item's container or null</returns>
        public static FrameworkElement GetNearestContainer(IItemsHost itemsHost, DragEventArgs e)
        {
            if (itemsHost == null)
                throw new ArgumentNullException("itemsHost");
            if (e == null)
                throw new ArgumentNullException("e");

            // any record in underlaying control
            if (itemsHost.Items.Count <= 0)
                return null;

            // be siple for now. Use ItemContainerGenerator service for enumeration
            FrameworkElement next_closest_item_container = null;

            Double currentOverlapDistance = Double.MaxValue;

            // Copied to a list before enumerating, and uses the same early stop as the
            // ItemsControl overload.
            foreach (var itemContainer in itemsHost.ItemContainers.OfType<FrameworkElement>().ToList())
            {
                Point ItemContainerCenter = new Point(itemContainer.Margin.Left + itemContainer.ActualWidth * 0.5,
                                                      itemContainer.Margin.Top + itemContainer.ActualHeight * 0.5);

                Point DragDropObjectCenter = e.GetPosition(itemContainer);

                Vector diff = ItemContainerCenter - DragDropObjectCenter;

                if (diff.Length < currentOverlapDistance)
                {
                    currentOverlapDistance = diff.Length;
                    next_closest_item_container = itemContainer;
                }
                else if (next_closest_item_container != null)
                    break; // stop

            }
            return next_closest_item_container;
        }

        #endregion


        #region Visual tree helper methods

        /// <summary>
        /// Find the topmost ancestor of a dependency object.
        /// </summary>
        /// <param name="item">Dependency object parameter.</param>
        /// <returns>Topmost parent item</returns>
        public static DependencyObject FindTopAncestor(DependencyObject item)
        {
            // Walks visual parents only. A non-visual item makes VisualTreeHelper.GetParent throw.
            DependencyObject parent;
            do
            {
                parent = VisualTreeHelper.GetParent(item);
                if (parent != null)
                    item = parent;
            }
            while (parent != null);

            return item;
        }
        #endregion

        /// <summary>
        /// Determine if the position is more than half way across the container.
        /// </summary>
        /// <param name="container">The framework element of the drop target.</param>
        /// <param name="clickedPoint">The clicked position.</param> 
        /// <param name="hasVerticalOrientation">Flag indicating whether the drop target has vertical orientation.</param>
        /// <returns>Flag indicating whether the position is more than halfway across the container</returns>
        public static Boolean IsInFirstHalf(FrameworkElement container, Point clickedPoint, Boolean hasVerticalOrientation)
        {
            if (container == null)
                throw new ArgumentNullException("container");

            if (hasVerticalOrientation)
                return clickedPoint.Y < (container.ActualHeight / 2);

            return clickedPoint.X < (container.ActualWidth / 2);
        }

        /// <summary>
        /// Check to see if the drag movement is large enough to start a drag/drop operation.
        /// </summary>
        /// <param name="initialMousePosition">The initial click position.</param>
        /// <param name="currentPosition">The current click position.</param>
        /// <returns></returns>
        public static Boolean IsMovementBigEnough(Point initialMousePosition, Point currentPosition)
        {
            // True as soon as either axis reaches the system drag threshold.
            return Math.Abs(currentPosition.X - initialMousePosition.X) >= SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(currentPosition.Y - initialMousePosition.Y) >= SystemParameters.MinimumVerticalDragDistance;
        }
    }
}
