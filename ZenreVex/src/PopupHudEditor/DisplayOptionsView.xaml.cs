/*
 * Code-behind for a WPF user control; its constructor only loads the control's XAML-defined layout
 * through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Логика взаимодействия для DisplayOptionsView.xaml
    /// </summary>
    public partial class DisplayOptionsView : UserControl
    {
        public DisplayOptionsView()
        {
            InitializeComponent();
        }
    }
}
