/*
 * Code-behind for a WPF user control whose constructor only loads the content defined in its XAML.
 */
using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    public partial class ExpressionStatCellPropertiesView :UserControl
    {
        public ExpressionStatCellPropertiesView()
        {
            InitializeComponent();
        }
    }
}
