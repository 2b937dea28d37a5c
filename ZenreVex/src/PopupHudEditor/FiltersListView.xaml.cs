/*
 * Code-behind for the filters list control; its constructor only loads the layout defined in the
 * matching markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Interaction logic for FiltersListView.xaml
    /// </summary>
    public partial class FiltersListView : UserControl
    {
        public FiltersListView()
        {
            this.InitializeComponent();
        }
    }
}
