/*
 * Code-behind for the tabs view; its constructor only loads the XAML markup.
 */
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    public partial class HandsTabsView : UserControl
    {
        public HandsTabsView()
        {
            InitializeComponent();
        }
    }
}
