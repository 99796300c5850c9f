using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace EvdaZa
{
    /// <summary>
    /// Draws the insertion line on the leading or trailing edge of the adorned element.
    /// </summary>
    [ExcludeFromCodeCoverage]
    internal class InsertionAdorner : Adorner
    {
        private static readonly Pen pen = CreatePen();

        private readonly Boolean isSeparatorHorizontal;
        private readonly AdornerLayer adornerLayer;

        /// <summary>
        /// Gets or sets whether the line is drawn on the leading edge (top or left).
        /// </summary>
        public Boolean IsInFirstHalf { get; set; }

        public InsertionAdorner(Boolean isSeparatorHorizontal, Boolean isInFirstHalf, UIElement adornedElement, AdornerLayer adornerLayer)
            : base(adornedElement)
        {
            this.isSeparatorHorizontal = isSeparatorHorizontal;
            this.IsInFirstHalf = isInFirstHalf;
            this.adornerLayer = adornerLayer;
            // The line must not take the drag events from the items below it.
            this.IsHitTestVisible = false;

            this.adornerLayer.Add(this);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Size size = AdornedElement.RenderSize;
            Point start, end;
            if (isSeparatorHorizontal)
            {
                Double y = IsInFirstHalf ? 0 : size.Height;
                start = new Point(0, y);
                end = new Point(size.Width, y);
            }
            else
            {
                Double x = IsInFirstHalf ? 0 : size.Width;
                start = new Point(x, 0);
                end = new Point(x, size.Height);
            }
            drawingContext.DrawLine(pen, start, end);
        }

        /// <summary>
        /// Takes the adorner off its layer.
        /// </summary>
        public void Detach()
        {
            adornerLayer.Remove(this);
        }

        private static Pen CreatePen()
        {
            var result = new Pen(SystemColors.HighlightBrush, 2);
            result.Freeze();
            return result;
        }
    }
}
