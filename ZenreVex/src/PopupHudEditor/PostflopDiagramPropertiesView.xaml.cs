/*
 * Code-behind for a WPF user control whose layout lives entirely in its XAML; the constructor only
 * loads that markup through InitializeComponent.
 */
using ZenreVex.Common;
using ZenreVex.Model;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Interaction logic for PostflopDiagramPropertiesView.xaml
    /// </summary>
    public partial class PostflopDiagramPropertiesView : UserControl
    {
        public PostflopDiagramPropertiesView()
        {
            InitializeComponent();
        }
    }
}
