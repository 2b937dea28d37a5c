using System.Windows.Controls;
using System.Windows.Data;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Shows the graph of a TournamentsWinGraphReportViewModel given as DataContext.
    /// </summary>
    public class TournamentsWinGraphReportView : ContentControl
    {
        public TournamentsWinGraphReportView()
        {
            ContentTemplate = new System.Windows.DataTemplate { VisualTree = new System.Windows.FrameworkElementFactory(typeof(WinGraphView)) };
            SetBinding(ContentProperty, new Binding("Graph"));
        }
    }
}
