using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Common;

namespace ZenreVex.Database
{
    /// <summary>
    /// Picks a server and one of its databases of the allowed types, or creates a new database when allowed.
    /// </summary>
    public class DatabaseDialogViewModel : ObservableObject
    {
        private readonly DatabaseTypes allowedDatabaseTypes;
        private readonly IDatabaseFilter databaseFilter;
        private List<string> databases = new List<string>();
        private string selectedDatabase;
        private string newDatabaseName;

        public event Action DialogSuccess = () => { };
        public event Action DialogCanceled = () => { };

        public ServerConnectionViewModel ServerConnection { get; }
        public bool AllowCreateDatabase { get; }
        public bool IsStartupDialog { get; }
        public DatabaseDialogResult DialogResult { get; private set; }

        public List<string> Databases
        {
            get => databases;
            set { databases = value; RaisePropertyChanged(nameof(Databases)); }
        }

        public string SelectedDatabase
        {
            get => selectedDatabase;
            set { selectedDatabase = value; RaisePropertyChanged(nameof(SelectedDatabase)); }
        }

        public string NewDatabaseName
        {
            get => newDatabaseName;
            set { newDatabaseName = value; RaisePropertyChanged(nameof(NewDatabaseName)); }
        }

        public ICommand OkCommand => new RelayCommand(Ok, () => ServerConnection.IsConnected && SelectedDatabase != null);
        public ICommand CreateDatabaseCommand => new RelayCommand(CreateDatabase, () => AllowCreateDatabase && ServerConnection.IsConnected && !string.IsNullOrWhiteSpace(NewDatabaseName));
        public ICommand CancelCommand => new RelayCommand(() => DialogCanceled());

        public DatabaseDialogViewModel(ServerConnection serverConnection, string initialDatabase, DatabaseTypes allowedDatabaseTypes, bool allowCreateDatabase, bool isStartupDialog, IDatabaseFilter databaseFilter)
        {
            this.allowedDatabaseTypes = allowedDatabaseTypes;
            this.databaseFilter = databaseFilter;
            AllowCreateDatabase = allowCreateDatabase;
            IsStartupDialog = isStartupDialog;
            SelectedDatabase = initialDatabase;
            ServerConnection = new ServerConnectionViewModel(serverConnection ?? new ServerConnection());
            ServerConnection.Connected += async () => await LoadDatabasesAsync();
        }

        /// <summary>
        /// The server's databases that pass the filter and are of an allowed type.
        /// </summary>
        public async Task LoadDatabasesAsync()
        {
            var sc = ServerConnection.GetModel();
            Databases = await Task.Run(() => PgDatabaseHelper.GetAllDatabases(sc)
                .Where(x => databaseFilter?.IsAllowed(sc, x) ?? true)
                .Where(x => DatabaseTypesHelper.VerifyAnyOfType(sc, x, allowedDatabaseTypes)).ToList());
            if (!Databases.Contains(SelectedDatabase))
                SelectedDatabase = Databases.FirstOrDefault();
        }

        private async void CreateDatabase()
        {
            var sc = ServerConnection.GetModel();
            var name = NewDatabaseName;
            await Task.Run(() => DatabaseService.CreateDatabase(sc, name));
            SelectedDatabase = name;
            await LoadDatabasesAsync();
        }

        private void Ok()
        {
            var sc = ServerConnection.GetModel();
            DialogResult = new DatabaseDialogResult
            {
                ServerConnection = sc,
                DatabaseName = SelectedDatabase,
                DatabaseType = allowedDatabaseTypes.GetFlags().FirstOrDefault(x => DatabaseTypesHelper.VerifyDatabaseType(sc, SelectedDatabase, x))
            };
            DialogSuccess();
        }
    }
}
