/*
 * Code-behind for a hand grid that subscribes ChangeIndexingWidth to its source's collection
 * changes whenever the bound item source updates.
 */
using System.Collections.Specialized;
using System.Windows.Controls;
using System.Windows.Data;
using Common;

namespace ZenreVex.DataView
{
	public partial class HandsDataGrid : UserControl
	{
		public HandsDataGrid()
		{
			InitializeComponent();
		}

		private void RootDataGrid_OnTargetUpdated(object sender, DataTransferEventArgs e)
		{
			if (RootDataGrid.ItemsSource != null)
				RootDataGrid.ItemsSource.Cast<System.Collections.ObjectModel.ObservableCollection<HandInTabsData>>().CollectionChanged+= ChangeIndexingWidth;
		}

		private void ChangeIndexingWidth(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Setting zero width and running layout before restoring the star width makes the grid
			// measure the first column afresh for the changed rows.
			RootDataGrid.Columns[0].Width = 0;
			RootDataGrid.UpdateLayout();
			RootDataGrid.Columns[0].Width = new DataGridLength(1, DataGridLengthUnitType.Star);
		}
	}
}
