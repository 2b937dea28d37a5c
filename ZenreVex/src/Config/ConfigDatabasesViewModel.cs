/*
 * Backs a settings page for PostgreSQL storage. Load fills Databases only when the bundled server
 * is chosen and running. Creating, dropping, activating and connecting each act on
 * ConfigDbServer.I or on a modified copy from CloneByProto. Any change of server, database or data
 * folder goes through Restart, which launches SwitchDatabase.exe with the serialized settings and
 * then shuts the application down. Turning the custom-server toggle off starts the bundled server
 * if needed and reloads the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Properties;

namespace ZenreVex.Config
{
    /// <summary>
    /// Settings-page view model for the PostgreSQL storage: lists the databases on the bundled
    /// server, creates and drops databases on the page's server (custom while chosen, else bundled), and applies server or data-folder
    /// changes by handing new settings to SwitchDatabase.exe and shutting down.
    /// </summary>
    public class ConfigDatabasesViewModel : ObservableObject
    {
        public ConfigDatabasesViewModel()
        {
            // Remove and Activate are disabled for a null parameter. Create stays disabled while
            // any entry is still being named.
            RemoveDatabaseCommand = new RelayCommand<DatabaseViewModel>(RemoveDatabaseExecute, x => x != null);
            ActivateDatabaseCommand = new RelayCommand<DatabaseViewModel>(ActivateDatabaseExecute, x => x != null);
            CreateDatabaseCommand = new RelayCommand(CreateDatabaseExecute, IsValidNewDatabaseName);
            ConnectToCustomServerCommand = new RelayCommand(ConnectToCustomServerExecute);
            OpenPgAdminCommand = new RelayCommand(OpenPgAdminExecute);
            ChangeDatabaseClusterCommand = new RelayCommand(ChangeDatabaseClusterExecute);
            OpenDatabaseClusterFolderCommand = new RelayCommand(OpenDatabaseClusterFolderExecute);

            // The backing fields are set directly so that the IsCustomPgServer setter, which may
            // call RestartPgAsync, does not run during construction.
            _isCustomPgServer = ConfigDbServer.I.IsUsingCustomServer;
            _customServerDatabaseName = ConfigDbServer.I.CustomServerDatabaseName;
            _databaseClusterPath = ConfigDbServer.I.DataDirectory;
        }

        private bool _isEditCustomServer;
        private DatabaseViewModel _selectedDatabase;
        private bool _isCustomPgServer;

        public DatabaseViewModel SelectedDatabase
        {
            get => _selectedDatabase;
            set
            {
                _selectedDatabase = value;
                RaisePropertyChanged(nameof(SelectedDatabase));
            }
        }

        public bool IsCustomPgServer
        {
            get => _isCustomPgServer;
            set
            {
                if (_isCustomPgServer == value)
                    return;

                _isCustomPgServer = value;

                RaisePropertyChanged(nameof(IsCustomPgServer));

                // Only switching the toggle off triggers RestartPgAsync, and only when
                // _isEditCustomServer is false. RestartPgAsync is async void, so this setter
                // returns before the server start or reload finishes.
                if (!_isEditCustomServer && !value)
                    RestartPgAsync();
            }
        }

        private string _customServerDatabaseName;

        public string CustomServerDatabaseName
        {
            get => _customServerDatabaseName;
            set
            {
                _customServerDatabaseName = value;
                RaisePropertyChanged(nameof(CustomServerDatabaseName));
            }
        }

        private string _databaseClusterPath;

        public string DatabaseClusterPath
        {
            get => _databaseClusterPath;
            set
            {
                _databaseClusterPath = value;
                RaisePropertyChanged(nameof(DatabaseClusterPath));
            }
        }

        private ObservableCollection<DatabaseViewModel> _databases;

        public ObservableCollection<DatabaseViewModel> Databases
        {
            get => _databases;
            set
            {
                _databases = value;
                RaisePropertyChanged(nameof(Databases));
            }
        }

        public RelayCommand<DatabaseViewModel> RemoveDatabaseCommand { get; set; }
        public RelayCommand<DatabaseViewModel> ActivateDatabaseCommand { get; set; }
        public ICommand CreateDatabaseCommand { get; set; }
        public ICommand ConnectToCustomServerCommand { get; set; }
        public ICommand OpenPgAdminCommand { get; set; }
        public ICommand ChangeDatabaseClusterCommand { get; set; }
        public ICommand OpenDatabaseClusterFolderCommand { get; set; }

        public async Task Load()
        {
            // If the custom server is chosen or the bundled server is down, Databases keeps its
            // earlier value, which may be null. A null list makes CreateDatabaseExecute do
            // nothing.
            if (!IsCustomPgServer && await PgBundledServerHelper.IsServerActiveAsync(ConfigDbServer.I.DataDirectory, LogSessions.Database))
            {
                Databases = (await GetDatabasesAsync()).ToObservableCollection();

                // SelectedDatabase becomes null when no listed database matches the configured
                // bundled name.
                SelectedDatabase = Databases.FirstOrDefault(x => x.Name == ConfigDbServer.I.BundledServerDatabaseName);
            }
        }

        public async Task<List<DatabaseViewModel>> GetDatabasesAsync() => await Task<List<DatabaseViewModel>>.Factory.StartNew(GetDatabasesList);

        /// <summary>
        /// Issues one size query per database on top of the listing query. GetDatabasesAsync runs
        /// this on a worker thread.
        /// </summary>
        public IEnumerable<DatabaseViewModel> GetDatabases() => PgDatabaseHelper
            .GetAllDatabases(ConfigDbServer.I.BundledServerConnection)
            .Select(database => new DatabaseViewModel(database, PgDatabaseHelper.GetDatabaseSizeString(ConfigDbServer.I.BundledServerConnection, database)));

        public void OpenPgAdminExecute()
        {
            Process.Start(Path.Combine(PgBundledServerHelper.PgsqlBinDirectory, "pgadmin.exe"));
        }

        public void ConnectToCustomServerExecute()
        {
            // A null result means the dialog was closed without a choice. The literal after ?? is
            // only the suggested name when no custom database name is stored.
            var result = Workflow.Get<IDatabaseDialogService>().ShowDialog(ConfigDbServer.I.CustomServerConnection, DatabaseTypes.H2N3, ConfigDbServer.I.CustomServerDatabaseName ?? "CalsaLia3", false, true, null);

            if (result == null)
                return;

            // The choice is compared with the current one on host, port and database name only.
            // When all three match and the custom server is already in use, nothing is restarted.
            if (ConfigDbServer.I.IsUsingCustomServer
                && result.DatabaseName == ConfigDbServer.I.CustomServerDatabaseName
                && result.ServerConnection.Host == ConfigDbServer.I.CustomServerConnection.Host
                && result.ServerConnection.Port == ConfigDbServer.I.CustomServerConnection.Port)
                return;

            // Changes go to the object CloneByProto returns, and ConfigDbServer.I is not edited.
            // Restart then ends the process.
            var newSettings = ConfigDbServer.I.CloneByProto();
            newSettings.IsUsingCustomServer = true;
            newSettings.CustomServerConnection = result.ServerConnection;
            newSettings.CustomServerDatabaseName = result.DatabaseName;
            Restart(newSettings);
        }

        public void CreateDatabaseExecute()
        {
            // Databases is null until Load has listed the bundled server, so there is nowhere to
            // add an entry.
            var databases = Databases;

            if (databases == null)
                return;

            // The new entry starts in edit mode so the user can name it; the database is made
            // when the naming ends.
            var newDatabase = new DatabaseViewModel("new database") { IsInEditMode = true };
            // The handler subscribes before the entry is added. It reacts when editing ends.
            newDatabase.PropertyChanged += NewDatabase_PropertyChanged;
            databases.Add(newDatabase);
            SelectedDatabase = newDatabase;
        }

        private void NewDatabase_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            var database = (DatabaseViewModel)sender;
            // Only the transition of IsInEditMode to false counts. Other property changes and
            // re-entering edit mode are ignored.
            if (e.PropertyName != nameof(DatabaseViewModel.IsInEditMode) || database.IsInEditMode)
                return;

            // Unsubscribing first means each new entry triggers at most one create attempt, even
            // if it fails or is edited again.
            database.PropertyChanged -= NewDatabase_PropertyChanged;
            try
            {
                // Made on the page's server, with the program's schema.
                DatabaseService.CreateDatabase(PageServerConnection, database.Name);
            }
            catch (Exception ex)
            {
                // On failure the entry is taken out of the list so it does not show a database
                // that does not exist.
                Databases?.Remove(database);
                Workflow.Get<IMessageDialogService>().ShowOkDialog(ex.Message);
            }
        }

        public void ActivateDatabaseExecute(DatabaseViewModel database)
        {
            if (database == null)
                return;

            var settings = ConfigDbServer.I.CloneByProto();

            // Activating always targets the bundled server, even when the custom one is in use,
            // and the choice takes effect only after the restart.
            settings.IsUsingCustomServer = false;
            settings.BundledServerDatabaseName = database.Name;

            Restart(settings);
        }

        public void RemoveDatabaseExecute(DatabaseViewModel database)
        {
            if (database == null)
                return;

            // Only Yes proceeds. No and Cancel both leave the database untouched.
            if (Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog($"{Properties.Config.AreYouSureRemoveDatabase} \"{database.Name}\"?") != MessageBoxResult.Yes)
                return;

            try
            {
                PgDatabaseHelper.DropDatabase(PageServerConnection, database.Name);
                Databases?.Remove(database);

                // Selection moves to the first remaining entry, or to null when the list is empty.
                SelectedDatabase = Databases.FirstOrDefault();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        public void ChangeDatabaseClusterExecute()
        {
            var directory = Workflow.Get<IFileDialogs>().ChooseDirectory();

            // A null directory means the picker was cancelled. Picking the current data directory
            // changes nothing.
            if (directory == null || directory == ConfigDbServer.I.DataDirectory)
                return;

            // A folder that is not already a cluster gets a subfolder appended. For example,
            // D:\Data becomes D:\Data\h2ndb.
            if (!PgBundledServerHelper.IsDatabaseCluster(directory))
                directory += "\\h2ndb";

            var settings = ConfigDbServer.I.CloneByProto();
            settings.CustomDataDirectory = directory;
            Restart(settings);
        }

        public void OpenDatabaseClusterFolderExecute()
        {
            // Hands the folder path to the shell, which opens it in the default file browser.
            Process.Start(ConfigDbServer.I.DataDirectory);
        }

        private async void RestartPgAsync()
        {
            // This checks the saved configuration, not the page toggle. It only does work when the
            // running application is on the custom server and the user has just switched the page
            // to bundled.
            if (!ConfigDbServer.I.IsUsingCustomServer)
                return;

            // The bundled server is started on the configured port with a fresh log file name only
            // if it is not already running. After that, Load, now seeing IsCustomPgServer false,
            // lists its databases.
            if (!await PgBundledServerHelper.IsServerActiveAsync(ConfigDbServer.I.DataDirectory, LogSessions.Database))
                await PgBundledServerHelper.StartServerAsync(ConfigDbServer.I.DataDirectory, ConfigDbServer.I.BundledServerConnection.Port, DatabaseLogFilesHelper.GetLogFileName());

            await Load();
        }

        private void Restart(ConfigDbServer serverSettings)
        {
            // The switcher gets the whole settings object as one serialized command-line argument.
            // It is started before shutdown so the settings reach a process that outlives this
            // one.
            Process.Start("SwitchDatabase.exe", ProtoHelper.SerializeToString(serverSettings));
            ApplicationHelper.ShutDown();
        }

        /// <summary>
        /// The server the page works on: the custom one while it is chosen, else the bundled one whose databases Load lists.
        /// </summary>
        private ServerConnection PageServerConnection => IsCustomPgServer ? ConfigDbServer.I.CustomServerConnection : ConfigDbServer.I.BundledServerConnection;

        private bool IsValidNewDatabaseName()
        {
            // This returns true when Databases is null, but CreateDatabaseExecute then returns
            // without adding anything.
            var anyEqual = Databases?.Any(x => x.IsInEditMode) ?? false;
            return !anyEqual;
        }

        /// <summary>
        /// ToList forces both the listing and the size queries to run inside the worker task, not
        /// later on the UI thread.
        /// </summary>
        private List<DatabaseViewModel> GetDatabasesList() => GetDatabases().ToList();
    }
}
