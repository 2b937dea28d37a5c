/*
 * Code-behind for the players list control: a double click on the grid passes the selected player
 * to the view model's command that opens the main popup.
 */
using System.Runtime.CompilerServices;

namespace ZenreVex.Database
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using ZenreVex.DataModel;
    using global::Common;
    using ZenreVex.Poker;

    /// <summary>
    /// Interaction logic for PlayersListView.xaml
    /// </summary>
    public partial class PlayersListView : UserControl {
        public PlayersListView()
        {
            InitializeComponent();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnDataGridDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The sender must be a DataGrid, and a double click with nothing selected does
            // nothing.
            var player = (sender as DataGrid).SelectedItem;
            if(player != null)
            {
                var playersListVM = this.DataContext.Cast<PlayersListViewModel>();
                playersListVM.OpenMainPopupCommand.Execute(player);
            }
        }
    }
}
