/*
 * Draws thin black divider lines over an adorned chart, sized from the element's current render
 * size on every render.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace ZenreVex.DataView
{
    public partial class PreflopDiagramT5Lines : Adorner
    {
        public PreflopDiagramT5Lines(UIElement adornedElement) : base(adornedElement)
        {
            // Hit testing is off, so mouse input passes through to the chart beneath.
            IsHitTestVisible = false;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Lines after the 5th and 10th row and column split the 13×13 chart into blocks.
            Rect adornedElementRect = new Rect(AdornedElement.RenderSize);
            // For a 260-pixel-wide chart, each cell is 20 pixels wide, so the vertical lines land
            // at x = 100 and x = 200.
            double width = adornedElementRect.Width / 13;
            double height = adornedElementRect.Height / 13;
            Pen pen = new Pen(Brushes.Black, 0.5);
            drawingContext.DrawLine(pen, new Point(0, 5 * height), new Point(adornedElementRect.Width, 5 * height));
            drawingContext.DrawLine(pen, new Point(0, 10 * height), new Point(adornedElementRect.Width, 10 * height));
            drawingContext.DrawLine(pen, new Point(5 * width, 0), new Point(5 * width, adornedElementRect.Height));
            drawingContext.DrawLine(pen, new Point(10 * width, 0), new Point(10 * width, adornedElementRect.Height));
        }
    }
}
