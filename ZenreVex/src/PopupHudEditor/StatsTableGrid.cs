/*
 * A grid panel that draws borders over its layout: every arrange requests a repaint, and OnRender
 * outlines the panel and each child using a pen built from two dependency properties. Children
 * placed outside the defined rows or columns are logged as warnings and get no outline.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
    public class StatsTableGrid : DynamicGrid
    {
        public static readonly DependencyProperty GridBrushProperty = DependencyProperty.Register(nameof(GridBrush), typeof(Brush), typeof(StatsTableGrid), new PropertyMetadata(Brushes.Gray));
        public static readonly DependencyProperty GridThicknessProperty = DependencyProperty.Register(nameof(GridThickness), typeof(double), typeof(StatsTableGrid), new PropertyMetadata(0.4));

        public Brush GridBrush
        {
            get => (Brush)GetValue(GridBrushProperty);
            set => SetValue(GridBrushProperty, value);
        }

        public double GridThickness
        {
            get => (double)GetValue(GridThicknessProperty);
            set => SetValue(GridThicknessProperty, value);
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            var size = base.ArrangeOverride(arrangeSize);
            // Repainting after every arrange keeps the borders matched to the new row and column
            // sizes.
            InvalidateVisual();
            return size;
        }
        

        protected override void OnRender(DrawingContext dc)
        {
            var pen = new Pen(GridBrush, GridThickness / 2);
            dc.DrawRectangle(null, pen, new Rect(0, 0, RenderSize.Width, RenderSize.Height));
            
            // These arrays hold each column's left offset and each row's top offset as running
            // sums; for example, columns 50 and 30 wide give offsets 0 and 50.
            var width = new double[ColumnDefinitions.Count];
            var height = new double[RowDefinitions.Count];

            var totalWidth = 0d;
            var totalHeight = 0d;

            for (var iterator = 0; iterator < ColumnDefinitions.Count; iterator++)
            {
                width[iterator] = totalWidth;
                totalWidth += ColumnDefinitions[iterator].ActualWidth;
            }

            for (var iterator = 0; iterator < RowDefinitions.Count; iterator++)
            {
                height[iterator] = totalHeight;
                totalHeight += RowDefinitions[iterator].ActualHeight;
            }

            foreach (UIElement cell in Children)
            {
                var column = GetColumn(cell);
                var row = GetRow(cell);

                // A column index at or above the column count would index past the array.
                if (width.Length <= column)
                {
                    LogSessions.Main.LogErrorUnqiue($"in StatsTableGrid.OnRender, cell.Column = {column} is out of possible range {width.Length}", null, Level.Warning);
                    continue;
                }

                if (height.Length <= row)
                {
                    LogSessions.Main.LogErrorUnqiue($"in StatsTableGrid.OnRender, cell.Row = {row} is out of possible range {height.Length}", null, Level.Warning);
                    continue;
                }

                // The outline starts at the offsets of the cell's column and row and takes the
                // child's rendered size rather than the span of its grid cells.
                dc.DrawRectangle(null, pen, new Rect(new Point(width[GetColumn(cell)], height[GetRow(cell)]), cell.RenderSize));
            }

            base.OnRender(dc);
        }
    }
}
