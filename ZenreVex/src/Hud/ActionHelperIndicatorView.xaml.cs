/*
 * Code-behind for a WPF user control whose constructor only loads the control's XAML-defined
 * content through InitializeComponent.
 */
using System.Windows.Controls;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Логика взаимодействия для ActionHelperIndicatorView.xaml
    /// </summary>
    public partial class ActionHelperIndicatorView : UserControl
    {
        public ActionHelperIndicatorView()
        {
            InitializeComponent();
        }
    }
}
