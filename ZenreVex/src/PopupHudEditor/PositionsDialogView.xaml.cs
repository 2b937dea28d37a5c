using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Interaction logic for PositionsDialogView.xaml
    /// </summary>
    public partial class PositionsDialogView : UserControl
    {
        /// <summary>
        /// Builds the layout from PositionsDialogView.xaml; InitializeComponent must run before
        /// anything touches its named elements.
        /// </summary>
        public PositionsDialogView()
        {
            this.InitializeComponent();
        }
    }
}
