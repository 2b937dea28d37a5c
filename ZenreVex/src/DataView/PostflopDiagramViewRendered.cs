/*
 * Draws a postflop diagram as a row of bars, one per cell of the logical diagram, each anchored to
 * the bottom edge. Each bar's position and size come from the cell's relative start, width and
 * height multiplied by the rendered size, and a bar can carry a hands-count or percent label. An
 * optional "weak" percentage label is drawn at the left after all the bars. Hit testing maps a
 * point's X to the first cell whose horizontal span contains it.
 */
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;

namespace ZenreVex.DataView
{
    public class PostflopDiagramViewRendered : Border, IDrawnElementsHitTester
    {
        private readonly PostflopDiagramViewLogical _diagram;
        private readonly BrushCache _cache;

        public PostflopDiagramViewRendered(PostflopDiagramViewLogical diagram, BrushCache cache)
        {
            _diagram = diagram;
            _cache = cache;
        }

        protected override void OnRender(DrawingContext dc)
        {
            foreach (var cell in _diagram.Cells)
            {
                // The width is truncated and then widened by one unit, e.g. a width of 200 with a
                // relative width of 0.25 gives 51.
                int width = (int)(RenderSize.Width * cell.RelativeWidth) + 1;
                double cellHeight = RenderSize.Height * cell.RelativeHeight;
                int startX = (int)(RenderSize.Width * cell.RelativeStartPointX);

                // Despite its name this is the bar's top Y, so bars grow up from the bottom: with
                // a height of 100 and a RelativeHeight of 0.4 the bar spans 60 to 100.
                var height = RenderSize.Height * (1.0 - cell.RelativeHeight);
                dc.DrawRectangle(_cache.GetBrush(cell.Background), null, new Rect(startX, height, width, cellHeight));

                if (!cell.ShowHandsCount && !cell.ShowPercents)
                    continue;

                // When both flags are set, the hands count takes precedence over the percent.
                int val = cell.ShowHandsCount ? cell.HandsCount : cell.Percents;

                var text = GetText(val.ToString(CultureInfo.InvariantCulture), cell.HandsCountFontSize, cell.HandsCountForeground);

                // The label is skipped unless it fits strictly inside the bar's width.
                // Non-vertical cells centre it within a band of the bar's height measured from the
                // element's top, while vertical cells put it at the bottom edge.
                if (text.Width < width)
                    dc.DrawText(text, new Point(startX + (width - text.Width) / 2,
                        !cell.IsVertical
                            ? (cellHeight - text.Height) / 2
                            : RenderSize.Height - text.Height));
            }

            if (_diagram.ShowWeakHandsPercent)
            {
                var text = GetText(_diagram.WeakHandsPercent.ToString(CultureInfo.InvariantCulture) + " weak",
                    ConfigPostflopDiagram.I.WeakHandsPercentFontSize,
                    "Black", FontProvider.ArialTypefaceBold);
                // The label sits at a fixed X of 8, is vertically centred, and is drawn over any
                // bars beneath it.
                dc.DrawText(text, new Point(8, (RenderSize.Height - text.Height) / 2));
            }
        }

        /// <summary>
        /// When no typeface is passed, the regular Arial typeface is used.
        /// </summary>
        private FormattedText GetText(string text, double size, string brush, Typeface typeface = null)
        {
            return new FormattedText(text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight,
                typeface ?? FontProvider.ArialTypeface,
                size, _cache.GetBrush(brush)
                );
        }

        /// <summary>
        /// Each span excludes its left edge and includes its right edge, so a point on a shared
        /// boundary belongs to the left cell. When no cell matches, the default value is returned.
        /// </summary>
        public object GetHitedDrawnElement(Point point)
        {
            return _diagram.Cells
                .FirstOrDefault(x => x.RelativeStartPointX * ActualWidth < point.X && point.X <= (x.RelativeWidth + x.RelativeStartPointX) * ActualWidth);
        }
    }
}
