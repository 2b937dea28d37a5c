using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Import
{
    public partial class ImportView : System.Windows.Controls.UserControl
    {
        public ImportView()
        {
            // Creates the markup-declared controls, including ImportMenuItem, which the click
            // handler uses.
            InitializeComponent();
        }
        private void NotFirstImportButton_Click(object sender, RoutedEventArgs e)
        {
            // Toggles rather than opens, so a second click closes the submenu.
            ImportMenuItem.IsSubmenuOpen = !ImportMenuItem.IsSubmenuOpen;
        }
    }
}
