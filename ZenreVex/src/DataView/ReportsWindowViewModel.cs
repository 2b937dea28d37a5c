/*
 * Builds the cash and tournament report lists for a reports window, tracks which list and which
 * report is shown, and feeds every report the statistics for the chosen player or alias. A player
 * or alias choice is saved to config and then loaded: statistics are fetched once, given to all
 * reports, each report is marked stale, and only the visible one updates. Other reports load
 * lazily when the SelectedReport setter switches to them. Auto-imported hands for a selected
 * player only set IsRefreshRequired, which enables the refresh command to rerun the same load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Properties;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Passed to its own PlayerDialogViewModel as the observer, so player and alias choices made
	/// there arrive at OnPlayerSelected and OnPlayerAliasSelected.
	/// </summary>
	public class ReportsWindowViewModel : ObservableObject, IPlayerDialogObserver
	{
		private TournamentInfoRepository _tournamentInfoRepository;
		private PlayersRepository _playersRepository;
		private PlayerDialogViewModel _playerDialog;
		/// <summary>
		/// Set when an imported hand involves a selected player, and cleared when a refresh starts.
		/// </summary>
		private bool _isRefreshRequired;
		private ObservableCollection<ReportViewModel> _cashReports;
		private ReportViewModel _selectedCashReport;
		private ReportViewModel _selectedTournamentReport;
		private ObservableCollection<ReportViewModel> _tournamentReports;
		/// <summary>
		/// Chooses whether SelectedReport follows the cash list or the tournament list; it is kept
		/// in config between sessions.
		/// </summary>
		private bool _isCashReportsSelected;
		private ReportViewModel _selectedReport;
		private bool _isLoading;
		private PlayerReportData _playerReportData;
		private ICommand _refreshCommand;

		public ReportsWindowViewModel()
		{
			_tournamentInfoRepository = Workflow.Get<TournamentInfoRepository>();
			_playersRepository = Workflow.Get<PlayersRepository>();
			_playerDialog = new PlayerDialogViewModel(this);
			// The command is enabled only while IsRefreshRequired is true.
			_refreshCommand = new RelayCommand(() => OnRefreshCommand(null), IsRefreshCommand);
			Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(ZenreVex_OnHandInserted);
			// Cash and tournament stack-size reports use different range tables, so each list gets
			// its own policy.
			var cashStacksizes = new DataView.Reports.Policies.StackSizesReportPolicy(DataView.Reports.Policies.StackSizesReportPolicy.CashReportStacksizes);
			var tourneyStacksizes = new DataView.Reports.Policies.StackSizesReportPolicy(DataView.Reports.Policies.StackSizesReportPolicy.TourneysReportStacksizes);
			// Index 0 of each list becomes the initial selection below, so list order decides the
			// default report.
			CashReports = new ObservableCollection<ReportViewModel>
			{
				new WinningsReportViewModel(ReportTypes.Positions, new PositionsReportPolicy(), new PositionsReportSorter(), false, null, null, null),
				new WinningsReportViewModel(ReportTypes.PositionsFullRing, new PositionsFullRingReportPolicy(), new PositionsReportSorter(), false, null, null, null),
				new MultiTableReportViewModel(false, null),
				new WinningsReportViewModel(ReportTypes.Rooms, new RoomsReportPolicy(), null, false, null, null, null),
				new WinningsReportViewModel(ReportTypes.Results, new ResultsReportPolicy(), new ResultsReportSorter(), false, null, null, null),
				new WinningsReportViewModel(ReportTypes.FishCount, new FishCountReportPolicy(), new FishCountReportSorter(), false, null, null, null),
				new WinningsReportViewModel(ReportTypes.StackSizes, cashStacksizes, new StacksizeReportSorter(), false, null, new StacksizeReportRowTitleConverter(), null),
				new WinningsReportViewModel(ReportTypes.BbAmount, new BbAmountReportPolicy(), null, false, null, null, null),
				new GraphReportViewModel(false),
			};
			TournamentReports = new ObservableCollection<ReportViewModel>
			{
				new TournamentWinningsReportViewModel(ReportTypes.TournamentsResults, new TournamentTypeReportGroupPolicy(), new TournamentTypeSorter(), null),
				new TournamentWinningsReportViewModel(ReportTypes.BuyIns, new BuyInGroupPolicy(), new BuyinReportSorter(), new BuyinsReportRowTitleConverter()),
				new TournamentWinningsReportViewModel(ReportTypes.Rooms, new RoomsTournamentsReportGroupPolicy(), null, null),
				new WinningsReportViewModel(ReportTypes.Positions, new PositionsReportPolicy(), new PositionsReportSorter(), true, null, null, null),
				new WinningsReportViewModel(ReportTypes.StackSizes, tourneyStacksizes, new StacksizeReportSorter(), true, null, new StacksizeReportRowTitleConverter(), null),
				new MultiTableReportViewModel(true, null),
				new TournamentsGraphReportViewModel(),
			};
			// Backing fields are set directly because the setters would start a report update
			// before any player data exists, and the IsCashReportsSelected setter would save
			// config.
			_selectedCashReport = CashReports[0];
			_selectedTournamentReport = TournamentReports[0];
			_isCashReportsSelected = ConfigReports.I.IsCashReportsSelected;
			_selectedReport = _isCashReportsSelected ? _selectedCashReport : _selectedTournamentReport;
			// A saved player takes priority over a saved alias id. If neither matches, no load
			// runs and the reports stay empty until the user chooses a player.
			if (ConfigReports.I.LastSelectedPlayer is NicknameRoom player)
			{
				_playerDialog.SelectedObject = player;
				OnSelectedPlayersChanged(player.GetPlayers());
			}
			else if (_playerDialog.Aliases.FirstOrDefault(x => x.Model.Id == ConfigReports.I.LastSelectedAliasId) is PlayerAliasViewModel alias)
			{
				_playerDialog.SelectedObject = alias;
				OnSelectedPlayersChanged(alias.Model.GetPlayers());
			}
		}

		public PlayerDialogViewModel PlayerDialog
		{
			get { return _playerDialog; }
			set { _playerDialog = value; }
		}

		/// <summary>
		/// Both lists together, so shared data can be pushed to every report at once.
		/// </summary>
		private IEnumerable<ReportViewModel> Reports => CashReports.Union(TournamentReports);

		public bool IsRefreshRequired
		{
			get => _isRefreshRequired;
			set
			{
				_isRefreshRequired = value;
				RaisePropertyChanged(nameof(IsRefreshRequired));
			}
		}

		public ObservableCollection<ReportViewModel> CashReports
		{
			get => _cashReports;
			set
			{
				_cashReports = value;
				RaisePropertyChanged(nameof(CashReports));
			}
		}

		public ReportViewModel SelectedCashReport
		{
			get { return _selectedCashReport; }
			set
			{
				_selectedCashReport = value;
				// The cash choice is always stored, but it only changes the visible report while
				// the cash list is active; otherwise it waits until the list is switched back.
				if (SelectedReport != value && IsCashReportsSelected)
				{
					SelectedReport = value;
				}

				RaisePropertyChanged(nameof(SelectedCashReport));
			}
		}

		public ReportViewModel SelectedTournamentReport
		{
			get { return _selectedTournamentReport; }
			set
			{
				_selectedTournamentReport = value;
				if (SelectedReport != value && !IsCashReportsSelected)
				{
					SelectedReport = value;
				}

				RaisePropertyChanged(nameof(SelectedTournamentReport));
			}
		}

		public ObservableCollection<ReportViewModel> TournamentReports
		{
			get { return _tournamentReports; }
			set
			{
				_tournamentReports = value;
				RaisePropertyChanged(nameof(TournamentReports));
			}
		}

		public bool IsCashReportsSelected
		{
			get { return _isCashReportsSelected; }
			set
			{
				// Returning early on an unchanged value skips the report switch and a needless
				// config save.
				if (_isCashReportsSelected == value)
				{
					return;
				}

				_isCashReportsSelected = value;
				RaisePropertyChanged(nameof(IsCashReportsSelected));
				// Switching lists shows that list's remembered report, which runs UpdateReports
				// for it through the SelectedReport setter.
				SelectedReport = value ? SelectedCashReport : SelectedTournamentReport;
				if (ConfigReports.I.IsCashReportsSelected != value)
				{
					ConfigReports.I.IsCashReportsSelected = value;
					ConfigReports.I.Save();
				}
			}
		}

		public ReportViewModel SelectedReport
		{
			get { return _selectedReport; }
			set
			{
				// The update runs before the field changes so the outgoing report is still known.
				if (SelectedReport != value)
				{
					UpdateReports(_selectedReport, value);
				}

				_selectedReport = value;
				RaisePropertyChanged(nameof(SelectedReport));
			}
		}

		/// <summary>
		/// A new menu view model is built on every read.
		/// </summary>
		public NavigationMenuViewModel NavigationMenu => new NavigationMenuViewModel(Properties.Common.Reports);

		public bool IsLoading
		{
			get { return _isLoading; }
			set
			{
				_isLoading = value;
				RaisePropertyChanged(nameof(IsLoading));
			}
		}

		public PlayerReportData PlayerReportData
		{
			get { return _playerReportData; }
			set { _playerReportData = value; }
		}

		public ICommand RefreshCommand
		{
			get { return _refreshCommand; }
			set { _refreshCommand = value; }
		}

		/// <summary>
		/// Refresh path: the flag is cleared first so the command disables, then the current
		/// provider's players are reloaded; with no provider nothing reloads.
		/// </summary>
		private void UpdateReports()
		{
			IsRefreshRequired = false;

			if (PlayerDialog.SelectedPlayersProvider != null)
			{
				OnSelectedPlayersChanged(PlayerDialog.SelectedPlayersProvider.GetPlayers());
			}
		}

		/// <summary>
		/// An unfinished outgoing report is cancelled, and the incoming one updates only if stale,
		/// so switching back to an already loaded report costs nothing.
		/// </summary>
		private void UpdateReports(ReportViewModel oldReport, ReportViewModel newReport)
		{
			if (oldReport != null)
			{
				if (!oldReport.IsUpdated)
				{
					oldReport.CancelUpdating();
				}
			}

			// No report is shown when the list's row is deselected, so there is none to load.
			if (newReport != null && !newReport.IsUpdated)
			{
				newReport.Update();
			}
		}

		/// <summary>
		/// Because this is async void, callers such as the constructor and the selection handlers
		/// do not wait; control returns to them at the first await.
		/// </summary>
		public async void OnSelectedPlayersChanged(IEnumerable<NicknameRoom> players)
		{
			IsLoading = true;
			// Waits for tournament info to finish loading before the statistics are built.
			if (_tournamentInfoRepository.IsLoading)
			{
				await _tournamentInfoRepository.WaitUntilLoadedAsync();
			}

			PlayersStatisticsData psd = await AliasHelper.GetPlayersPsdAsync(players.ToList());
			foreach (ReportViewModel reportViewModel in Reports)
			{
				// Marking every report stale makes each hidden report reload the new data when it
				// is next selected.
				reportViewModel.IsUpdated = false;
				reportViewModel.Psd = psd;
				if (reportViewModel is WinningsReportViewModel winningsReport)
					winningsReport.Players = PlayerDialog.SelectedPlayersProvider;
				if (reportViewModel is TournamentWinningsReportViewModel tournamentReport)
					tournamentReport.Players = PlayerDialog.SelectedPlayersProvider;
			}

			IsLoading = false;
			// Only the visible report updates now; the rest stay stale until selected.
			SelectedReport?.Update();
		}

		public void OnPlayerAliasSelected(PlayerAlias alias)
		{
			// Clearing the saved player makes the constructor's alias branch restore this alias
			// next time.
			ConfigReports.I.LastSelectedPlayer = null;
			ConfigReports.I.LastSelectedAliasId = alias.Id;
			ConfigReports.I.Save();
			OnSelectedPlayersChanged(alias.GetPlayers());
		}

		public void OnPlayerSelected(NicknameRoom player)
		{
			ConfigReports.I.LastSelectedPlayer = player;
			// Alias id 0 goes with a saved player; the constructor checks the player first, so
			// that branch wins.
			ConfigReports.I.LastSelectedAliasId = 0;
			ConfigReports.I.Save();
			OnSelectedPlayersChanged(player.GetPlayers());
		}

		private void ZenreVex_OnHandInserted(Hand hand)
		{
			// Matches when a selected nickname is in the hand's room and is a player in the hand.
			// `== true` turns a null provider into false. The report is only marked stale and is
			// not reloaded here.
			if (PlayerDialog.SelectedPlayersProvider?.GetPlayers().Any(x => x.Room == hand.Room && hand.GetPlayer(x.Nickname) != null) == true)
			{
				IsRefreshRequired = true;
			}
		}

		private void OnRefreshCommand(object obj)
		{
			// UpdateReports is sent through DispatcherHelper at Normal priority rather than called
			// directly.
			DispatcherHelper.InvokeIfNotSTA(new Action(UpdateReports), DispatcherPriority.Normal);
		}

		private bool IsRefreshCommand()
		{
			return IsRefreshRequired;
		}
	}
}
