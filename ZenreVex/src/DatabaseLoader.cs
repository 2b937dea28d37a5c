/*
 * Brings up the database at startup. It first stops a bundled PostgreSQL server already running on
 * the configured data directory, then tries a configured custom server and returns if that
 * connects and verifies. Otherwise it turns the custom server off in the saved configuration,
 * creates a cluster if the directory holds none, prunes old server logs and starts the bundled
 * server on the configured port with a new log file. Blocking steps run on task-pool threads, and
 * progress is reported to the observer.
 */
using System.Threading.Tasks;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Database;
using Common;

namespace ZenreVex
{
    public class DatabaseLoader
    {
        public static async Task LoadAsync(ILoadStatusObserver observer)
        {
            bool isActive = await PgBundledServerHelper.IsServerActiveAsync(ConfigDbServer.I.DataDirectory, ZenreVex.Common.LogSessions.Database);

            // The running server is stopped even when a custom server will be used.
            if (isActive)
            {
                Session session = ZenreVex.Common.LogSessions.Main;
                session.LogMessage("Bundled server is already runnig. Stopping...");
                observer.OnStatusChanged("Stopping active PostgreSQL server...");
                await PgBundledServerHelper.StopServerAsync(ConfigDbServer.I.DataDirectory, ZenreVex.Common.LogSessions.Database);
            }

            if (ConfigDbServer.I.IsUsingCustomServer)
            {
                // Both connecting and verifying the database must succeed for the custom server to
                // be kept.
                if (await Task<bool>.Factory.StartNew(() => DatabaseService.TryConnect() && DatabaseService.VerifyDatabase()))
                {
                    Session session = ZenreVex.Common.LogSessions.Database;
                    session.LogMessage("Connection to custom posgres server is successfull");
                    return;
                }
                else
                {
                    Session session = ZenreVex.Common.LogSessions.Database;
                    session.LogMessage("Failed to connect to custom postgres server");
                    // The switch back to the bundled server is saved, so later starts go straight
                    // to it.
                    ConfigDbServer.I.IsUsingCustomServer = false;
                    ConfigDbServer.I.Save();
                }
            }

            // The cluster must exist before the server starts on that directory.
            await Task.Factory.StartNew(() => CreateClusterIfNotExists(ConfigDbServer.I.DataDirectory, observer));

            DatabaseLogFilesHelper.RemoverExpiredLogFiles();
            observer.OnStatusChanged("Starting database server...");
            Session serverSession = ZenreVex.Common.LogSessions.Database;
            serverSession.LogMessage("Starting bundled server...");

            await PgBundledServerHelper.StartServerAsync(ConfigDbServer.I.DataDirectory, ConfigDbServer.I.ServerConnection.Port, DatabaseLogFilesHelper.GetLogFileName());
            serverSession.LogMessage("PostgreSQL bundled server successfully started on " + ConfigDbServer.I.DataDirectory);
        }

        public static async Task CreateDatabaseIfNotExists(string databaseName, ServerConnection sc, ILoadStatusObserver observer)
        {
            // Unlike LoadAsync, this method accepts a null observer.
            if (!await Task<bool>.Factory.StartNew(() => PgDatabaseHelper.DatabaseExists(databaseName, sc)))
            {
                Session session = ZenreVex.Common.LogSessions.Database;
                session.LogMessage($"Creating database : {sc}; {databaseName}");
                observer?.OnStatusChanged("Creating database...");
                await Task.Factory.StartNew(() => DatabaseService.CreateDatabase(sc, databaseName));
            }
        }

        private static void CreateClusterIfNotExists(string dataDirectory, ILoadStatusObserver observer)
        {
            if (!PgBundledServerHelper.IsDatabaseCluster(dataDirectory))
            {
                observer.OnStatusChanged("Initializing database cluster...");
                // A directory holding no cluster is deleted as a whole before initialising, so any
                // files in it are lost.
                DirectoryHelper.DeleteIfExists(dataDirectory);
                PgBundledServerHelper.InitDatabaseCluster(dataDirectory);
                Session session = LogSessions.Database;
                session.LogMessage("Initializing database cluseter on " + dataDirectory);
            }
        }
    }
}
