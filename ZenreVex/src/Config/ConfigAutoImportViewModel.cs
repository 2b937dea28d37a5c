/*
 * Edits auto-import settings: the folders to import from, an archive directory, and an optional
 * side database. SetModel wraps the model's path strings in folder view models, and GetModel
 * flattens them back into strings. GetModel resets the side tracker service only when a side
 * setting has changed. It then turns side import off in the model if no database name or
 * connection is set.
 */
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Database;
using Microsoft.Practices.Prism.Commands;
using Debug = System.Diagnostics.Debug;

namespace ZenreVex.Config
{
	public class ConfigAutoImportViewModel : ConfigViewModelBase<ConfigAutoImport>
	{
		private bool enableArchive;
		private bool enableImportFromSideTracker;
		private FoldersListViewModel autoImportFolders;
		private FolderViewModel archiveDirectory;
		private string sideDatabaseName;

		/// <summary>
		/// Public field without change notification; the database dialog replaces it, and GetModel
		/// compares it with the model's connection.
		/// </summary>
		public ServerConnection SideServerConnection;

		public ConfigAutoImportViewModel( ConfigAutoImport model, bool setModel = true, object parent = null )
			: base( model, setModel, parent )
		{
		}

		public override void SetModel( ConfigAutoImport model )
		{
			// The model keeps folders as plain strings, and each one is wrapped in a FolderModel
			// here; the list gets its own new undo manager.
			AutoImportFolders = new FoldersListViewModel( model.AutoImportFolders.Select( x => new FolderModel { Path = x } ).ToList(),
				new UndoRedoManager() );
			ArchiveDirectory = new FolderViewModel( new FolderModel { Path = model.ArchiveDirectory } );
			EnableArchive = model.EnableArchive;

			EnableImportFromSideTracker = model.EnableImportFromSideTracker;
			SideDatabaseName = model.SideDatabaseName;
			// A missing connection is replaced with a new one, so SideServerConnection is not null
			// right after loading.
			SideServerConnection = model.SideServerConnection ?? new ServerConnection();
		}

		public override ConfigAutoImport GetModel( ConfigAutoImport model )
		{
			// Equals(object, object) accepts null on either side. If any of the three side
			// settings differ, for example only the database name, all three are copied and the
			// service is reset once; otherwise the reset is skipped.
			if( model.EnableImportFromSideTracker != EnableImportFromSideTracker ||
				model.SideDatabaseName != SideDatabaseName ||
				!Equals( model.SideServerConnection, SideServerConnection ) )
			{
				model.EnableImportFromSideTracker = EnableImportFromSideTracker;
				model.SideDatabaseName = SideDatabaseName;
				model.SideServerConnection = SideServerConnection;
				model.ResetSideTrackerService();
			}

			// Checked after the copy, so a blank or whitespace name stores false in the model even
			// while the view model's own flag stays true.
			if( string.IsNullOrWhiteSpace( SideDatabaseName ) || model.SideServerConnection == null )
				model.EnableImportFromSideTracker = false;

			model.AutoImportFolders = AutoImportFolders.GetModel().Select( x => x.Path ).ToList();
			model.ArchiveDirectory = ArchiveDirectory.GetModel().Path;
			model.EnableArchive = EnableArchive;
			return model;
		}

		public FoldersListViewModel AutoImportFolders
		{
			get { return autoImportFolders; }
			set
			{
				autoImportFolders = value;
				RaisePropertyChanged( "AutoImportFolders" );
			}
		}

		public FolderViewModel ArchiveDirectory
		{
			get { return archiveDirectory; }
			set
			{
				archiveDirectory = value;
				RaisePropertyChanged( "ArchiveDirectory" );
			}
		}

		public bool EnableArchive
		{
			get { return enableArchive; }
			set
			{
				enableArchive = value;
				RaisePropertyChanged( "EnableArchive" );
			}
		}

		public bool EnableImportFromSideTracker
		{
			get { return enableImportFromSideTracker; }
			set
			{
				enableImportFromSideTracker = value;
				RaisePropertyChanged( "EnableImportFromSideTracker" );
			}
		}

		public string SideDatabaseName
		{
			get { return sideDatabaseName; }
			set
			{
				sideDatabaseName = value;
				RaisePropertyChanged( "SideDatabaseName" );
			}
		}

		/// <summary>
		/// CanExecute returns EnableImportFromSideTracker, so a database can be chosen only while
		/// side import is on; each read creates a new command.
		/// </summary>
		public ICommand ChangeSideDatabaseCommand => new RelayCommand( ChangeSideDatabaseExecute, ChangeSideDatabaseCanExecute );

		private void ChangeSideDatabaseExecute()
		{
			var result = Workflow.Get<IDatabaseDialogService>()
				.ShowDialog( SideServerConnection, DatabaseTypes.HM1 | DatabaseTypes.HM2 | DatabaseTypes.PT4, SideDatabaseName );
			if( result != null )
			{
				SideDatabaseName = result.DatabaseName;
				SideServerConnection = result.ServerConnection;
			}
		}

		private bool ChangeSideDatabaseCanExecute()
		{
			return EnableImportFromSideTracker;
		}
	}
}
