/*
 * Runs background import of hand histories in one of two modes. In side tracker mode it polls a
 * side tracker database on a timer. In folder mode it watches the configured folders for .txt and
 * .xml files. Start, Stop, Restart and most handlers share one lock. Under it, Start waits for the
 * player repositories, does an initial import, publishes the count and then starts the timers for
 * the chosen mode. The folder-scan timer only raises a flag, and archiving happens after the next
 * batch of imported files. Config changes restart a running worker, and Stop flushes changed stats
 * and tournament info.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Timers;
using Common;
using Common.CompositeEvents;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Telemetry;
using Timer = System.Timers.Timer;

namespace ZenreVex.Import
{
    public class AutoImportWorker : Worker
    {
        #region Fields

        /// <summary>
        /// Polls the side tracker for new hands; it is started only in side tracker mode.
        /// </summary>
        private readonly Timer checkHandsTimer;

        /// <summary>
        /// Flushes PsdCache changes and tournament info on each tick; it is started in both modes.
        /// </summary>
        private readonly Timer savePlayersTimer;

        /// <summary>
        /// Adds configured folders that the watcher does not yet cover; it is started only in
        /// folder mode.
        /// </summary>
        private readonly Timer importHandsMonitoringTimer;

        /// <summary>
        /// Its handler only sets arhivePlanned, so archiving waits for the next file batch and runs
        /// under the lock right after that import.
        /// </summary>
        private readonly Timer smartImportFolderAutoScanningTimer;

        /// <summary>
        /// A new watcher is built on each Start in folder mode and disposed in Stop; it stays null
        /// if the worker has only run in side tracker mode.
        /// </summary>
        private FilesWatcherQueued autoImportWatcher;

        private readonly AutoImportHelper helper;

        /// <summary>
        /// Monitor locks are reentrant, so Restart can hold this lock while Stop and Start take it
        /// again.
        /// </summary>
        private readonly object lockerRestart;

        /// <summary>
        /// Set by the folder-scan timer and cleared by OnAutoImportFilesChanged when it archives.
        /// </summary>
        private bool arhivePlanned;

        #endregion

        #region Constructors and Destructors

        public AutoImportWorker()
        {
            this.checkHandsTimer = new Timer(ConfigAutoImport.I.CheckHandsIntervalMs);
            this.checkHandsTimer.Elapsed += this.OnCheckHandsTimerEllapsed;

            this.smartImportFolderAutoScanningTimer = new Timer(AutoImportHelper.SmartImportFolderMonitoringInterval);
            this.smartImportFolderAutoScanningTimer.Elapsed += this.OnSmartImportFolderAutoScanningTimerEllapsed;

            this.importHandsMonitoringTimer = new Timer(ConfigAutoImport.I.MonitorNewHandsIntervalMs);
            this.importHandsMonitoringTimer.Elapsed += this.OnImportHandsMonitoringTimerElapsed;

            this.savePlayersTimer = new Timer(ConfigAutoImport.I.SavePlayersIntervalMs);
            this.savePlayersTimer.Elapsed += this.OnSavePlayersTimerEllapsed;

            this.helper = new AutoImportHelper();
            this.lockerRestart = new object();

            // Any change to the auto import config is routed to OnConfigAutoImportChanged, which
            // restarts the worker if it is running.
            Workflow.EventAggregator.GetEvent<SingletonChanged<ConfigAutoImport>>().Subscribe(this.OnConfigAutoImportChanged, true);
            // Stopping flushes what auto import changed, so it is kept at exit.
            Workflow.EventAggregator.GetEvent<ApplicationClosing>().Subscribe(_ => this.Stop(), true);
        }

        #endregion

        #region Public properties

        /// <summary>
        /// It is static, so it is one flag for all instances; it stays false while Start runs, so
        /// config changes in that window cause no restart.
        /// </summary>
        public static bool IsStarted { get; private set; }

        #endregion

        #region Public methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Start()
        {
            lock (this.lockerRestart)
            {
                LogSessions.AutoImport.EnterMethod("AutoImportWorker.Start");

                // It is reset first, so an exception later in Start leaves the worker reported as
                // not started.
                IsStarted = false;

                // The throw happens before any import or timer starts, and the lock statement
                // releases the lock.
                if (ThreadHelper.IsSTAThread())
                {
                    throw new InvalidOperationException("Can't start autoimport in STA thread");
                }

                LogSessions.AutoImport.LogMessage("Auto Import started");
                LogSessions.AutoImport.LogString("ConfigAutoImport", JsonHelper.Serialize(ConfigAutoImport.I));

                // wait for players repository load
                Workflow.Get<PlayersBaseStatsRepository>().WaitLoadingPlayers();
                Workflow.Get<PlayersRepository>().WaitUntilLoaded();

                // In folder mode the non-temp files in all existing folders are counted
                // recursively, only to log a warning. For example, 31 files logs the warning and
                // 30 does not. An access error skips the count silently, and Start continues.
                if (!ConfigAutoImport.I.EnableImportFromSideTracker)
                {
                    try
                    {
                        int totalFilesCount = ConfigAutoImport.I.AutoImportFolders.Where(Directory.Exists)
                            .Sum(x => Directory.GetFiles(x, "*", SearchOption.AllDirectories).Count(y => !AutoImportHelper.IsFileContainsTempData(y)));
                        if (totalFilesCount > 30)
                        {
                            LogSessions.AutoImport.LogWarning($"Too many files in auto import folders. Files count = {totalFilesCount}");
                        }
                    }
                    catch (UnauthorizedAccessException)
                    {
                    }
                }

                int importedHands = 0;
                // Side tracker mode needs the flag, a database name and a service value. If any of
                // these is missing, folder mode is used even when the flag is set. The same test
                // decides the timers below and is repeated on each check tick.
                if (ConfigAutoImport.I.EnableImportFromSideTracker && 
                    ConfigAutoImport.I.SideDatabaseName != null && 
                    ConfigAutoImport.I.SideTrackerService?.Value != null)
                {
                    importedHands = this.helper.ImportNewHandsFromSideTracker();
                }
                else
                {
                    // The initial folder import archives at once instead of waiting for the scan
                    // timer.
                    importedHands = this.helper.ImportFreshHandsFromFolders();
                    this.helper.Arhive();
                }

                LogSessions.AutoImport.LogMessage($"AutoImported {importedHands} fresh hands");
                // The event is published even when the count is zero.
                Workflow.EventAggregator.GetEvent<InitialAutoImportIterationCompleted>().Publish(importedHands);

                if (ConfigAutoImport.I.EnableImportFromSideTracker &&
                    ConfigAutoImport.I.SideDatabaseName != null && 
                    ConfigAutoImport.I.SideTrackerService?.Value != null)
                {
                    this.checkHandsTimer.Start();
                }
                else
                {
                    // The watcher covers only the folders that exist now; folders created later
                    // are added by importHandsMonitoringTimer.
                    this.autoImportWatcher = new FilesWatcherQueued(
                        ConfigAutoImport.I.AutoImportFolders.Where(Directory.Exists),
                        ConfigAutoImport.I.MonitorNewHandsIntervalMs,
LogSessions.AutoImport,
                        new[] { ".txt", ".xml" });
                    this.autoImportWatcher.FilesChanged += this.OnAutoImportFilesChanged;
                    this.autoImportWatcher.Enabled = true;

                    this.smartImportFolderAutoScanningTimer.Start();

                    this.importHandsMonitoringTimer.Start();
                }

                this.savePlayersTimer.Start();

                base.Start();
                // The flag is set last, after every timer and the watcher are running.
                IsStarted = true;

                LogSessions.AutoImport.LeaveMethod("AutoImportWorker.Start");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Stop()
        {
            LogSessions.AutoImport.EnterMethod("Stop");

            lock (lockerRestart)
            {
                LogSessions.AutoImport.LogMessage("Auto import stopped");

                // The watcher may be null, as described for its field.
                this.checkHandsTimer?.Stop();
                this.autoImportWatcher?.Dispose();
                this.importHandsMonitoringTimer?.Stop();
                this.savePlayersTimer?.Stop();
                this.smartImportFolderAutoScanningTimer?.Stop();

                // The flush runs after the timers and the watcher are stopped, so these sources
                // start no new imports after the flush.
                Workflow.Get<PsdCache>().FlushChangedByAutoImport();
                Workflow.Get<TournamentInfoRepository>().Save();

                base.Stop();

                this.IsStopping = false;

                IsStarted = false;
            }

            LogSessions.AutoImport.LeaveMethod("Stop");
        }

        #endregion

        #region Private methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Restart()
        {
            LogSessions.AutoImport.EnterMethod("Restart");

            // The lock is held across both calls, so no handler that takes it can run between Stop
            // and Start.
            lock (this.lockerRestart)
            {
                this.Stop();
                this.Start();
            }

            LogSessions.AutoImport.LeaveMethod("Restart");
        }

        /// <summary>
        /// Handles the AutoimportFilesChanged event of the AutoImportWatcher control.
        /// </summary>
        /// <param name="files">
        /// The files.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAutoImportFilesChanged(List<string> files)
        {
            // Shutdown is checked before the lock, so the handler does not wait behind a running
            // import.
            if (ApplicationHelper.IsShuttingDown)
            {
                return;
            }

            LogSessions.AutoImport.EnterMethod("OnAutoImportFilesChanged");

            lock (this.lockerRestart)
            {
                // Temp-data files are dropped before logging, so the logged count leaves them out.
                files = files.Where(x => !AutoImportHelper.IsFileContainsTempData(x)).ToList();

                LogSessions.AutoImport.EnterMethod($"AutoImportWorker.OnAutoImportFilesChanged(files.count = {files.Count})");

                int handsAutoImported = this.helper.ImportNewHands(this.helper.GetHandsToImport(files));

                LogSessions.AutoImport.LeaveMethod($"AutoImportWorker.OnAutoImportFilesChanged; handsAutoImported = {handsAutoImported}");

                // Archiving needs a planned flag and a finished import batch. A stop request or
                // shutdown leaves the flag set, so the archive is tried on the next batch.
                if (this.arhivePlanned && !(StopRequested || ApplicationHelper.IsShuttingDown))
                {
                    this.arhivePlanned = false;
                    this.helper.Arhive();
                }
            }

            LogSessions.AutoImport.LeaveMethod("OnAutoImportFilesChanged");
        }

        /// <summary>
        /// Handles the check hands timer ellapsed event.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">The event.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnCheckHandsTimerEllapsed(object sender, ElapsedEventArgs e)
        {
            if (ApplicationHelper.IsShuttingDown)
            {
                return;
            }

            LogSessions.AutoImport.EnterMethod("OnCheckHandsTimerEllapsed");

            lock (this.lockerRestart)
            {
                // The config and the stop request are checked again on each tick, under the lock
                // that Restart also holds.
                if (!StopRequested &&
                    ConfigAutoImport.I.EnableImportFromSideTracker && 
                    ConfigAutoImport.I.SideDatabaseName != null &&
                    ConfigAutoImport.I.SideTrackerService?.Value != null)
                {
                    this.helper.ImportNewHandsFromSideTracker();
                }
            }

            LogSessions.AutoImport.LeaveMethod("OnCheckHandsTimerEllapsed");
        }

        /// <summary>
        /// Handles the save players timer ellapsed event.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The event.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSavePlayersTimerEllapsed(object sender, ElapsedEventArgs e)
        {
            LogSessions.AutoImport.EnterMethod("OnSavePlayersTimerEllapsed");

            // This handler does not take lockerRestart, so a flush can overlap an import or a
            // Stop.
            if (!StopRequested)
            {
                Workflow.Get<PsdCache>().FlushChangedByAutoImport();
                Workflow.Get<TournamentInfoRepository>().Save();
            }

            LogSessions.AutoImport.LeaveMethod("OnSavePlayersTimerEllapsed");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSmartImportFolderAutoScanningTimerEllapsed(object sender, ElapsedEventArgs e)
        {
            if (StopRequested || ApplicationHelper.IsShuttingDown)
            {
                return;
            }

            // Only the flag is set here; with no new file batch, no archive runs.
            this.arhivePlanned = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnConfigAutoImportChanged(ConfigAutoImport ca)
        {
            LogSessions.AutoImport.EnterMethod("AutoImportHelper.OnConfigAutoImportChanged");

            // Start throws on an STA thread and blocks while repositories load. So when the change
            // arrives on the main thread, the restart runs on a task instead.
            if (IsStarted)
            {
                if (DispatcherHelper.IsMainThread())
                {
                    Task.Factory.StartNew(this.Restart);
                }
                else
                {
                    this.Restart();
                }
            }
            
            // The side tracker imported from is reported to telemetry.
            if (ConfigAutoImport.I.EnableImportFromSideTracker &&
                ConfigAutoImport.I.SideTrackerService.Value != null)
            {
                Telemetric.SetContextProperty(TeleProperties.SideTrackerDatabase, SideTrackersHelper.GetSideTracker(ConfigAutoImport.I.SideTrackerService.Value));
            }

            LogSessions.AutoImport.LeaveMethod("AutoImportHelper.OnConfigAutoImportChanged");
        }

        /// <summary>
        /// Handles the importHandsMonitoringTimer Elapsed event.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnImportHandsMonitoringTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // If AutoImportFolders changed -> add new folders to monitor
            lock (this.lockerRestart)
            {
                // This runs every MonitorNewHandsIntervalMs and picks up configured folders that
                // came into existence after Start.
                foreach (string directory in 
                    ConfigAutoImport.I.AutoImportFolders.Where(
                        directory => Directory.Exists(directory) && !this.autoImportWatcher.IsDirectoryMonitored(directory)))
                {
                    LogSessions.AutoImport.LogMessage($"ADD NEW DIRECTORY TO MONITOR: {directory}");
                    this.autoImportWatcher.AddDirectoryToMonitor(directory);
                }
            }
        }

        #endregion
    }
}
