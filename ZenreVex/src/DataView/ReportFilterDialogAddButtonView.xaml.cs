/*
 * Code-behind for a user control whose add button opens and closes a filter popup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace ZenreVex.DataView
{
    public partial class ReportFilterDialogAddButtonView : UserControl
    {
        public ReportFilterDialogAddButtonView()
        {
            InitializeComponent();
        }

        void AddClick(object sender, RoutedEventArgs e)
        {
            // Flipping IsOpen makes a second click close the popup.
            AddFilterPopup.IsOpen = !AddFilterPopup.IsOpen;
        }
    }
}
