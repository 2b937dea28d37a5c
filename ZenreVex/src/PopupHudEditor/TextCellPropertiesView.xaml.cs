/*
 * Code-behind for a WPF user control whose layout lives in its XAML; the constructor only loads
 * that markup through InitializeComponent.
 */
using ZenreVex.Common;
using ZenreVex.Model;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Interaction logic for TextCellPropertiesView.xaml
    /// </summary>
    public partial class TextCellPropertiesView : UserControl
    {
        public TextCellPropertiesView()
        {
            InitializeComponent();
        }
    }
}
