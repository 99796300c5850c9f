/*
 * Signals hover without drawing anything. It sets the target container's Tag to true on show and
 * to false on removal, leaving any visual response to whatever reads Tag.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;

namespace EvdaZa
{
    [ExcludeFromCodeCoverage]
    internal class HoveringAdorner : ScrollableInsertion
    {
        public override void ShowAdorner(Boolean isShow)
        {
            if (targetItemContainer != null && isShow)
            {
                targetItemContainer.Tag = true;
            }
        }

        public override void RemoveAdorner()
        {
            if (targetItemContainer != null)
            {
                targetItemContainer.Tag = false;
            }
        }
    }
}
