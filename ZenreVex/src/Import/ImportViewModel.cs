/*
 * Runs manual imports in two stages and exposes their state to the UI. Each command first checks
 * import profiles and database consistency, then gets a source: a directory, chosen files or a
 * side tracker database. A light import loads the hands on a background task and reports through a
 * LightImportObserver, then statistics are built for unbuilt hands through a
 * BuildStatsWorkerObserver. Every command stores a fresh CancellationTokenSource in one static
 * field, which StopCommand cancels. Each stage publishes ManualImportStarted and
 * ManualImportStopped, sets the bound flags, and refreshes them through UpdateStatuses when it
 * ends.
 */
using Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using ZenreVex.Properties;
using ZenreVex.Telemetry;
using Gurock.SmartInspect;

namespace ZenreVex.Import
{
	/// <summary>
	/// Holds bindable flags, result strings and progress view models for both stages. Its events
	/// are raised when a stage starts, so listeners can tell a first import into an empty database
	/// from a later one, and tell a stats build that follows a light import from a standalone one.
	/// </summary>
	public class ImportViewModel : ObservableObject
	{
		#region Events

		/// <summary>
		/// InitializeImportForm raises exactly one of these two events, chosen by IsDatabaseEmpty
		/// as it stands before the import changes anything.
		/// </summary>
		public event Action FirstLightImportStarted;
		public event Action NotFirstLightImportStarted;

		/// <summary>
		/// FinishLightImportAsync raises the first event only when the light import was not
		/// cancelled; BuildStatsCommandExecute raises the second.
		/// </summary>
		public event Action BuildStatsAfterLightImportStarted;
		public event Action BuildStatsWithoutLightImportStarted;

		#endregion

		#region Fields

		/// <summary>
		/// True only while the constructor runs, so that setting ImportPeriod from the saved config
		/// does not write the same value straight back and save it.
		/// </summary>
		private bool _isInstantiating;

		/// <summary>
		/// Static, so it is shared by all instances. Each command replaces it just before starting,
		/// and StopCommand cancels whichever source is current. It stays null until the first
		/// command runs, which IsStopEnabled checks.
		/// </summary>
		public static CancellationTokenSource _cancellationTokenSource;

		#endregion Fields

		#region Properties

        public ProgressViewModel BuildStatsProgress
        {
            get => buildStatsProgress;
            set
            {
                buildStatsProgress = value;
                RaisePropertyChanged(nameof(BuildStatsProgress));
            }
        }
        private ProgressViewModel buildStatsProgress;

        public ProgressViewModel LightImportProgress
        {
            get => lightImportProgress;
            set
            {
                lightImportProgress = value;
                RaisePropertyChanged(nameof(LightImportProgress));
            }
        }
        private ProgressViewModel lightImportProgress;

        public bool IsStatsBuilt
        {
            get => isStatsBuilt;
            set
            {
                isStatsBuilt = value;
                RaisePropertyChanged(nameof(IsStatsBuilt));
            }
        }
        private bool isStatsBuilt;

        public bool IsDatabaseEmpty
        {
            get => isDatabaseEmpty;
            set
            {
                // The early return on an unchanged value keeps OnHandAutoImported from being
                // subscribed twice.
                if (isDatabaseEmpty == value)
                {
                    return;
                }

                isDatabaseEmpty = value;
                // The handler is subscribed only while the database is empty. The first
                // auto-imported hand sets this property to false, which unsubscribes the handler
                // again.
                if (value)
                {
                    Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(OnHandAutoImported);
                }
                else
                {
                    Workflow.EventAggregator.GetEvent<HandAutoImported>().Unsubscribe(OnHandAutoImported);
                }

                RaisePropertyChanged(nameof(IsDatabaseEmpty));
            }
        }
        private bool isDatabaseEmpty;

        /// <summary>
        /// Setting the property to false also removes this handler, through the setter above.
        /// </summary>
        private void OnHandAutoImported(Hand hand)
        {
            IsDatabaseEmpty = false;
        }

        public bool IsImporting
        {
            get => isImporting;
            set
            {
                isImporting = value;
                RaisePropertyChanged(nameof(IsImporting));
            }
        }
        private bool isImporting;

        public bool HasBuiltStatistics
        {
            get => hasBuiltStatistics;
            set
            {
                hasBuiltStatistics = value;
                RaisePropertyChanged(nameof(HasBuiltStatistics));
            }
        }
        private bool hasBuiltStatistics;

        public bool IsImportCompleted
        {
            get => isImportCompleted;
            set
            {
                isImportCompleted = value;
                RaisePropertyChanged(nameof(IsImportCompleted));
            }
        }
        private bool isImportCompleted;

        public string LightImportProgressResult
        {
            get => lightImportProgressResult;
            set
            {
                lightImportProgressResult = value;
                RaisePropertyChanged(nameof(LightImportProgressResult));
            }
        }
        private string lightImportProgressResult;

        public string BuildStatsProgressResult
        {
            get => buildStatsProgressResult;
            set
            {
                buildStatsProgressResult = value;
                RaisePropertyChanged(nameof(BuildStatsProgressResult));
            }
        }
        private string buildStatsProgressResult;

        public bool IsStopped
        {
            get => isStopped;
            set
            {
                isStopped = value;
                RaisePropertyChanged(nameof(IsStopped));
            }
        }
        private bool isStopped;

        public bool IsLightImporting
        {
            get => isLightImporting;
            set
            {
                isLightImporting = value;
                RaisePropertyChanged(nameof(IsLightImporting));
            }
        }
        private bool isLightImporting;

        public bool IsBuildingStatistics
        {
            get => isBuildingStatistics;
            set
            {
                isBuildingStatistics = value;
                RaisePropertyChanged(nameof(IsBuildingStatistics));
            }
        }
        private bool isBuildingStatistics;

        public bool AllowStopCommand
        {
            get => allowStopCommand;
            set
            {
                allowStopCommand = value;
                RaisePropertyChanged(nameof(AllowStopCommand));
            }
        }
        private bool allowStopCommand;

        public string ImportPeriod
        {
            get => importPeriod;
            set
            {
                if (value != importPeriod)
                {
                    // Outside the constructor, the period's position in AvailableImportPeriods is
                    // saved as the month count. For example, "Last 3 months" is at index 3, so 3
                    // is saved.
                    if (!_isInstantiating)
                    {
                        ConfigImport.I.LastMonthsToImport = AvailableImportPeriods.IndexOf(value);
                        ConfigImport.I.Save();
                    }
                }

                importPeriod = value;
                RaisePropertyChanged(nameof(ImportPeriod));
            }
        }
        private string importPeriod;

        /// <summary>
        /// Reads the config on every access. 0 months gives DateTime.MinValue, which
        /// BuildStatsAsync treats as no date limit; 6 months gives the current time minus six
        /// months.
        /// </summary>
        public DateTime MinDatePlayedToImport => ConfigImport.I.LastMonthsToImport == 0 ? DateTime.MinValue : DateTime.Now.AddMonths(-ConfigImport.I.LastMonthsToImport);

        public List<string> AvailableImportPeriods { get; set; }

        #endregion Properties

        #region Commands

        public ICommand ImportFromDirectoryCommand { get; set; }
        public ICommand ImportFromFilesCommand { get; set; }

        /// <summary>
        /// A new RelayCommand is built on every read of this property. It has no CanExecute, unlike
        /// the commands made in CreateCommands.
        /// </summary>
        public ICommand ImportFromSideDatabaseCommand => new RelayCommand(ImportFromSideDatabaseExecute);

        public ICommand BuildStatsCommand { get; set; }
        public ICommand ClearStatsCommand { get; set; }

        public ICommand StopCommand { get; set; }

		/// <summary>
		/// The position of a period in AvailableImportPeriods is its number of months, 0 meaning every hand.
		/// </summary>
		public ImportViewModel()
		{
			// Must be set before ImportPeriod is assigned below, so the setter skips saving.
			_isInstantiating = true;
			// Builds 13 entries: "All" at index 0, then "Last month" at 1 and "Last 2 months"
			// through "Last 12 months" at 2 to 12.
			AvailableImportPeriods = new[] { "All" }.Concat(Enumerable.Range(1, 12).Select(x => x == 1 ? "Last month" : $"Last {x} months")).ToList();
			// Math.Min caps the saved month count at 12, so the index stays within the 13 entries.
			ImportPeriod = AvailableImportPeriods[Math.Min(ConfigImport.I.LastMonthsToImport, 12)];
			AllowStopCommand = true;
			CreateCommands();
			// Setting IsDatabaseEmpty here may subscribe to HandAutoImported when the database
			// starts empty.
			UpdateStatuses();
			_isInstantiating = false;
		}

		private void CreateCommands()
		{
			ImportFromDirectoryCommand = new RelayCommand(ImportFromDirectoryExecute);
			ImportFromFilesCommand = new RelayCommand(ImportFromFilesExecute);
			ClearStatsCommand = new RelayCommand(ClearStatsExecute, IsClearStatsEnabled);
			BuildStatsCommand = new RelayCommand(BuildStatsCommandExecute, IsBuildStatsEnabled);
			// The lambda reads the static field when Stop runs, not when the command is built, so
			// it cancels the most recent source.
			StopCommand = new RelayCommand(() => _cancellationTokenSource.Cancel(), IsStopEnabled);
		}

		private void ClearStatsExecute()
		{
			// Clears statistics only on a Yes answer. UpdateStatuses then recomputes
			// HasBuiltStatistics and IsStatsBuilt so the command states match.
			if (Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(MainWindow.AreYouSureClearStats, false) == MessageBoxResult.Yes)
			{
				UnbuiltHandsProvider.ClearAllStatistics();
				UpdateStatuses();
			}
		}

		public async void BuildStatsCommandExecute()
		{
			// The three checks short-circuit in order: the profiles dialog, the hand-history
			// check, then the showdown check. If any returns false, nothing starts.
			if (ImportProfilesDialogService.ShowDialogifRequired() && ValidateAllHandsHaveStats() && ValidateAllHandsShowdownHaveStats())
			{
				BuildStatsWithoutLightImportStarted();
				// The new source is stored in the static field before the build starts, so Stop
				// can reach it.
				await BuildStatsAsync((_cancellationTokenSource = new CancellationTokenSource()).Token, this.MinDatePlayedToImport);
            }
		}

        public async void ImportFromDirectoryExecute()
        {
            if (ImportProfilesDialogService.ShowDialogifRequired() && ValidateAllHandsHaveStats() && ValidateAllHandsShowdownHaveStats())
            {
                // The directory chooser runs through Task.Factory.StartNew. A null result means no
                // directory was chosen.
                var dir = await Task.Factory.StartNew(() => Workflow.Get<IFileDialogs>().ChooseDirectory());
                if (dir != null)
                {
                    bool hasHhFiles = false;
                    try
                    {
                        // Scans all subdirectories on a background task for any file in a
                        // supported format. An exception during the scan is logged and leaves
                        // hasHhFiles false, so nothing is imported.
                        hasHhFiles = await Task.Run(() => Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Any(HhFileFormatHelper.HasSupportedHhFileFormat));
                    }
                    catch (Exception e)
                    {
                        LogSessions.Import.LogException("in ImportViewModel.ImportFromDirectoryExecute", e);
                    }

                    if (hasHhFiles)
                    {
                        await ImportFromDirectoryAsync(dir, (_cancellationTokenSource = new CancellationTokenSource()).Token, this.MinDatePlayedToImport);
                    }
                }
            }
        }

        public async void ImportFromFilesExecute()
        {
            if (ImportProfilesDialogService.ShowDialogifRequired() && ValidateAllHandsHaveStats() && ValidateAllHandsShowdownHaveStats())
            {
                // files may be null when no files are chosen; ImportLightFromFilesAsync then logs
                // a warning and returns before any state changes.
                var files = await Task.Factory.StartNew(() => Workflow.Get<IFileDialogs>().ChooseFiles(true, null));
                await ImportLightFromFilesAsync(files, (_cancellationTokenSource = new CancellationTokenSource()).Token, this.MinDatePlayedToImport);
            }
        }

        public async void ImportFromSideDatabaseExecute()
        {
            if (ImportProfilesDialogService.ShowDialogifRequired() && ValidateAllHandsHaveStats() && ValidateAllHandsShowdownHaveStats())
            {
                // The dialog is prefilled with the saved side server connection, or with a new
                // ServerConnection when none is saved.
                var dbDialogResult = Workflow.Get<IDatabaseDialogService>().ShowDialog(ConfigAutoImport.I.SideServerConnection ?? new ServerConnection(), DatabaseTypesHelper.AllDatabaseTypes, null, false, false, new DatabaseFilterImport());
                if (dbDialogResult != null)
                {
                    // The import needs both a connection and a non-blank database name; otherwise
                    // the dialog result is ignored.
                    if (dbDialogResult.ServerConnection != null && !string.IsNullOrWhiteSpace(dbDialogResult.DatabaseName))
                    {
                        await ImportLightFromSideDatabaseAsync(dbDialogResult.ServerConnection, dbDialogResult.DatabaseName, this.MinDatePlayedToImport, (_cancellationTokenSource = new CancellationTokenSource()).Token);
                    }
                }
            }
        }

        #endregion Commands

        #region Command methods

        #region Import methods

        private async Task ImportFromDirectoryAsync(string directory, CancellationToken cancellationToken, DateTime minDatePlayed)
        {
            // The directory is saved to config before importing, even if the import is later
            // stopped.
            ConfigImport.I.LastImportDirectory = directory;
            ConfigImport.I.Save();

            await ImportLightFromFilesAsync(HandsFromFilesProvider.GetHhFiles(directory), cancellationToken, minDatePlayed);
        }

        /// <summary>
        /// Prepares both kinds of light import in a fixed order. It raises the first or later
        /// import event, publishes ManualImportStarted, sets the flags, and binds a new progress
        /// view model to the observer. It then shows a progressless step while the players base
        /// stats finish loading. WaitLoadingPlayers blocks the calling thread, and only after it
        /// returns does the observer switch to loading hand histories and get OnStarted.
        /// </summary>
        private void InitializeImportForm(LightImportObserver lightImportObserver)
        {
            if (IsDatabaseEmpty)
            {
                FirstLightImportStarted();
            }
            else
            {
                NotFirstLightImportStarted();
            }

            Workflow.EventAggregator.GetEvent<ManualImportStarted>().Publish(null);

            IsLightImporting = true;
            PreparingImport();

            LightImportProgress = new ProgressViewModel(lightImportObserver);

            lightImportObserver.OnPreviewStarted();

            lightImportObserver.PerformingProgresslessOperation = true;
            lightImportObserver.CurrentOperationDescription = MainWindow.LoadingPlayersBaseStats;
            lightImportObserver.OnOperationChanged();

            var playerBaseRepository = Workflow.Get<PlayersBaseStatsRepository>();
            playerBaseRepository.WaitLoadingPlayers();

            lightImportObserver.CurrentOperationDescription = MainWindow.LoadingHandHistoriesIntoDb;
            lightImportObserver.OnOperationChanged();
            lightImportObserver.OnStarted();
        }

        private async Task ImportLightFromFilesAsync(IEnumerable<string> files, CancellationToken cancellationToken, DateTime minDatePlayed)
        {
            if (files == null)
            {
                LogSessions.Import.LogErrorUnqiue("files == null in ImportLightFromFilesAsync", null, Level.Warning);
                return;
            }

            var lightImportObserver = new LightImportObserver();
            InitializeImportForm(lightImportObserver);
            // Count() enumerates the sequence here, and ImportHelper enumerates it again, so a
            // lazy sequence is walked twice.
            lightImportObserver.FilesToImportCount = files.Count();

            // The progress bar switches to determinate mode only after the file count is known.
            lightImportObserver.PerformingProgresslessOperation = false;

            await Task.Factory.StartNew(() => ImportHelper.ImportLightFromFiles(files, cancellationToken, lightImportObserver, minDatePlayed));

            // Runs whether or not the import was cancelled; FinishLightImportAsync decides whether
            // the stats build follows.
            await FinishLightImportAsync(lightImportObserver, cancellationToken, minDatePlayed);
        }

        private async Task ImportLightFromSideDatabaseAsync(ServerConnection sc, string databaseName, DateTime minDatePlayed, CancellationToken cancellationToken)
		{
			var lightImportObserver = new LightImportObserver();
			InitializeImportForm(lightImportObserver);

			// The side tracker service is created on a background task. Its tracker name is sent
			// as a telemetry property when the import starts.
			var iSideTrackerDbService = await Task.Factory.StartNew(() => SideTrackersHelper.GetSideTrackerService(sc, databaseName));
			Telemetric.Main.TrackEvent(TeleEvents.ImportFromSideDatabaseStarted, new Dictionary<string, string>
			{
				{ TeleProperties.SideTrackerDatabase, SideTrackersHelper.GetSideTracker(iSideTrackerDbService) },
			}, null);

			// GetAllHands is called inside the background task, so reading the side database stays
			// off the calling thread.
			await Task.Factory.StartNew(() => ImportHelper.ImportLightFromHh(iSideTrackerDbService.GetAllHands(minDatePlayed), cancellationToken, lightImportObserver, minDatePlayed));

			await FinishLightImportAsync(lightImportObserver, cancellationToken, minDatePlayed);
		}

        private async Task FinishLightImportAsync(LightImportObserver lightImportObserver, CancellationToken cancellationToken, DateTime minDatePlayed)
        {
            // Summary text such as "<label>: <details>, 00:02:15", with the elapsed time formatted
            // as hours, minutes and seconds.
            LightImportProgressResult = $"{MainWindow.LoadingHandHistories}: {lightImportObserver.ProgressDetails}, {lightImportObserver.ElapsedTime:hh\\:mm\\:ss}";

            IsLightImporting = false;

            // On cancellation the stats build is skipped. The previous build result is cleared,
            // the stage is marked stopped, statuses are refreshed, and ManualImportStopped is
            // published on a task that is not awaited.
            if (cancellationToken.IsCancellationRequested)
            {
                BuildStatsProgressResult = null;
                IsStopped = true;

                IsImporting = false;
                UpdateStatuses();
                CommandManager.InvalidateRequerySuggested();

                Task.Factory.StartNew(() => Workflow.EventAggregator.GetEvent<ManualImportStopped>().Publish(null));
                return;
            }

            BuildStatsAfterLightImportStarted();

            // Passes the same token, so a Stop during the build stage also ends this combined run.
            await BuildStatsAsync(cancellationToken, minDatePlayed);
        }

		#endregion Import methods

        #region Functions

        private bool ValidateAllHandsHaveStats()
        {
            // Asks only when hand history is flagged inconsistent and the database has hands. A
            // Yes continues without changing the flag.
            if (DatabaseService.IsHandHistoryConstistent == false && !DatabaseService.IsDatabaseEmpty())
            {
                return Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(MainWindow.LighImportConsistencyWarning, false) == MessageBoxResult.Yes;
            }

            // Reached when there is nothing to warn about, so the flag is set consistent for later
            // checks.
            DatabaseService.IsHandHistoryConstistent = true;

            return true;
        }

        private bool ValidateAllHandsShowdownHaveStats()
        {
            if (!DatabaseService.IsPlayersPdiConsistent)
            {
                // Built hands exist, so the user must either clear all statistics (Yes) or abort
                // (No or Cancel).
                if (new UnbuiltHandsProvider().HasBuiltHands())
                {
                    if (Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(MainWindow.BuildStatsConsistencyError, true) == MessageBoxResult.Yes)
                    {
                        UnbuiltHandsProvider.ClearAllStatistics();
                        return true;
                    }

                    return false;
                }

                // With no built hands there is nothing to rebuild, so the flag is set consistent
                // without asking.
                DatabaseService.IsPlayersPdiConsistent = true;
            }

            return true;
        }

        /// <summary>
        /// Shared by both stages. It resets IsStopped and IsImportCompleted from the previous run.
        /// </summary>
        private void PreparingImport()
        {
            IsImporting = true;
            IsStopped = false;
            IsImportCompleted = false;
        }

        private void UpdateStatuses()
        {
            var unbuiltHandsProvider = Workflow.Get<IUnbuiltHandsProvider>();
            IsDatabaseEmpty = DatabaseService.IsDatabaseEmpty();
            // An empty database never counts as having its stats built.
            IsStatsBuilt = !IsDatabaseEmpty && !unbuiltHandsProvider.HasUnbuiltHands();
            HasBuiltStatistics = unbuiltHandsProvider.HasBuiltHands();

            // This method never sets IsImportCompleted to true; it only keeps it true while every
            // hand still has its stats built.
            if (IsImportCompleted)
            {
                IsImportCompleted = IsStatsBuilt;
            }
        }

        public async Task BuildStatsAsync(CancellationToken cancellationToken, DateTime minDatePlayed)
        {
            // After a light import, this publishes ManualImportStarted a second time for the same
            // run.
            Workflow.EventAggregator.GetEvent<ManualImportStarted>().Publish(null);

            PreparingImport();

            IsBuildingStatistics = true;
            var unbuiltHandsProvider = Workflow.Get<IUnbuiltHandsProvider>();

            using (var observer = new BuildStatsWorkerObserver())
            {
                BuildStatsProgress = new ProgressViewModel(observer);
                observer.OnPreviewStarted();

                observer.PerformingProgresslessOperation = true;

                // DateTime.MinValue means "All", so every unbuilt hand is counted, with no date
                // filter.
                if (minDatePlayed == DateTime.MinValue)
                {
                    observer.HandsCountToImport = await Task.Factory.StartNew(() => unbuiltHandsProvider.GetUnbuiltHandsCount());
                }
                else
                {
                    observer.CurrentOperationDescription = MainWindow.CountingHandsUpToDate;
                    // Stop is disabled only while the date-limited count runs, and enabled again
                    // once the count returns.
                    AllowStopCommand = false;

                    observer.HandsCountToImport = await Task.Factory.StartNew(() => unbuiltHandsProvider.GetUnbuiltHandsCount(minDatePlayed));

                    AllowStopCommand = true;
                }

                // Sets the build description, then switches at once to a progressless "preparing
                // database" step. FirstItemHandled restores the determinate build description when
                // the first hand is handled.
                observer.PerformingProgresslessOperation = false;
                observer.CurrentOperationDescription = MainWindow.BuildStatsOperationDescription;
                observer.PerformingProgresslessOperation = true;
                observer.CurrentOperationDescription = MainWindow.PreparingDatabase;
                observer.FirstItemHandled += () =>
                {
                    observer.PerformingProgresslessOperation = false;
                    observer.CurrentOperationDescription = MainWindow.BuildStatsOperationDescription;
                };

                await Task.Factory.StartNew(() =>
                {
                    // Makes the same date choice as the count above, so the hands built match the
                    // hands counted.
                    ImportHelper.BuildStats((minDatePlayed == DateTime.MinValue) ? unbuiltHandsProvider.GetUnbuiltHands() : unbuiltHandsProvider.GetUnbuiltHands(minDatePlayed), cancellationToken, observer);
                });

                // A run that is not cancelled is marked completed; UpdateStatuses below keeps it
                // completed only if no unbuilt hands remain.
                if (!cancellationToken.IsCancellationRequested)
                {
                    IsImportCompleted = true;
                }
                else
                {
                    IsStopped = true;
                }

                // Example summary: "<label>: 1200 <hands>, 85 <per second>, 00:00:14", built from
                // the observer's processed count, rounded speed and elapsed time.
                BuildStatsProgressResult = $"{MainWindow.BuildStats}: {observer.HandsProcessedCount} {MainWindow.Hands}, {observer.Speed.Rounded()} {MainWindow.HandsPerSecond}, {observer.ElapsedTime:hh\\:mm\\:ss}";
                IsBuildingStatistics = false;

                IsImporting = false;
                UpdateStatuses();
                // Asks WPF to requery CanExecute, so the command buttons reflect the new flags.
                CommandManager.InvalidateRequerySuggested();

                // The stopped event is published on a task that is not awaited, and the observer
                // is disposed when the using block ends.
                Task.Factory.StartNew(() => Workflow.EventAggregator.GetEvent<ManualImportStopped>().Publish(null));
            }
        }

        #endregion Functions

        #region CanExecute

        private bool IsClearStatsEnabled()
        {
            // Clearing needs no running import, some built statistics, and a non-empty database.
            return !IsImporting && (HasBuiltStatistics && !IsDatabaseEmpty);
        }
        private bool IsBuildStatsEnabled()
        {
            // Building needs no running import, a non-empty database, and at least one unbuilt
            // hand.
            return !IsImporting && !IsDatabaseEmpty && !IsStatsBuilt;
        }

        private bool IsStopEnabled()
        {
            // Stop needs a source to cancel, a running import, and no date-limited count in
            // progress.
            return _cancellationTokenSource != null && IsImporting && AllowStopCommand;
        }

        #endregion CanExecute

        #endregion Command methods
    }
}
