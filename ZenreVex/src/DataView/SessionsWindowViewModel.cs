/*
 * Drives a sessions window that lists cash or tournament sessions for a chosen player or alias
 * over a date range. On construction it restores the last date range, mode and selection from
 * ConfigSessions and starts loading statistics for that selection. A new player, alias, date range
 * or mode is written back to ConfigSessions and saved. Both session lists then share the same
 * statistics data, players and date range, but only the list for the current mode is loaded; the
 * other list loads when the mode switches to it.
 */
using System;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class SessionsWindowViewModel : ObservableObject, IPlayerDialogObserver
    {
        private PlayersRepository repository = new PlayersRepository(ClientHelper.ServerConnection);

        private ReportDateRangeViewModel dateRange;

        public SessionsWindowViewModel()
        {
            // With no saved range, the window falls back to all time, ending at the current
            // moment.
            var range = ConfigSessions.I.DateRange ?? new ReportDateRange { AllTime = true, DateEnds = DateTime.Now };
            DateRange = new ReportDateRangeViewModel();
            DateRange.SetModel(range);
            DateRange.LastAppliedDateRange = DateRange.GetModel();
            // From here on, each date range change is saved and reloads the visible list.
            DateRange.DateRangeChanged += UpdateDateRangeAsync;
            CashSessions = new CashSessionsViewModel { ReportDateRange = range };
            TournamentSessions = new TournamentSessionsViewModel { ReportDateRange = range };
            PlayerDialog = new PlayerDialogViewModel(this);
            NavigationMenu = new NavigationMenuViewModel(Properties.Common.Sessions);
            // Writing the backing field rather than IsTourneysMode keeps the setter from starting
            // a load during construction.
            isTourneysMode = ConfigSessions.I.IsTourniesSessionsSelected;
            // A saved player wins over a saved alias id, since choosing a player resets the alias
            // id to 0. If neither matches, nothing is loaded and the lists stay empty.
            if (ConfigSessions.I.LastSelectedPlayer is NicknameRoom player)
            {
                PlayerDialog.SelectedObject = player;
                LoadPlayersData(player);
            }
            else if (PlayerDialog.Aliases.FirstOrDefault(x => x.Model.Id == ConfigSessions.I.LastSelectedAliasId) is PlayerAliasViewModel alias)
            {
                PlayerDialog.SelectedObject = alias;
                LoadPlayersData(alias.Model);
            }
        }
        public ReportDateRangeViewModel DateRange
        {
            get { return dateRange; }
            set
            {
                dateRange = value;
                RaisePropertyChanged("DateRange");
            }
        }

        private CashSessionsViewModel cashSessions;
        public CashSessionsViewModel CashSessions
        {
            get { return cashSessions; }
            set
            {
                cashSessions = value;
                RaisePropertyChanged("CashSessions");
            }
        }

        private TournamentSessionsViewModel tournamentSessions;
        public TournamentSessionsViewModel TournamentSessions
        {
            get { return tournamentSessions; }
            set
            {
                tournamentSessions = value;
                RaisePropertyChanged("TournamentSessions");
            }
        }

        private PlayerDialogViewModel playerDialog;
        public PlayerDialogViewModel PlayerDialog
        {
            get { return playerDialog; }
            set
            {
                playerDialog = value;
                RaisePropertyChanged("PlayerDialog");
            }
        }

        private NavigationMenuViewModel navigationMenu;
        public NavigationMenuViewModel NavigationMenu
        {
            get { return navigationMenu; }
            set
            {
                navigationMenu = value;
                RaisePropertyChanged("NavigationMenu");
            }
        }

        private bool isLoading = false;
        public bool IsLoading
        {
            get { return isLoading; }
            set
            {
                isLoading = value;
                RaisePropertyChanged("IsLoading");
            }
        }

        private bool isTourneysMode = false;
        public bool IsTourneysMode
        {
            get { return isTourneysMode; }
            set
            {
                // Assigning the current value does nothing, so only a real switch raises the
                // change and starts a load.
                if (isTourneysMode != value)
                {
                    isTourneysMode = value;
                    RaisePropertyChanged("IsTourneysMode");
                    OnModeChangedAsync();
                }
            }
        }

        public ISessionsViewModel SelectedSessions
        {
            get
            {
                ISessionsViewModel result = null;

                if (IsTourneysMode)
                {
                    result = TournamentSessions;
                }
                else
                {
                    result = CashSessions;
                }

                return result;
            }
        }

        /// <summary>
        /// IsLoading only spans the statistics fetch, not the list load that follows. If the fetch
        /// returns null, both lists keep their previous data and nothing reloads.
        /// </summary>
        private async void LoadPlayersData(IPlayersProvider playersProvider)
        {
            IsLoading = true;

            PlayersStatisticsData psd = await AliasHelper.GetPlayersPsdAsync(playersProvider.GetPlayers().ToList());

            IsLoading = false;

            if (psd != null)
            {
                CashSessions.Psd = psd;
                // Both lists are marked stale so the hidden one reloads with the new data when the
                // mode switches to it.
                CashSessions.IsLoaded = false;

                TournamentSessions.IsLoaded = false;
                TournamentSessions.Psd = psd;

                CashSessions.Players = playersProvider;
                TournamentSessions.Players = playersProvider;

                // Only the list for the current mode is loaded now.
                await SelectedSessions.Load();
            }
        }

        /// <summary>
        /// Clears the saved player so that the constructor restores this alias next time.
        /// </summary>
        public void OnPlayerAliasSelected(PlayerAlias alias)
        {
            ConfigSessions.I.LastSelectedPlayer = null;
            ConfigSessions.I.LastSelectedAliasId = alias.Id;
            ConfigSessions.I.Save();
            LoadPlayersData(alias);
        }

        /// <summary>
        /// Resets the saved alias id to 0 so the saved player is the only remembered selection.
        /// </summary>
        public void OnPlayerSelected(NicknameRoom player)
        {
            ConfigSessions.I.LastSelectedPlayer = player;
            ConfigSessions.I.LastSelectedAliasId = 0;
            ConfigSessions.I.Save();
            LoadPlayersData(player);
        }

        private async void UpdateDateRangeAsync(ReportDateRange dateRange)
        {
            ConfigSessions.I.DateRange = dateRange;
            ConfigSessions.I.Save();

            // Both lists are marked stale, but only the visible one reloads at once.
            CashSessions.IsLoaded = false;
            TournamentSessions.IsLoaded = false;

            CashSessions.ReportDateRange = dateRange;
            TournamentSessions.ReportDateRange = dateRange;

            await SelectedSessions.Load();
        }

        private async void OnModeChangedAsync()
        {
            // A list already loaded for the current player and range is shown as it is, without
            // another query.
            if (!SelectedSessions.IsLoaded)
            {
                await SelectedSessions.Load();
            }

            // The mode is saved only after any needed load has finished.
            ConfigSessions.I.IsTourniesSessionsSelected = IsTourneysMode;
            ConfigSessions.I.Save();
        }
    }
}
