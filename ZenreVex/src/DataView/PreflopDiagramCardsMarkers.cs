/*
 * Draws the rank labels K down to 2 along the top and left edges of the preflop grid, as an
 * adorner that ignores hit testing so mouse input reaches the diagram.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    public partial class PreflopDiagramCardsMarkers : Adorner
    {
        private Brush _textBrush;

        public PreflopDiagramCardsMarkers(UIElement adornedElement) : base(adornedElement)
        {
            IsHitTestVisible = false;
            _textBrush = Brushes.White;
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            Rect adornedElementRect = new Rect(AdornedElement.RenderSize);
            double width = adornedElementRect.Width / 13;

            string ranks = "AKQJT98765432";
            for (int i = 0; i < 13; i++)
            {
                FormattedText formattedText = GetFormattedText(ranks.Substring(i, 1));
                // The ace label is skipped. With a 260-wide element each cell is 20 wide, so for K
                // (i = 1) the column label sits at x = 25 just above the top edge, and the row
                // label sits at x = -15, left of the grid, at y = height / 13.
                if (i != 0)
                {
                    Point rowLabelOrigin = new Point(width / 4 - width, adornedElementRect.Height / 13 * i);
                    Point columnLabelOrigin = new Point((width * i) + (width / 4), 0 - formattedText.Height - 1);
                    drawingContext.DrawText(formattedText, columnLabelOrigin);
                    drawingContext.DrawText(formattedText, rowLabelOrigin);
                }
            }
                
        }

        private FormattedText GetFormattedText(string text)
        {
            return new FormattedText(text, System.Globalization.CultureInfo.GetCultureInfo("en-us"), FlowDirection.LeftToRight, Common.FontProvider.ArialTypeface, 10, _textBrush);
        }
    }
}
