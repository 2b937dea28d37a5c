/*
 * Builds a 13×13 grid of rounded Border cells whose backgrounds come from three brushes made from
 * ConfigPreflopDiagram. The constructor adds equal rows and columns, then asks ChooseColor for
 * each cell. ChooseColor compares the column with the row to tell apart the cells above the
 * diagonal, on it and below it. Each brush getter creates its brush on the first request and
 * returns that same brush afterwards.
 */
using Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using HandEvaluator;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Grid that paints a preflop diagram's background, and serves as the cached bitmap for each
    /// size.
    /// </summary>
    public class PreflopDiagramBackgroundView : System.Windows.Controls.Grid
    {
        private Brush sitBack;

        /// <summary>
        /// 13×13 cells coloured as suited (above the diagonal), pairs and offsuit.
        /// </summary>
        public PreflopDiagramBackgroundView(PreflopDiagramSize size)
        {
            // When enabled, the margin is 4% of one cell's edge on every side. With Edge 260 a
            // cell is 20 wide and gets 0.8 per side, so neighbours are 1.6 apart; otherwise cells
            // touch.
            double margin = size.MarginBetwwenCells ? size.Edge / 13 * 0.04 : 0;
            for (int i = 0; i < 13; i++)
            {
                // Default definitions are star-sized, so the 13 rows and 13 columns share the
                // grid's space equally.
                RowDefinitions.Add(new System.Windows.Controls.RowDefinition());
                ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition());
            }

            for (int row = 0; row < 13; row++)
                for (int column = 0; column < 13; column++)
                {
                    // Cells are added row by row, so Children holds them in row-major order at
                    // index row * 13 + column.
                    var cell = new System.Windows.Controls.Border
                    {
                        Background = ChooseColor(column, row),
                        CornerRadius = new CornerRadius(size.CornerRadius),
                        Margin = new Thickness(margin),
                    };
                    SetRow(cell, row);
                    SetColumn(cell, column);
                    Children.Add(cell);
                }
        }
        private Brush offBack;
        private Brush suitBack;

        private Brush SitBack
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Brushes are built lazily from config once and kept, so later config changes do
                // not reach this instance.
                if (sitBack == null)
                    sitBack = ConfigPreflopDiagram.I.SuitBackground.ToBrush();
                return sitBack;
            }
        }

        private Brush OffBack
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (offBack == null)
                    offBack = ConfigPreflopDiagram.I.OffsuitBackground.ToBrush();
                return offBack;
            }
        }

        private Brush SuitBack
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (suitBack == null)
                    suitBack = ConfigPreflopDiagram.I.SuitBackground.ToBrush();
                return suitBack;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private Brush ChooseColor(int a, int b)
        {
            if (a > b)
                return this.SitBack;

            // Only the 13 diagonal cells, where row equals column, reach this branch.
            if (a == b)
                return this.SuitBack;

            return this.OffBack;
        }
    }
}
