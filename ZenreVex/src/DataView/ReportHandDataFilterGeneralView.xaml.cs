using ZenreVex.DataModel;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Interaction logic for ReportHandDataFilterGeneralView.xaml
    /// </summary>
    public partial class ReportHandDataFilterGeneralView : UserControl
    {
    }
}
