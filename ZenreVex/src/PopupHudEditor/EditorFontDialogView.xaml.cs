using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Interaction logic for EditorFontDialogView.xaml
    /// </summary>
    public partial class EditorFontDialogView : UserControl
    {
        public EditorFontDialogView()
        {
            InitializeComponent();
        }
    }
}
