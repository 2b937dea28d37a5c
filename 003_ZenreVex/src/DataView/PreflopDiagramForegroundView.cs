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
    }
}
