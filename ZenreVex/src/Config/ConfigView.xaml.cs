/*
 * Passes the tab control to ConfigPages.AddTo, then gives each fixed tab a fresh view model, and
 * saves aliases on request.
 */
using System.Windows;
using System.Windows.Controls;
using ZenreVex.Common;

namespace ZenreVex.Config
{
	/// <summary>
	/// Interaction logic for ConfigView.xaml
	/// </summary>
	public partial class ConfigView : UserControl
	{
		/// <summary>
		/// Tab content is declared in ConfigView.xaml.
		/// </summary>
		public ConfigView()
		{
			InitializeComponent();
			ConfigPages.AddTo(Tabs);
			AliasesTab.DataContext = new ConfigPlayerAliasesViewModel();
			CurrentDatabase.DataContext = new ConfigDatabaseViewModel();
			var databases = new ConfigDatabasesViewModel();
			ManageDatabases.DataContext = databases;
			// Load's return value is discarded; the constructor does not wait on it.
			_ = databases.Load();
			MaintenanceTab.DataContext = new ConfigMaintainanceViewModel { FiltersMaintainance = new FiltersMaintainaceViewModel() };
		}

		/// <summary>
		/// The cast expects the view model set in the constructor to still be AliasesTab's
		/// DataContext.
		/// </summary>
		private void SaveAliases_Click(object sender, RoutedEventArgs e)
		{
			((ConfigPlayerAliasesViewModel)AliasesTab.DataContext).Save();
		}
	}
}
