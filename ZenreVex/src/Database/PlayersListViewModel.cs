/*
 * Builds and shows a list of players in the panel. Each player's hand data from the players
 * repository is paired with that player's base statistics. The list is then filtered by the cash
 * or tournaments filter of the current mode and published as a new collection view. Filter
 * changes, mode switches and the repositories' loading-completed events can all call
 * UpdatePlayersListPanel, which filters on a worker task and lets only one run proceed at a time.
 * The selected mode and both filters are saved to the ConfigPlayersList singleton as they change.
 * Nickname search is a separate path that fills its own collection and view. RefreshView empties
 * everything and resets both filters, while a flag stops the filter handlers and
 * UpdatePlayersListPanel from rebuilding the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Linq.Expressions;
using Common;
using System.Windows.Controls;
using System.Windows.Input;
using System.Timers;
using System.Threading.Tasks;
using System.Threading;
using Gurock.SmartInspect;
using ZenreVex.Model;
using ZenreVex.Common;
using ZenreVex.Poker;
using System.Windows.Threading;
using ZenreVex.Common.SearchDialog;
using ZenreVex.DataModel;
using ZenreVex.DataView;

namespace ZenreVex.Database
{
    /// <summary>
    /// Model of the Players List panel.
    /// </summary>
    public class PlayersListViewModel : ObservableObject, ISearchBoxObserver
    {
        ///<summary>Max amount of players to show</summary>
        public static int MaxPlayersToShow = 200;

        /// <summary>Token used to stop current filtration.</summary>
        private CancellationTokenSource _cancellationToken;

        /// <summary>Repository fot he PlayersData.</summary>
        private PlayersRepository _playersRepository;

        /// <summary>Repository fot he PlayerStatisticsData.</summary>
        private PlayersBaseStatsRepository _playersBaseStatsRepository;

        /// <summary>Helps to get notes.</summary>
        private PlayerNotesProvider _playerNotesDataProvider;

        /// <summary>
        /// Flag that the view is being reset and filter changes must not update the list.
        /// </summary>
        public bool _isProcessingStatiscsCleared;

        /// <summary>
        /// Used to filtering players
        /// </summary>
        private SemaphoreSlim _filteringSemaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// List of all players fitered by set filters.
        /// </summary>
        public ObservableCollection<PlayerInListViewModel> FilteredPlayers { get; set; }

        /// <summary>
        /// UpdatePlayersListPanel never edits this view in place. Each run wraps a new collection
        /// in a new ListCollectionView and assigns it here, and the setter's notification makes
        /// bindings switch to the new view.
        /// </summary>
        private ListCollectionView _filteredPlayersView;
        /// <summary>
        /// View of the FilteredPlayers collection. Displayed in UI.
        /// </summary>
        public ListCollectionView FilteredPlayersView { get { return _filteredPlayersView; } set { _filteredPlayersView = value; RaisePropertyChanged(nameof(FilteredPlayersView)); } }

        /// <summary>
        /// List of players found by nickname search.
        /// </summary>
        public ObservableCollection<PlayerInListViewModel> FoundPlayers { get; set; }

        /// <summary>
        /// OnSearchedTextChanged also replaces this view as a whole after every search, so a
        /// binding sees each search result as a new view.
        /// </summary>
        private ListCollectionView _foundPlayersView;
        /// <summary>
        /// View of the FoundPlayers collection. Displayed in UI.
        /// </summary>
        public ListCollectionView FoundPlayersView { get { return _foundPlayersView; } set { _foundPlayersView = value; RaisePropertyChanged(nameof(FoundPlayersView)); } }

        /// <summary>
        /// The constructor attaches its three search handlers to the instance it creates here. An
        /// instance assigned through this setter later would have none of those handlers attached.
        /// </summary>
        private SearchBoxViewModel _searchBox;
        public SearchBoxViewModel SearchBox { get { return _searchBox; } set { _searchBox = value; RaisePropertyChanged(nameof(SearchBox)); } }

        private int _playersCount;
        /// <summary>
        /// HasPlayers is recalculated on every set and raised before PlayersCount: a value of 0
        /// makes it false, and any positive value makes it true.
        /// </summary>
        public int PlayersCount { get { return _playersCount; } set { _playersCount = value; HasPlayers = PlayersCount > 0; RaisePropertyChanged(nameof(PlayersCount)); } }

        private bool _hasPlayers;
        public bool HasPlayers { get { return _hasPlayers; } set { _hasPlayers = value; RaisePropertyChanged(nameof(HasPlayers)); } }

        private bool _isSearching;
        /// <summary>
        /// Set true when a search starts, and false when it completes or when the view is reset.
        /// </summary>
        public bool IsSearching { get { return _isSearching; } set { _isSearching = value; RaisePropertyChanged(nameof(IsSearching)); } }

        private bool _isUpdatingPlayers;
        /// <summary>
        /// Both the filtering run and the nickname search set this flag for the duration of their
        /// worker task. OnHandsAdded checks it so it does not start a load while one is already in
        /// progress.
        /// </summary>
        public bool IsUpdatingPlayers { get { return _isUpdatingPlayers; } set { _isUpdatingPlayers = value; RaisePropertyChanged(nameof(IsUpdatingPlayers)); } }

        private bool _isRefreshRequired;
        /// <summary>
        /// OnPlayerUpdated raises this flag only once while it is false. The reload paths clear it
        /// as soon as they have started a rebuild, without waiting for the rebuild to finish.
        /// </summary>
        public bool IsRefreshRequired { get { return _isRefreshRequired; } set { _isRefreshRequired = value; RaisePropertyChanged(nameof(IsRefreshRequired)); } }

        private PlayersCashFilterViewModel _cashFilter;
        public PlayersCashFilterViewModel CashFilter { get { return _cashFilter; } set { _cashFilter = value; RaisePropertyChanged(nameof(CashFilter)); } }

        private PlayersTournamentsFilterViewModel _tournamentsFilter;
        /// <summary>
        /// Its TournamentsFilterChanged event is handled by OnTournamentsFilterChanged, which saves
        /// the filter and may rebuild the list.
        /// </summary>
        public PlayersTournamentsFilterViewModel TournamentsFiter { get { return _tournamentsFilter; } set { _tournamentsFilter = value; RaisePropertyChanged(nameof(TournamentsFiter)); } }

        private bool _isInCashMode;
        /// <summary>
        /// Setting the mode also sets the sort column: true gives "HandsCash" and false gives
        /// "HandsTournaments", so the grid's sort follows the mode. The mode-switch commands enable
        /// themselves from this value.
        /// </summary>
        public bool IsInCashMode { get { return _isInCashMode; } set { _isInCashMode = value; RaisePropertyChanged(nameof(IsInCashMode)); SortingColumnId = value ? "HandsCash" : "HandsTournaments"; } }

        private string _sortingColumnId;
        public string SortingColumnId
        {
            get { return _sortingColumnId; }
            set
            {
                _sortingColumnId = value;

                // The field is updated at once, but the notification goes through
                // DispatcherHelper.InvokeIfNotSTA at Normal priority, so a reader may see the new
                // value before the bound views are told about it.
                DispatcherHelper.InvokeIfNotSTA(() =>
                {
                    RaisePropertyChanged(nameof(SortingColumnId));
                }, DispatcherPriority.Normal);
            }
        }

        private bool _isExpanded;
        public bool IsExpanded
        {
            get
            {
                return _isExpanded;
            }
            set
            {
                // The configuration is saved only when the value actually changes, so setting the
                // same value again does not write the config. The change notification is still
                // raised every time.
                if (_isExpanded != value)
                {
                    ConfigPlayersList.I.IsExpanded = value;
                    ConfigPlayersList.I.Save();
                }
                _isExpanded = value;
                RaisePropertyChanged(nameof(IsExpanded));
            }
        }

        private bool _toSortInUIThread;
        /// <summary>
        /// When publishing a sorted list, UpdatePlayersListPanel sets this to false before
        /// assigning the new view and to true after, so bindings get a false-to-true change on each
        /// sorted refresh.
        /// </summary>
        public bool ToSortInUIThread
        {
            get { return _toSortInUIThread; }
            set { _toSortInUIThread = value; RaisePropertyChanged(nameof(ToSortInUIThread)); }
        }

        public ICommand OpenPlayersPopupCommand { get; set; } = new RelayCommand(() => { });

        public ICommand RefreshCommand { get; set; }

        /// <summary>
        /// Each read of this property creates a new RelayCommand. It can run only while the
        /// tournaments mode is active, and it switches to cash mode and saves that choice. When the
        /// saved cash filter is not the default, the list is rebuilt with that filter and sorted by
        /// cash hands.
        /// </summary>
        public ICommand SwitchToCashModeCommand
        {
            get
            {
                return new RelayCommand
                (
                    () =>
                    {
                        IsInCashMode = true;

                        ConfigPlayersList.I.IsCashSelected = true;
                        ConfigPlayersList.I.Save();

                        if (!ConfigPlayersList.I.PlayersCashFilter.IsDefault())
                        {
                            UpdatePlayersListPanel((!ConfigPlayersList.I.PlayersCashFilter.IsDefault()) ? (Func<PlayerInListViewModel, bool>)(x => x.HitsFilter(ConfigPlayersList.I.PlayersCashFilter)) : null, true);
                        }
                        else if (!ConfigPlayersList.I.PlayersTournamentsFilter.IsDefault())
                        {
                            UpdatePlayersListPanel((!ConfigPlayersList.I.PlayersCashFilter.IsDefault()) ? (Func<PlayerInListViewModel, bool>)(x => x.HitsFilter(ConfigPlayersList.I.PlayersCashFilter)) : null, true);
                        }
                    },
                    () => !IsInCashMode
                );
            }
        }

        /// <summary>
        /// The player's statistics are loaded from the PsdCache on a worker task, keyed by the
        /// nickname combined with the room. The popup then opens on the context that resumes after
        /// the await.
        /// </summary>
        public RelayCommand<PlayerInListViewModel> OpenMainPopupCommand
        {
            get
            {
                return new RelayCommand<PlayerInListViewModel>(async (player) =>
                {
                    LogSessions.UserActions.LogMessage("User opens main popup from players' list \"{0}\", {1}", player.Nickname, player.Room);

                    PlayersStatisticsData data =
                        await Task.Factory.StartNew(
                            () => Workflow.Get<PsdCache>().GetPsd(player.Nickname.ToNicknameRoom(player.Room)));

                    if (data == null)
                    {
                        throw new InvalidOperationException("no data on the player");
                    }

                    // GetMajorGameType is tried first with the negated mode flag. If it returns
                    // null, it is tried again with the mode flag itself, and the result is passed
                    // to the main popup.
                    GameTypeOption gameTypeOption = data.GetMajorGameType(!IsInCashMode);

                    if (gameTypeOption == null)
                    {
                        gameTypeOption = data.GetMajorGameType(IsInCashMode);
                    }

                    StatisticsPopupService.ShowMainPopup(player.Nickname, player.Room, gameTypeOption, new StatisticsViewContext
                    {
                        IsOpenedFromPlayersList = true
                    }, null, data);
                });
            }
        }

        /// <summary>
        /// Each read creates a new command, enabled only while in cash mode. It switches to
        /// tournaments mode and saves the choice. The list is rebuilt and sorted only when at least
        /// one of the two saved filters is not the default, and the rebuild uses the tournaments
        /// filter, or none when that filter is the default.
        /// </summary>
        public ICommand SwitchToTrnyModeCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    IsInCashMode = false;

                    ConfigPlayersList.I.IsCashSelected = false;
                    ConfigPlayersList.I.Save();

                    if (!ConfigPlayersList.I.PlayersCashFilter.IsDefault())
                    {
                        UpdatePlayersListPanel((!ConfigPlayersList.I.PlayersTournamentsFilter.IsDefault()) ? (Func<PlayerInListViewModel, bool>)(x => x.HitsFilter(ConfigPlayersList.I.PlayersTournamentsFilter)) : null, true);
                    }
                    else if (!ConfigPlayersList.I.PlayersTournamentsFilter.IsDefault())
                    {
                        UpdatePlayersListPanel((!ConfigPlayersList.I.PlayersTournamentsFilter.IsDefault()) ? (Func<PlayerInListViewModel, bool>)(x => x.HitsFilter(ConfigPlayersList.I.PlayersTournamentsFilter)) : null, true);
                    }
                },
                () => IsInCashMode);
            }
        }

        public PlayersListViewModel()
        {
            _playersRepository = PlayersRepository.I;
            _playersBaseStatsRepository = PlayersBaseStatsRepository.I;
            _playerNotesDataProvider = PlayerNotesProvider.I;

            // The search handlers are attached before anything else uses the search box, so the
            // IsSearching flag and the found-players collection follow search events from the
            // start.
            SearchBox = new SearchBoxViewModel();
            SearchBox.SearchStarted += OnSearchStarted;
            SearchBox.SearchTextChanged += OnSearchedTextChanged;
            SearchBox.SearchCompleted += OnSearchCompleted;

            LogSessions.Main.EnterMethod("PlayerListViewModel.PlayerListViewModel");

            CashFilter = new PlayersCashFilterViewModel();
            CashFilter.CashFilterChanged += OnCashFilterChanged;

            TournamentsFiter = new PlayersTournamentsFilterViewModel();
            TournamentsFiter.TournamentsFilterChanged += OnTournamentsFilterChanged;

            // RefreshView calls ResetExecute on both filter view models, so it must run after both
            // have been created and subscribed to. Its reset flag keeps the filter events it
            // causes from rebuilding a list that is not loaded yet.
            RefreshView();

            // The list is first built only from these loading-completed events. Until both
            // repositories report IsLoaded, UpdatePlayersListPanel does nothing, so the panel
            // stays empty after construction.
            _playersRepository.AllPlayersLoadingCompleted += OnPlayersRepositoryAllPlayersLoadingCompleted;
            _playersBaseStatsRepository.AllBaseStatsLoadingCompleted += OnPlayersBaseStatsRepositoryAllPlayersLoadingCompleted;

            IsRefreshRequired = false;

            LogSessions.Main.LeaveMethod("PlayerListViewModel.PlayerListViewModel");
        }

        /// <summary>
        /// Gets the filter function of the current mode.
        /// </summary>
        /// <returns>Filter function or null when the filter is default.</returns>
        private Func<PlayerInListViewModel, bool> GetCurrentFilterFunc()
        {
            // These lambdas read the filter from ConfigPlayersList each time they test a player,
            // instead of capturing it. If the saved filter is replaced while a run is in progress,
            // the remaining players are tested against the new filter.
            if (IsInCashMode)
            {
                return (!ConfigPlayersList.I.PlayersCashFilter.IsDefault()) ? (Func<PlayerInListViewModel, bool>)(x => x.HitsFilter(ConfigPlayersList.I.PlayersCashFilter)) : null;
            }

            return (!ConfigPlayersList.I.PlayersTournamentsFilter.IsDefault()) ? (Func<PlayerInListViewModel, bool>)(x => x.HitsFilter(ConfigPlayersList.I.PlayersTournamentsFilter)) : null;
        }

        /// <summary>
        /// Event handler - changed filter for players in cash.
        /// </summary>
        /// <param name="filter">New filter</param>
        private void OnCashFilterChanged(PlayersCashFilter filter)
        {
            LogSessions.Main.EnterMethod("PlayerListViewModel.OnCashFilterChanged");

            // The filter is saved even when the list is not rebuilt. A cash filter changed while
            // in tournaments mode therefore takes effect when the cash-mode command next reads the
            // config.
            ConfigPlayersList.I.PlayersCashFilter = filter;
            ConfigPlayersList.I.Save();

            if (IsInCashMode && !_isProcessingStatiscsCleared)
            {
                // This lambda captures the filter argument itself, so the whole run uses exactly
                // the filter that raised the event.
                UpdatePlayersListPanel((!filter.IsDefault()) ? (Func<PlayerInListViewModel, bool>)(x => x.HitsFilter(filter)) : null);
            }

            LogSessions.Main.LeaveMethod("PlayerListViewModel.OnCashFilterChanged");
        }

        /// <summary>
        /// Event handler - changed filter for players in tournaments.
        /// </summary>
        /// <param name="filter">New filter</param>
        private void OnTournamentsFilterChanged(PlayersTournametnsFilter filter)
        {
            LogSessions.Main.EnterMethod("PlayerListViewModel.OnTournamentsFilterChanged");

            ConfigPlayersList.I.PlayersTournamentsFilter = filter;
            ConfigPlayersList.I.Save();

            if (!IsInCashMode && !_isProcessingStatiscsCleared)
            {
                // Same rule as the cash handler, with the condition inverted: a default filter
                // gives a null filter function, and a null filter function keeps every player.
                UpdatePlayersListPanel((filter.IsDefault()) ? null : (Func<PlayerInListViewModel, bool>)(x => x.HitsFilter(filter)));
            }

            LogSessions.Main.LeaveMethod("PlayerListViewModel.OnTournamentsFilterChanged");
        }

        /// <summary>
        /// Updates players in list asynchroniously and shows them in the list.
        /// </summary>
        private async void UpdatePlayersListPanel(Func<PlayerInListViewModel, bool> filterFunc, bool toSort = false)
        {
            // This is async void, so callers cannot await it. Each call filters the full
            // repository from scratch on a worker task. The result is published as FilteredPlayers
            // and FilteredPlayersView only if the run was not cancelled and no reset is in
            // progress.
            LogSessions.Main.EnterMethod("PlayerListViewModel.UpdateAllPlayers");
            LogSessions.Main.LogStackTrace("StackTrace", new StackTrace());
            // This first check skips waiting on the semaphore during a reset. The check is
            // repeated after the wait, because a reset may begin while this call is queued.
            if (_isProcessingStatiscsCleared)
            {
                LogSessions.Main.LeaveMethod("PlayerListViewModel.UpdateAllPlayers");
                return;
            }
            // The semaphore allows one run at a time, so overlapping calls queue in order, and the
            // last one to publish decides what the list shows. The semaphore is released at the
            // end whether or not the body ran.
            await _filteringSemaphore.WaitAsync();

            // If either repository is not loaded yet, the call does nothing. The loading-completed
            // event that arrives last is the one whose call finds both loaded and builds the list.
            if (_playersRepository.IsLoaded && _playersBaseStatsRepository.IsLoaded && !_isProcessingStatiscsCleared)
            {
                IsUpdatingPlayers = true;
                // Each run creates a new source. RefreshView cancels whichever source is stored
                // here, which is the source of the run in progress.
                _cancellationToken = new CancellationTokenSource();

                ObservableCollection<PlayerInListViewModel> playersToAdd = await Task.Factory.StartNew(() =>
                {
                    List<PlayerInListViewModel> players = new List<PlayerInListViewModel>();

                    // GetAllPlayers maps players lazily, so each player's base statistics are
                    // looked up on the worker thread during this loop. Cancellation is checked for
                    // each player. Stopping early leaves a partial list, which is then discarded
                    // before publishing.
                    foreach (PlayerInListViewModel player in GetAllPlayers())
                    {
                        if (_cancellationToken.IsCancellationRequested) break;
                        if (filterFunc == null || filterFunc(player))
                        {
                            players.Add(player);
                        }
                    }

                    // The sort key is the negated hand count. Players with 50, 300 and 120 hands
                    // get keys -50, -300 and -120, so ordering the keys ascending lists 300, 120
                    // and then 50.
                    if (toSort)
                    {
                        if (IsInCashMode)
                        {
                            players.SortBy(x => -x.HandsData.WinningsSummary.CashWinData.HandsCount);
                        }
                        else
                        {
                            players.SortBy(x => -x.HandsData.WinningsSummary.TournamentsWinData.HandsCount);
                        }
                    }

                    return players.ToObservableCollection();
                });

                // After the await, the run checks again for cancellation and for a reset, so a
                // list filtered before RefreshView does not refill the panel that was just
                // cleared.
                if (!_cancellationToken.IsCancellationRequested && !_isProcessingStatiscsCleared)
                {
                    FilteredPlayers = playersToAdd;

                    if (toSort)
                    {
                        ToSortInUIThread = false;
                    }

                    // The view's contents depend on the repository's player count: when that count
                    // is 0, an empty view is shown even if FilteredPlayers has items.
                    if (_playersRepository.GetPlayersCount() > 0)
                    {
                        LogSessions.Main.LogMessage("Setting FilteredPlayersView. Count = " + FilteredPlayers.Count);
                        FilteredPlayersView = new ListCollectionView(FilteredPlayers);
                    }
                    else
                    {
                        LogSessions.Main.LogMessage("Setting FilteredPlayerView. Count = 0, because _playersRepository.GetPlayersCount() == 0 and FilteredPlayers.Count = " + FilteredPlayers.Count);
                        FilteredPlayersView = new ListCollectionView(new List<PlayerInListViewModel>());
                    }

                    if (toSort)
                    {
                        ToSortInUIThread = true;
                    }

                    // PlayersCount is the repository's total, not the number of players that
                    // passed the filter, so HasPlayers stays true when a filter matches no one.
                    PlayersCount = _playersRepository.PlayersCount;
                }

                // The busy flag is cleared even when the result was discarded.
                IsUpdatingPlayers = false;
            }

            _filteringSemaphore.Release();
            LogSessions.Main.LeaveMethod("PlayerListViewModel.UpdateAllPlayers");
        }

        /// <summary>
        /// Gets all (filtered by cash filter) players.
        /// </summary>
        /// <returns>Players info.</returns>
        private IEnumerable<PlayerInListViewModel> GetAllPlayers()
        {
            // No filter is applied here. Every repository player is mapped lazily to a list item,
            // and the caller applies the mode's filter.
            var data = this._playersRepository.GetAllPlayers();

            return MakePlayers(data);
        }

        /// <summary>
        /// Resets filters and refreshes the view.
        /// </summary>
        private void RefreshView()
        {
            // The flag is set before anything is reset, so filter-changed events caused by the
            // resets below do not rebuild the list. Cancelling the current source makes a run in
            // progress drop its result.
            _isProcessingStatiscsCleared = true;

            if (_cancellationToken != null)
            {
                _cancellationToken.Cancel();
            }

            // After this, the collections and views are null and HasPlayers is false. The list
            // stays empty until some later call to UpdatePlayersListPanel publishes a new one.
            FoundPlayers = null;
            FoundPlayersView = null;
            FilteredPlayers = null;
            FilteredPlayersView = null;
            IsSearching = false;
            PlayersCount = 0;
            CashFilter.ResetExecute();
            TournamentsFiter.ResetExecute();

            _isProcessingStatiscsCleared = false;
        }

        /// <summary>
        /// Called when PlayerRepository refreshed all players.
        /// </summary>
        /// <param name="obj">Event argument.</param>
        private void OnPlayersRepositoryAllPlayersLoadingCompleted(object obj)
        {
            // The mode comes from the saved IsCashSelected choice when there is one. Otherwise the
            // repository's CashHandsMoreThanTournaments decides. The list is then rebuilt and
            // sorted using the filter of that mode, or no filter when that mode's filter is the
            // default.
            DispatcherHelper.Invoke(() =>
            {
                IsInCashMode = ConfigPlayersList.I.IsCashSelected.HasValue ? ConfigPlayersList.I.IsCashSelected.Value : _playersRepository.CashHandsMoreThanTournaments;

                UpdatePlayersListPanel((IsInCashMode && !ConfigPlayersList.I.PlayersCashFilter.IsDefault()) ? (Func<PlayerInListViewModel, bool>)(x => x.HitsFilter(ConfigPlayersList.I.PlayersCashFilter)) :
                    ((!IsInCashMode && !ConfigPlayersList.I.PlayersTournamentsFilter.IsDefault()) ? (Func<PlayerInListViewModel, bool>)(x => x.HitsFilter(ConfigPlayersList.I.PlayersTournamentsFilter)) : null), true);
            }, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Called when PlayerBaseStatsRepository refreshed all players.
        /// </summary>
        /// <param name="count">Event argument.</param>
        private void OnPlayersBaseStatsRepositoryAllPlayersLoadingCompleted(int count)
        {
            // Unlike the players-loaded handler, this keeps the current mode and only rebuilds the
            // list, sorted, using the current mode's filter.
            DispatcherHelper.Invoke(() =>
            {
                UpdatePlayersListPanel((IsInCashMode && !ConfigPlayersList.I.PlayersCashFilter.IsDefault()) ? (Func<PlayerInListViewModel, bool>)(x => x.HitsFilter(ConfigPlayersList.I.PlayersCashFilter)) :
                    ((!IsInCashMode && !ConfigPlayersList.I.PlayersTournamentsFilter.IsDefault()) ? (Func<PlayerInListViewModel, bool>)(x => x.HitsFilter(ConfigPlayersList.I.PlayersTournamentsFilter)) : null)
                , true);
            }, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Called when player info updated.
        /// </summary>
        /// <param name="data">Updated player (hands data).</param>
        private void OnPlayerUpdated(PlayerHandsData data)
        {
            // The flag is read on the calling thread and set on the UI thread, so that a dispatch
            // is only queued while no refresh has been flagged yet.
            if (!this.IsRefreshRequired)
            {
                DispatcherHelper.Invoke(() =>
                {
                    this.IsRefreshRequired = true;
                }, DispatcherPriority.Normal);
            }
        }

        /// <summary>
        /// Applies the changed cash filter in the UI thread.
        /// </summary>
        /// <param name="filter">New filter</param>
        private void InvokeCashFilterChanged(PlayersCashFilter filter)
        {
            // Sends the cash filter change to the UI thread through DispatcherHelper.Invoke at
            // Normal priority, where it is handled like the filter view model's own event.
            DispatcherHelper.Invoke(() =>
            {
                OnCashFilterChanged(filter);
            }, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Applies the changed tournaments filter in the UI thread.
        /// </summary>
        /// <param name="filter">New filter</param>
        private void InvokeTournamentsFilterChanged(PlayersTournametnsFilter filter)
        {
            // Same as the cash variant: OnTournamentsFilterChanged runs on the UI thread.
            DispatcherHelper.Invoke(() =>
            {
                OnTournamentsFilterChanged(filter);
            }, DispatcherPriority.Normal);
        }

        /// <summary>
        /// Clears the search and reloads the players list.
        /// </summary>
        private void ResetSearchAndRefresh()
        {
            // The search state is cleared and the list is rebuilt unsorted with the current mode's
            // filter. IsRefreshRequired is cleared right away, while the rebuild is still running.
            IsSearching = false;
            SearchBox.SearchedText = null;
            UpdatePlayersListPanel(GetCurrentFilterFunc(), false);
            IsRefreshRequired = false;
        }

        /// <summary>
        /// Loads the players list when the first hands appear.
        /// </summary>
        /// <param name="handsCount">Count of the added hands.</param>
        private void OnHandsAdded(int handsCount)
        {
            // This runs only for the first load: the list must be empty, no update can be running
            // and at least one hand must have been added. Cash mode is chosen only when cash hands
            // strictly outnumber tournament hands, so 10 cash and 10 tournament hands select
            // tournaments.
            if (PlayersCount == 0 && !IsUpdatingPlayers && handsCount > 0)
            {
                IsInCashMode = _playersRepository.TourneyHandsCount < _playersRepository.CashHandsCount;
                UpdatePlayersListPanel(GetCurrentFilterFunc(), true);
                IsRefreshRequired = false;
            }
        }

        /// <summary>
        /// Event handler - started search.
        /// </summary>
        public void OnSearchStarted()
        {
            this.IsSearching = true;
        }

        /// <summary>
        /// Event handler - finished search.
        /// </summary>
        public void OnSearchCompleted()
        {
            this.IsSearching = false;
        }

        /// <summary>
        /// Event handler - changed nickname for search.
        /// </summary>
        /// <param name="searchedText">New nickname for search</param>
        public async void OnSearchedTextChanged(string searchedText)
        {
            // Searches every repository player whose nickname contains the text. int.MaxValue is
            // passed as the limit, so this call sets no practical cap on the number of results.
            // ToObservableCollection forces the mapping, including the base-statistics lookups, to
            // run on the worker task.
            IsUpdatingPlayers = true;

            ObservableCollection<PlayerInListViewModel> players = await Task.Factory.StartNew<ObservableCollection<PlayerInListViewModel>>(() =>
            {
                var data = SearchHelper.SearchByContain
                (
                    searchedText,
                    _playersRepository.GetAllPlayers(), y => y.Player.Nickname,
                    int.MaxValue
                );

                return MakePlayers(data).ToObservableCollection();
            });

            FoundPlayers = players;

            FoundPlayersView = new ListCollectionView(FoundPlayers);
            IsUpdatingPlayers = false;
        }

        /// <summary>
        /// Makes the view models out of service info object.
        /// </summary>
        /// <param name="datas">Services data.</param>
        /// <returns>View models.</returns>
        private IEnumerable<PlayerInListViewModel> MakePlayers(IEnumerable<PlayerHandsData> datas)
        {
            // Select is lazy, so each enumeration of the result creates new list items and repeats
            // the base-statistics lookups.
            return datas.Select(x => MakePlayer(x));
        }

        /// <summary>
        /// Called when the Refresh button clicked.
        /// </summary>
        /// <param name="cmd">Command parameter.</param>
        private void OnRefreshRequested(object cmd)
        {
            // RefreshView only clears the list and resets the filters. It does not reload the
            // players.
            RefreshView();
        }

        private void OnSortingColumnIdChanged()
        {
            // Raises the notification directly on the calling thread, unlike the SortingColumnId
            // setter, which goes through the dispatcher helper.
            RaisePropertyChanged(nameof(SortingColumnId));
        }

        private PlayerInListViewModel MakePlayer(PlayerHandsData handsData)
        {
            // Each item combines the player's hand data with the base statistics that the
            // repository returns for the same nickname and room.
            return new PlayerInListViewModel
            (
                handsData,
                _playersBaseStatsRepository.Get(handsData.Player.Nickname, handsData.Player.Room),
                false
            );
        }
    }
}
