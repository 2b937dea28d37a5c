/*
 * Code-behind for the compact positions dialog control; its constructor only loads the layout
 * defined in the matching markup.
 */
using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Interaction logic for PositionsDialogViewMini.xaml
    /// </summary>
    public partial class PositionsDialogViewMini : UserControl
    {
        public PositionsDialogViewMini()
        {
            this.InitializeComponent();
        }
    }
}
