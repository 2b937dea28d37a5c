namespace ZenreVex.Common
{
    using System.Windows.Controls;

    /// <summary>
    /// Edits the five ranges of a BaseStatsRangeViewModel.
    /// </summary>
    public partial class BaseStatsRangeView : UserControl
    {
        public BaseStatsRangeView()
        {
            InitializeComponent();
        }

    }
}
