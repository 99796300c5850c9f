using System;
using System.Windows;
using System.Windows.Controls;
using EvdaZa.Extensions;

namespace EvdaZa
{
    /// <summary>
    /// Provides the drag and drop settings of elements.
    /// </summary>
    public static class DragDropHelper
    {
        public static readonly DependencyProperty AutoScrollVelocityProperty =
            DependencyProperty.RegisterAttached("AutoScrollVelocity", typeof(Point), typeof(DragDropHelper), new PropertyMetadata(new Point(1, 1)));

        public static Point GetAutoScrollVelocity(DependencyObject obj)
        {
            return (Point)obj.GetValue(AutoScrollVelocityProperty);
        }

        public static void SetAutoScrollVelocity(DependencyObject obj, Point value)
        {
            obj.SetValue(AutoScrollVelocityProperty, value);
        }

        /// <summary>
        /// Gets the insert and scroll orientation from the panel that hosts the item container.
        /// </summary>
        /// <param name="target">The drop target, where the search for the panel ends.</param>
        /// <param name="itemContainer">The item container.</param>
        /// <returns>Returns the orientation flags; the vertical pair when the panel has no orientation.</returns>
        public static DragDropOrientations GetOrientation(FrameworkElement target, FrameworkElement itemContainer)
        {
            var panel = itemContainer.TryFindAncestor<Panel>(target, p => p.IsItemsHost);

            // A wrap panel inserts along its orientation and scrolls across it.
            var wrapPanel = panel as WrapPanel;
            if (wrapPanel != null)
                return wrapPanel.Orientation == Orientation.Horizontal
                    ? DragDropOrientations.HorizontalInsert | DragDropOrientations.VerticalScroll
                    : DragDropOrientations.VerticalInsert | DragDropOrientations.HorizontalScroll;

            var stackPanel = panel as StackPanel;
            var virtualizingStackPanel = panel as VirtualizingStackPanel;
            if ((stackPanel != null && stackPanel.Orientation == Orientation.Horizontal) ||
                (virtualizingStackPanel != null && virtualizingStackPanel.Orientation == Orientation.Horizontal))
                return DragDropOrientations.HorizontalInsert | DragDropOrientations.HorizontalScroll;

            return DragDropOrientations.VerticalInsert | DragDropOrientations.VerticalScroll;
        }
    }
}
