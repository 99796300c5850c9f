/*
 * Attached properties turn an ItemsControl into a drag source and any FrameworkElement into a drop
 * target by hooking their mouse and drag events. A left press records the start point and the item
 * container under it, and a move far enough away starts a blocking DoDragDrop with the data item
 * stored under the DragDropHelper type. While the item is dragged over a target, a SimpleInsertion
 * chosen by TargetType is created lazily, kept in a private attached property, drawn and used for
 * auto-scrolling, and then cleared on leave or drop. On drop the DropCommand runs if it can;
 * otherwise an internal drag moves the item between the source and target item lists.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using EvdaZa.Extensions;

namespace EvdaZa
{
    /// <summary>
    /// Provides the attached properties that make items controls drag sources and elements drop
    /// targets, and joins them to the insertion strategies.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    public static class DragDropHelper
    {
        // The scroll vector grows to a few hundred at the edge of the target, so it is scaled down
        // to the offset scrolled for each DragOver.
        private const Double autoScrollScale = 0.01;

        // One drag at a time: the position and container of the last left button press, and the
        // items control that the running drag started from.
        private static Point dragStartPosition;
        /// <summary>
        /// Null unless a press on a container is pending; the left button being released, or a drag
        /// starting, sets it back to null.
        /// </summary>
        private static FrameworkElement dragContainer;
        /// <summary>
        /// Set only while DoDragDrop runs, which blocks until the drop or cancel, so OnDrop can
        /// read the source list from it.
        /// </summary>
        private static ItemsControl dragSource;

        #region Attached properties

        public static readonly DependencyProperty AutoScrollVelocityProperty =
            DependencyProperty.RegisterAttached("AutoScrollVelocity", typeof(Point), typeof(DragDropHelper), new PropertyMetadata(new Point(1, 1)));

        /// <summary>
        /// The change callback casts the owner to ItemsControl, so any other owner throws an
        /// InvalidCastException.
        /// </summary>
        public static readonly DependencyProperty IsDragSourceProperty =
            DependencyProperty.RegisterAttached("IsDragSource", typeof(Boolean), typeof(DragDropHelper), new PropertyMetadata(false, OnIsDragSourceChanged));

        /// <summary>
        /// The change callback casts the owner to FrameworkElement and makes AllowDrop follow the
        /// value.
        /// </summary>
        public static readonly DependencyProperty IsDropTargetProperty =
            DependencyProperty.RegisterAttached("IsDropTarget", typeof(Boolean), typeof(DragDropHelper), new PropertyMetadata(false, OnIsDropTargetChanged));

        /// <summary>
        /// Decides the insertion class when the insertion is first created for a drag, and is
        /// passed to PrepareAutoScrolling on each DragOver.
        /// </summary>
        public static readonly DependencyProperty TargetTypeProperty =
            DependencyProperty.RegisterAttached("TargetType", typeof(TargetType), typeof(DragDropHelper), new PropertyMetadata(TargetType.Insert));

        /// <summary>
        /// Tried first on drop; when it is null or CanExecute is false, the built-in list move runs
        /// for internal drags.
        /// </summary>
        public static readonly DependencyProperty DropCommandProperty =
            DependencyProperty.RegisterAttached("DropCommand", typeof(ICommand), typeof(DragDropHelper), new PropertyMetadata(null));

        // The insertion strategy of a drop target while something is dragged over it.
        private static readonly DependencyProperty InsertionProperty =
            DependencyProperty.RegisterAttached("Insertion", typeof(SimpleInsertion), typeof(DragDropHelper), new PropertyMetadata(null));

        public static Point GetAutoScrollVelocity(DependencyObject obj)
        {
            return (Point)obj.GetValue(AutoScrollVelocityProperty);
        }

        public static void SetAutoScrollVelocity(DependencyObject obj, Point value)
        {
            obj.SetValue(AutoScrollVelocityProperty, value);
        }

        public static Boolean GetIsDragSource(DependencyObject obj)
        {
            return (Boolean)obj.GetValue(IsDragSourceProperty);
        }

        public static void SetIsDragSource(DependencyObject obj, Boolean value)
        {
            obj.SetValue(IsDragSourceProperty, value);
        }

        public static Boolean GetIsDropTarget(DependencyObject obj)
        {
            return (Boolean)obj.GetValue(IsDropTargetProperty);
        }

        public static void SetIsDropTarget(DependencyObject obj, Boolean value)
        {
            obj.SetValue(IsDropTargetProperty, value);
        }

        public static TargetType GetTargetType(DependencyObject obj)
        {
            return (TargetType)obj.GetValue(TargetTypeProperty);
        }

        public static void SetTargetType(DependencyObject obj, TargetType value)
        {
            obj.SetValue(TargetTypeProperty, value);
        }

        public static ICommand GetDropCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(DropCommandProperty);
        }

        public static void SetDropCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(DropCommandProperty, value);
        }

        #endregion

        /// <summary>
        /// Gets the insert and scroll orientation from the panel that hosts the item container.
        /// </summary>
        /// <param name="target">The drop target, where the search for the panel ends.</param>
        /// <param name="itemContainer">The item container.</param>
        /// <returns>Returns the orientation flags; the vertical pair when the panel has no orientation.</returns>
        public static DragDropOrientations GetOrientation(FrameworkElement target, FrameworkElement itemContainer)
        {
            // Walks up from the container, stopping before target, to the first panel that hosts
            // the items; when none is found, panel is null and both casts below fail, which gives
            // the vertical default.
            var panel = itemContainer.TryFindAncestor<Panel>(target, p => p.IsItemsHost);

            // A wrap panel inserts along its orientation and scrolls across it.
            var wrapPanel = panel as WrapPanel;
            // A horizontal WrapPanel gives HorizontalInsert | VerticalScroll = 2 | 4 = 6.
            if (wrapPanel != null)
                return wrapPanel.Orientation == Orientation.Horizontal
                    ? DragDropOrientations.HorizontalInsert | DragDropOrientations.VerticalScroll
                    : DragDropOrientations.VerticalInsert | DragDropOrientations.HorizontalScroll;

            var stackPanel = panel as StackPanel;
            var virtualizingStackPanel = panel as VirtualizingStackPanel;
            // VirtualizingStackPanel does not derive from StackPanel, so both are checked; a
            // horizontal one gives 2 | 8 = 10.
            if ((stackPanel != null && stackPanel.Orientation == Orientation.Horizontal) ||
                (virtualizingStackPanel != null && virtualizingStackPanel.Orientation == Orientation.Horizontal))
                return DragDropOrientations.HorizontalInsert | DragDropOrientations.HorizontalScroll;

            // Vertical stacks, any other panel type and a missing panel all give 1 | 4 = 5.
            return DragDropOrientations.VerticalInsert | DragDropOrientations.VerticalScroll;
        }

        #region Drag source

        private static void OnIsDragSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var itemsControl = (ItemsControl)d;
            // A dependency property callback runs only when the value really changes, so handlers
            // are added once on each switch from false to true.
            if ((Boolean)e.NewValue)
            {
                // Tunnelling preview events reach the items control before its items can mark the
                // press as handled.
                itemsControl.PreviewMouseLeftButtonDown += OnDragSourceMouseLeftButtonDown;
                itemsControl.PreviewMouseMove += OnDragSourceMouseMove;
            }
            else
            {
                itemsControl.PreviewMouseLeftButtonDown -= OnDragSourceMouseLeftButtonDown;
                itemsControl.PreviewMouseMove -= OnDragSourceMouseMove;
            }
        }

        private static void OnDragSourceMouseLeftButtonDown(Object sender, MouseButtonEventArgs e)
        {
            var itemsControl = (ItemsControl)sender;
            dragStartPosition = e.GetPosition(itemsControl);
            // A null container here stops any drag from this press, because the move handler
            // checks it.
            dragContainer = DragDropUtilities.GetItemContainer(itemsControl, e.OriginalSource as DependencyObject);
        }

        private static void OnDragSourceMouseMove(Object sender, MouseEventArgs e)
        {
            // A press that has ended can no longer start a drag.
            if (e.LeftButton != MouseButtonState.Pressed)
                dragContainer = null;

            var itemsControl = (ItemsControl)sender;
            // A drag needs both a pending container and enough movement from the press point.
            if (dragContainer == null || !DragDropUtilities.IsMovementBigEnough(dragStartPosition, e.GetPosition(itemsControl)))
                return;

            // The data item is stored under the DragDropHelper type, so the drop target knows the
            // drag as internal.
            var data = new DataObject(typeof(DragDropHelper), itemsControl.ItemContainerGenerator.ItemFromContainer(dragContainer));
            // Cleared before the drag so that later moves of the same press cannot start a second
            // drag.
            dragContainer = null;
            dragSource = itemsControl;
            DragDrop.DoDragDrop(itemsControl, data, DragDropEffects.Move);
            dragSource = null;
        }

        #endregion

        #region Drop target

        private static void OnIsDropTargetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (FrameworkElement)d;
            element.AllowDrop = (Boolean)e.NewValue;
            if (element.AllowDrop)
            {
                // DragEnter shares the DragOver handler, so the mark and scrolling start as soon
                // as the cursor enters.
                element.DragEnter += OnDragOver;
                element.DragOver += OnDragOver;
                element.DragLeave += OnDragLeave;
                element.Drop += OnDrop;
            }
            else
            {
                element.DragEnter -= OnDragOver;
                element.DragOver -= OnDragOver;
                element.DragLeave -= OnDragLeave;
                element.Drop -= OnDrop;
            }
        }

        private static SimpleInsertion GetInsertion(FrameworkElement element)
        {
            var insertion = (SimpleInsertion)element.GetValue(InsertionProperty);
            // Created on the first DragEnter or DragOver of a drag and kept until leave or drop,
            // so the TargetType in force at that moment decides the class for the whole pass.
            if (insertion == null)
            {
                insertion = CreateInsertion(GetTargetType(element));
                element.SetValue(InsertionProperty, insertion);
            }
            return insertion;
        }

        private static SimpleInsertion CreateInsertion(TargetType targetType)
        {
            switch (targetType)
            {
                case TargetType.ShowContent:
                    return new ScrollableInsertion();
                case TargetType.ShowHover:
                    return new HoveringAdorner();
                // Insert, and any value not listed, hands AdornedInsertion a factory that builds
                // an InsertionAdorner from the separator direction, the half, the adorned element
                // and its adorner layer.
                default:
                    return new AdornedInsertion((isSeparatorHorizontal, isInFirstHalf, adornedElement, adornerLayer) =>
                        new InsertionAdorner(isSeparatorHorizontal, isInFirstHalf, adornedElement, adornerLayer));
            }
        }

        private static void OnDragOver(Object sender, DragEventArgs e)
        {
            var element = (FrameworkElement)sender;
            var insertion = GetInsertion(element);

            // The mark leaves the item it was on before the item under the cursor is worked out.
            insertion.RemoveAdorner();
            // The mark is removed before the scroll vector is prepared and shown again afterwards,
            // so it can follow the item now under the cursor.
            Vector scrollVector = insertion.PrepareAutoScrolling(e, element, GetTargetType(element));
            insertion.ShowAdorner(true);

            // Takes the first ScrollViewer met in the visual tree under the target, since the
            // predicate accepts any; without one the target does not scroll.
            var scrollViewer = element.TryFindDescendant<ScrollViewer>(s => true);
            if (scrollViewer != null)
            {
                // A vector of (0, 300) moves the vertical offset down by 300 × 0.01 = 3.
                scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset + scrollVector.X * autoScrollScale);
                scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + scrollVector.Y * autoScrollScale);
            }

            e.Effects = e.IsDragSourceInternal() ? DragDropEffects.Move : DragDropEffects.None;
            // Marking the event handled keeps enclosing drop targets from handling the same drag.
            e.Handled = true;
        }

        private static SimpleInsertion RemoveInsertion(FrameworkElement element)
        {
            // GetInsertion creates one if none exists yet, so a drop with no DragOver before it
            // still gets an insertion.
            var insertion = GetInsertion(element);
            insertion.RemoveAdorner();
            // Clearing the value lets the next drag build a fresh insertion with the TargetType in
            // force at that time.
            element.ClearValue(InsertionProperty);
            return insertion;
        }

        private static void OnDragLeave(Object sender, DragEventArgs e)
        {
            RemoveInsertion((FrameworkElement)sender);
        }

        private static void OnDrop(Object sender, DragEventArgs e)
        {
            var element = (FrameworkElement)sender;
            // The insertion is taken off the element first, yet its TargetItem and InsertionIndex
            // still supply the drop position.
            var insertion = RemoveInsertion(element);
            e.Handled = true;

            // GetData gives null when no data was stored under the DragDropHelper type.
            var item = e.Data.GetData(typeof(DragDropHelper));
            var command = GetDropCommand(element);
            var parameter = new DropCommandParameter(item, insertion.TargetItem, insertion.InsertionIndex);
            // The command gets the first chance at the drop, and once it runs the built-in move is
            // skipped.
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
                return;
            }

            if (!e.IsDragSourceInternal())
                return;

            // Each side must yield an IList, either the ItemsSource of an ItemsControl or the
            // Items of an IItemsHost; otherwise the drop ends without a move.
            IList source = GetItemsList(dragSource);
            IList target = GetItemsList(element);
            if (source == null || target == null)
                return;

            // A null InsertionIndex appends the item at the end of the target.
            Int32 index = insertion.InsertionIndex ?? target.Count;
            // Within one list the removal shifts the items behind the old position.
            if (source == target && source.IndexOf(item) < index)
                index--;
            source.Remove(item);
            target.Insert(index, item);
        }

        private static IList GetItemsList(FrameworkElement element)
        {
            var itemsControl = element as ItemsControl;
            if (itemsControl != null)
                return itemsControl.ItemsSource as IList;

            var itemsHost = element as IItemsHost;
            // Items is typed as ICollection, so it is used only when it also implements IList.
            return itemsHost != null ? itemsHost.Items as IList : null;
        }

        #endregion
    }

    /// <summary>
    /// The parameter of the DropCommand: the dropped data item and where it was dropped.
    /// </summary>
    public sealed class DropCommandParameter
    {
        /// <summary>
        /// TargetItem and InsertionIndex come from the insertion at drop time, and InsertionIndex
        /// may be null when no index was found.
        /// </summary>
        public DropCommandParameter(Object data, Object targetItem, Int32? insertionIndex)
        {
            Data = data;
            TargetItem = targetItem;
            InsertionIndex = insertionIndex;
        }

        public Object Data { get; private set; }

        public Object TargetItem { get; private set; }

        public Int32? InsertionIndex { get; private set; }
    }
}
