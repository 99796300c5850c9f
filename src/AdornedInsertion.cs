/*
 * Draws a drop-insertion marker through a factory supplied by the caller. The base class works out
 * the target container, orientation and cursor half, and the factory receives them. ShowAdorner
 * builds the marker, UpdateAdornerPosition refreshes or rebuilds it, and RemoveAdorner detaches
 * it; the adorner field is the state they share.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Documents;

namespace EvdaZa
{
    [ExcludeFromCodeCoverage]
    internal class AdornedInsertion : ScrollableInsertion
    {
        protected InsertionAdorner insertionAdorner;
        /// <summary>
        /// The factory gets the VerticalInsert flag, the cursor half, the container to adorn and
        /// that container's adorner layer, and returns the adorner it created.
        /// </summary>
        public delegate InsertionAdorner CreateAdorner(Boolean isSeparatorHorizontal, Boolean isInFirstHalf, UIElement adornedElement, AdornerLayer adornerLayer);
        private CreateAdorner createAdorner;

        public AdornedInsertion(CreateAdorner creator)
        {
            createAdorner = creator;
        }

        public override void ShowAdorner(Boolean isShow)
        {
            if (targetItemContainer != null && isShow)
            {
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(targetItemContainer);
                // Built only when a target container exists and showing is requested; the layer is
                // looked up from that container.
                insertionAdorner = createAdorner(orientation.IsOrientationSet(DragDropOrientations.VerticalInsert), isInFirstHalf, targetItemContainer, layer);
            }
        }

        public override void UpdateAdornerPosition(Boolean isShow)
        {
            if (insertionAdorner != null)
            {
                insertionAdorner.IsInFirstHalf = isInFirstHalf;
                // The cursor has moved onto a different container, so the marker is torn down and
                // rebuilt for the new one rather than moved.
                if (insertionAdorner.AdornedElement != targetItemContainer)
                {
                    RemoveAdorner();
                    ShowAdorner(isShow);
                }
                // Nothing is recreated when isShow is false or the new container is null.
                if (insertionAdorner != null)
                    insertionAdorner.InvalidateVisual();
            }
        }

        public override void RemoveAdorner()
        {
            if (insertionAdorner != null)
            {
                // Clearing the field after detaching makes a repeated RemoveAdorner call a no-op.
                insertionAdorner.Detach();
                insertionAdorner = null;
            }
        }
    }
}
