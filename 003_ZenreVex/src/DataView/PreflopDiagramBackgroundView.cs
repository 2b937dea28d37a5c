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

            if (a == b)
                return this.SuitBack;

            return this.OffBack;
        }
    }
}
