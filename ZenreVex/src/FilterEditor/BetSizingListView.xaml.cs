using System.Windows.Controls;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Interaction logic for BetSizingListView.xaml
    /// </summary>
    public partial class BetSizingListView : UserControl
    {
        /// <summary>
        /// Builds the bet sizing list view from its XAML.
        /// </summary>
        public BetSizingListView()
        {
            InitializeComponent();
        }
    }
}
