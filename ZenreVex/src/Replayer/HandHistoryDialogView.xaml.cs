using System.Windows.Controls;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Interaction logic for HandHistoryDialogView.xaml
    /// </summary>
    public partial class HandHistoryDialogView : UserControl
    {
        public HandHistoryDialogView()
        {
            InitializeComponent();
        }
    }
}
