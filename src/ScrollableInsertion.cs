/*
 * For each drag-over event, PrepareAutoScrolling works out the item container a drop is relative
 * to and the index an insert would land at. It also finds which half of that container the cursor
 * is in, the target data item, and a scroll vector for when the cursor nears an edge of the
 * target. It handles ItemsControl and IItemsHost targets in the same way, and any other element by
 * searching upward for an IDropTargetItem. Its results go into protected fields that adorner
 * subclasses read in ShowAdorner and UpdateAdornerPosition, so those reflect the latest call.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using EvdaZa.Extensions;

namespace EvdaZa
{
    /// <summary>
    /// Handle Auto Scroll
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class ScrollableInsertion : SimpleInsertion
    {
        /// <summary>
        /// Set on every PrepareAutoScrolling call; null when the target element is not an
        /// ItemsControl.
        /// </summary>
        protected ItemsControl targetItemsControl;
        /// <summary>
        /// The container the insertion is relative to. It is null on an empty list, and also for
        /// ShowContent or ShowHover drags that find no real container.
        /// </summary>
        protected FrameworkElement targetItemContainer;
        /// <summary>
        /// Flags from DragDropHelper.GetOrientation. VerticalInsert chooses which axis decides the
        /// cursor half, and VerticalScroll and HorizontalScroll choose the scroll axis.
        /// </summary>
        protected DragDropOrientations orientation;
        /// <summary>
        /// True when the cursor is in the top half of the container, or the left half for
        /// horizontal insertion; forced to true for group containers and drop-target items.
        /// </summary>
        protected Boolean isInFirstHalf;

        /// <summary>
        /// Stays -1 until the first PrepareAutoScrolling call sets it.
        /// </summary>
        private int insertionIndex = -1;
        /// <summary>
        /// Replaced on each call that finds a container by the target's AutoScrollVelocity attached
        /// value.
        /// </summary>
        private Point autoScrollVelocity = new Point(1, 1);
        /// <summary>
        /// Item extent assumed for group containers when the grouping panel reports no usable size.
        /// </summary>
        private static readonly Size defaultItemSize = new Size(70, 70);

        public override void RemoveAdorner() { }

        /// <summary>
        /// Unlike the base class this is never null, so callers can tell this strategy produced an
        /// index.
        /// </summary>
        public override int? InsertionIndex { get { return insertionIndex; } }

        /// <summary>
        /// The lookup tries, in order: the container under the cursor, the nearest container, an
        /// enclosing group container, and finally the last container. When no container is found by
        /// the first three, it returns a zero vector with the insertion index set to the item
        /// count. Otherwise it computes the index, the cursor half, the target item and the scroll
        /// vector.
        /// </summary>
        public override Vector PrepareAutoScrolling(DragEventArgs e, FrameworkElement targetElement, TargetType ttype)
        {
            Vector scrollVector = new Vector(0, 0);
            int count = 0;
            Boolean isSpecialDisplay = false;

            // user ItemsControl to initialized data first (support drag data and moving data)
            targetItemsControl = targetElement as ItemsControl;
            // If virtual ItemsPanel with grouping, the time of accessing Items collection is expensive.
            var targetItemsHost = targetElement as IItemsHost;

            // The ItemsControl branch and the IItemsHost branch below follow the same steps; they
            // differ only in how containers are enumerated and indexed.
            if (targetItemsControl != null)
            {
                count = targetItemsControl.Items.Count;

                // nothing to do if empty
                if (count <= 0)
                {
                    // An empty list accepts a drop only at index 0, with no container or target
                    // item and no scrolling.
                    targetItemContainer = null;
                    insertionIndex = 0;
                    this.TargetItem = null;

                    return scrollVector;
                }

                // 1. find the item under the cursor (as ListBoxItem or ListViewItem)
                targetItemContainer = DragDropUtilities.GetItemContainer(targetItemsControl, e.OriginalSource as DependencyObject);

                // The cursor is not over an item container; a GroupItem found in step 1 is also
                // discarded there and ends up here.
                if (targetItemContainer == null)
                {
                    // 2. get the nearest item container
                    targetItemContainer = DragDropUtilities.GetNearestContainer(targetItemsControl, e);
                    if (targetItemContainer == null)
                    {
                        // Any GroupItem ancestor is accepted, so a drop over a group header or
                        // empty group space targets that group.
                        targetItemContainer = (e.OriginalSource as DependencyObject).TryFindAncestor<GroupItem>(targetItemsControl, item =>
                        {
                            return true;
                        });
                    }

                    // The container was not directly under the cursor, so for content and hover
                    // drags the target item is later cleared rather than reporting a neighbour.
                    if (ttype == TargetType.ShowContent || ttype == TargetType.ShowHover)
                        isSpecialDisplay = true;
                }

                // Nothing was found at all, so the drop appends after the last container without
                // scrolling; with 5 items the index becomes 5.
                if (targetItemContainer == null)
                {
                    // get last item
                    targetItemContainer = targetItemsControl.ItemContainerGenerator.ContainerFromIndex(count - 1) as FrameworkElement;
                    insertionIndex = count;

                    isInFirstHalf = false;
                    if (ttype == TargetType.ShowContent || ttype == TargetType.ShowHover)
                        targetItemContainer = null;

                    // For ShowContent or ShowHover the container was just cleared, so the target
                    // item is null.
                    this.TargetItem = targetItemContainer != null ? targetItemContainer.DataContext : null;
                    return scrollVector;
                }

                // 3. get an Orientation hint either from the ItemsPanel (VirtualizingStackPanel.Orientation) or the containerOrientation
                orientation = DragDropHelper.GetOrientation(targetItemsControl, targetItemContainer);

                // A group container has no item index of its own, so an insert lands at the end of
                // the list.
                if (targetItemContainer is GroupItem)
                {
                    insertionIndex = count;
                }
                else
                {
                    // 4. get its index
                    insertionIndex = targetItemsControl.ItemContainerGenerator.IndexFromContainer(targetItemContainer);
                }
            }
            else if (targetItemsHost != null)
            {
                // Read only after the ItemsControl check has failed, since the local comment above
                // notes this access can be costly with a grouping virtual panel.
                count = targetItemsHost.Items.Count;
                // nothing to do if empty
                if (count <= 0)
                {
                    targetItemContainer = null;
                    insertionIndex = 0;
                    this.TargetItem = null;

                    return scrollVector;
                }

                // 1. find the item under the cursor (as ListBoxItem or ListViewItem)
                targetItemContainer = DragDropUtilities.GetItemContainer(targetItemsHost, e.OriginalSource as DependencyObject);

                if (targetItemContainer == null)
                {
                    // 2. get the nearest item container
                    targetItemContainer = DragDropUtilities.GetNearestContainer(targetItemsHost, e);
                    if (targetItemContainer == null)
                    {
                        // Only a ContentControl ancestor that implements IGroupHost qualifies as
                        // the group fallback.
                        targetItemContainer = (e.OriginalSource as DependencyObject).TryFindAncestor<ContentControl>(targetElement, item =>
                        {
                            return item is IGroupHost;
                        });
                    }

                    if (ttype == TargetType.ShowContent || ttype == TargetType.ShowHover)
                        isSpecialDisplay = true;
                }

                if (targetItemContainer == null)
                {
                    // get last item
                    targetItemContainer = targetItemsHost.ContainerFromIndex(count - 1) as FrameworkElement;
                    insertionIndex = count;

                    isInFirstHalf = false;

                    if (ttype == TargetType.ShowContent || ttype == TargetType.ShowHover)
                        targetItemContainer = null;

                    this.TargetItem = targetItemContainer != null ? targetItemContainer.DataContext : null;
                    return scrollVector;
                }

                // 3. get an Orientation hint either from the ItemsPanel (VirtualizingStackPanel.Orientation) or the containerOrientation
                orientation = DragDropHelper.GetOrientation(targetElement, targetItemContainer);

                if (targetItemContainer is IGroupHost)
                {
                    insertionIndex = count;
                }
                else
                {
                    // 4. get its index
                    insertionIndex = targetItemsHost.IndexFromContainer(targetItemContainer);
                }
            }
            else
            {
                // Neither kind of items control: the drop targets the nearest ancestor
                // implementing IDropTargetItem, with no index and no scrolling.
                FrameworkElement child = e.OriginalSource as FrameworkElement;
                if (child != null)
                {
                    targetItemContainer = TryFindDropTargetItem(child);

                    this.TargetItem = targetItemContainer != null ? targetItemContainer.DataContext : null;
                    // Such targets are always treated as a vertical insert before the item.
                    isInFirstHalf = true;
                    orientation = DragDropOrientations.VerticalInsert;
                    return scrollVector;
                }
            }

            // Step 5 computes the cursor half, the final index and the edge scroll for a container
            // that was found.
            if (targetItemContainer != null)
            {
                // 5. get orientation and the other hints
                autoScrollVelocity = (Point)targetElement.GetValue(DragDropHelper.AutoScrollVelocityProperty);

                Size? itemSize = null;
                Double mouseCoord, controlSize, itemExtent, edgeBand, multValue;
                if (targetItemContainer is GroupItem || targetItemContainer is IGroupHost)
                {
                    try
                    {
                        Size size = VirtualizingGroupingItemsPanel.GetItemSize(targetElement);
                        // An empty or zero-width or zero-height size falls back to 70 by 70, as
                        // does a panel that throws InvalidOperationException.
                        itemSize = size.IsEmpty || size.Width == 0 || size.Height == 0 ? defaultItemSize : size;
                    }
                    catch (InvalidOperationException)
                    {
                        itemSize = defaultItemSize;
                    }
                    isInFirstHalf = true;
                }
                else
                {
                    // detect object position inside it container to see which part of item that
                    // the mouse is Hovered. Try to figure out an ItemContainer size by its real
                    // size or its virtual size. If it is failed to get the actual ItemContainer
                    // size, the ItemContainer will be considered fully hovered
                    Point mousePos = e.GetPosition(targetItemContainer);
                    // In the second half the insert goes after the item; for example, a cursor in
                    // the lower half of the container at index 3 in a vertical list gives index 4.
                    isInFirstHalf = DragDropUtilities.IsInFirstHalf(targetItemContainer, mousePos, orientation.IsOrientationSet(DragDropOrientations.VerticalInsert));
                    if (!isInFirstHalf)
                        insertionIndex++;
                }

                // A content or hover drag that reached its container only through a fallback
                // reports no target item.
                this.TargetItem = isSpecialDisplay ? null : targetItemContainer.DataContext;

                // The cursor coordinate, the control length and the item extent all come from the
                // scroll axis; the extent is the item size minus 1.
                if (orientation.IsOrientationSet(DragDropOrientations.VerticalScroll))
                {
                    mouseCoord = e.GetPosition(targetElement).Y;
                    controlSize = targetElement.ActualHeight;
                    itemExtent = itemSize != null ? itemSize.Value.Height - 1 : targetItemContainer.ActualHeight - 1;
                }
                else
                {
                    mouseCoord = e.GetPosition(targetElement).X;
                    controlSize = targetElement.ActualWidth;
                    itemExtent = itemSize != null ? itemSize.Value.Width - 1 : targetItemContainer.ActualWidth - 1;
                }

                edgeBand = itemExtent;

                // The edge band is one item long but at most a third of the control, so the upper
                // and lower bands never overlap.
                if (edgeBand > controlSize / 3)
                    edgeBand = (controlSize / 3);

                // The X velocity applies only when HorizontalScroll is set, otherwise the Y
                // velocity, and the speed is multiplied by 5.
                multValue = orientation.IsOrientationSet(DragDropOrientations.HorizontalScroll) ? autoScrollVelocity.X : autoScrollVelocity.Y;
                multValue *= 5;

                // Inside an edge band the scroll grows with how far the cursor is from the item
                // extent. For example, with a 300 high control, 51 high items and Y velocity 1,
                // the extent is 50. A cursor at y 20 gives -5 × (50 - 20) = -150, and one at y 290
                // gives 5 × (290 - 250) = 200.
                if (mouseCoord < edgeBand)
                {
                    // mouse above
                    if (orientation.IsOrientationSet(DragDropOrientations.HorizontalScroll))
                        scrollVector.X = -multValue * (itemExtent - mouseCoord);
                    else
                        scrollVector.Y = -multValue * (itemExtent - mouseCoord);
                }
                else if ((controlSize - edgeBand) < mouseCoord)
                {
                    // mouse bellow
                    if (orientation.IsOrientationSet(DragDropOrientations.HorizontalScroll))
                        scrollVector.X = multValue * (mouseCoord - (controlSize - itemExtent));
                    else
                        scrollVector.Y = multValue * (mouseCoord - (controlSize - itemExtent));
                }
            }
            else
            {
                // situation, when we moving something over empty, not initialized items control
                targetItemContainer = null;
                // With no container there is nothing to place the drop against, so the insert
                // position is reset to the start with no target item.
                insertionIndex = 0;
                isInFirstHalf = false;
                this.TargetItem = null;
            }
            return scrollVector;
        }

        /// <summary>
        /// The search starts at the parent, so the given element itself is never returned even if
        /// it implements IDropTargetItem.
        /// </summary>
        public static FrameworkElement TryFindDropTargetItem(DependencyObject item)
        {
            while (null != item)
            {
                // Visuals are walked by visual parent and other objects, such as content elements,
                // by logical parent, so the search can cross from text content into its host.
                if (item is Visual)
                {
                    item = VisualTreeHelper.GetParent(item);
                }
                else
                {
                    item = LogicalTreeHelper.GetParent(item);
                }

                IDropTargetItem dropTargetItem = item as IDropTargetItem;
                if (null != dropTargetItem)
                {
                    // If the first match is not a FrameworkElement, the cast yields null and the
                    // search stops there.
                    return dropTargetItem as FrameworkElement;
                }
            }
            return null;
        }
    }
}
