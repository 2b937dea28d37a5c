/*
 * Shows the current database name and offers a command to pick another server or database. When
 * the choice differs, it starts a separate switching program with the new connection details as
 * quoted arguments and then shuts the application down.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Import;

namespace ZenreVex.Config
{
    public class ConfigDatabaseViewModel : ObservableObject
    {
        public ConfigDatabaseViewModel()
        {
            importStateProvider = Workflow.Get<ImportStateProvider>();
            DatabaseName = ConfigDbServer.I.DatabaseName;
        }

        private string databaseName;
        public string DatabaseName
        {
            get { return databaseName; }
            set
            {
                databaseName = value;
                RaisePropertyChanged("DatabaseName");
            }
        }
        
        /// <summary>
        /// A new RelayCommand is built on every read of this property; it can run only while no
        /// manual import is in progress.
        /// </summary>
        public ICommand ChangeDatabaseCommand { get
        {
            return new RelayCommand(() =>
            {
                var response = Workflow.Get<IDatabaseDialogService>().ShowDialog(ConfigDbServer.I.ServerConnection, DatabaseTypes.H2N3, DatabaseName);
                if (response != null)
                {
                    // Only a changed database name, host or port triggers the switch; a dialog
                    // result that changes just the user or password does nothing.
                    if(response.DatabaseName != DatabaseName || response.ServerConnection.Host != ConfigDbServer.I.ServerConnection.Host || response.ServerConnection.Port != ConfigDbServer.I.ServerConnection.Port)
                    {                         
                        Process.Start("SwitchDatabase.exe",
                                    string.Format("{0} {1} {2} {3} {4}", QuoteArgument(response.ServerConnection.Host), QuoteArgument(response.ServerConnection.Port), QuoteArgument(response.ServerConnection.User), QuoteArgument(response.ServerConnection.Password), QuoteArgument(response.DatabaseName)));
                        ApplicationHelper.ShutDown();
                    }
                }                
            }, ()=>!importStateProvider.IsManualImportRunning);
        } }

        /// <summary>
        /// Quotes one value by Windows command-line rules: backslashes are doubled only before a
        /// quote or the closing quote, and each quote gets one extra backslash, so a\"b becomes
        /// "a\\\"b" and C:\x\ becomes "C:\x\\".
        /// </summary>
        private static string QuoteArgument(object value)
        {
            var text = Convert.ToString(value) ?? string.Empty;
            var builder = new StringBuilder("\"");
            var backslashes = 0;
            foreach (var ch in text)
            {
                if (ch == '\\')
                {
                    backslashes++;
                    continue;
                }
                builder.Append('\\', ch == '"' ? backslashes * 2 + 1 : backslashes);
                builder.Append(ch);
                backslashes = 0;
            }
            builder.Append('\\', backslashes * 2);
            builder.Append('"');
            return builder.ToString();
        }

        private ImportStateProvider importStateProvider;
    }
}
