using Common;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Interaction logic for ReportsHeaderView.xaml
    /// </summary>
    public partial class ReportsHeaderView : UserControl
    {
    }
}
