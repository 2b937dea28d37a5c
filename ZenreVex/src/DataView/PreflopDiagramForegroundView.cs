/*
 * Lays out a black text label in each cell of a 13×13 grid fixed to size.Edge square. Each label's
 * text comes from PreflopDiagramHelper.ToPreflopCellAbbr for that cell's row and column. Its font
 * size, weight and vertical placement come from the PreflopDiagramSize.
 */
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using HandEvaluator;
using System.Windows;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Foreground layer of the diagram, cached as a bitmap brush for sizes with cell abbreviations.
    /// </summary>
    public class PreflopDiagramForegroundView : System.Windows.Controls.Grid
    {
        /// <summary>
        /// The cell abbreviations ("AKs") over the 13×13 cells.
        /// </summary>
        public PreflopDiagramForegroundView(PreflopDiagramSize size)
        {
            // A fixed size makes each of the 13 equal star tracks Edge/13, so Edge 260 gives
            // 20-unit cells.
            Width = size.Edge;
            Height = size.Edge;
            for (int i = 0; i < 13; i++)
            {
                RowDefinitions.Add(new System.Windows.Controls.RowDefinition());
                ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition());
            }

            for (int row = 0; row < 13; row++)
                for (int column = 0; column < 13; column++)
                {
                    // The helper takes the row first, then the column. When hand counts are shown,
                    // labels sit at the top of the cell instead of its middle.
                    var text = new System.Windows.Controls.TextBlock
                    {
                        Text = PreflopDiagramHelper.ToPreflopCellAbbr(row, column),
                        FontSize = size.CellAbbrFontSize,
                        FontWeight = size.AbbreviationFontWeight,
                        Foreground = System.Windows.Media.Brushes.Black,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = size.ShowHandsCounts ? VerticalAlignment.Top : VerticalAlignment.Center,
                    };
                    SetRow(text, row);
                    SetColumn(text, column);
                    Children.Add(text);
                }
        }
    }
}
