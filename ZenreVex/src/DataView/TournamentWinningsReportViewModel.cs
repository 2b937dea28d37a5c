/*
 * Builds a tournament winnings report. Update runs GetRows on a background task while holding a
 * lock on Psd. GetRows groups each player tournament summary under the group that the injected
 * policy returns, and after the await Update replaces Rows, Summary and PlacesSummary. Selecting a
 * row builds a graph view model from that row's tournament ids, and the row commands either open
 * the row's hands in a window or export them through a dialog. Each Update cancels the token of
 * the previous one, so only the latest result is applied.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using Microsoft.Practices.Prism;

namespace ZenreVex.DataView
{
    public class TournamentWinningsReportViewModel : ReportViewModel
    {
        /// <summary>
        /// Decides which row a tournament summary joins; a null group drops that summary from the
        /// report.
        /// </summary>
        private readonly ITournamentSummaryGroupPolicy tournamentSummaryGroupPolicy;


        public TournamentWinningsReportViewModel(ReportTypes type, ITournamentSummaryGroupPolicy tournamentSummaryGroupPolicy, ICustomSorter firstColumnSorter,
            IReportRowTitleConverter reportRowTitleConverter, IPlayersProvider players = null)
            : base(type, true, null)
        {
            this.tournamentSummaryGroupPolicy = tournamentSummaryGroupPolicy;
            FirstColumnSorter = firstColumnSorter;
            IReportRowTitleConverter = reportRowTitleConverter;
            Players = players;
            FirstColumnHeader = type.GetFirstColumnHeader();
            tournamentInfoRepository = Workflow.Get<TournamentInfoRepository>();
            Rows = new ObservableCollection<TournamentWinningsRow>();
            // RowsView wraps the same Rows collection, so the Clear and AddRange calls in Update
            // show through the view; CustomSort is set only when a sorter is supplied.
            RowsView = new ListCollectionView(Rows);
            if (firstColumnSorter != null)
                RowsView.CustomSort = firstColumnSorter;
            // ShowHandsCommand runs openHands, which opens a hands window, while
            // ExportHandsFromRowCommand runs showHands, which exports through the dialog.
            ShowHandsCommand = new RelayCommand<TournamentWinningsRow>(openHands);
            ExportHandsFromRowCommand = new RelayCommand<TournamentWinningsRow>(showHands);
        }

        public IPlayersProvider Players { get; set; }
        public IReportRowTitleConverter IReportRowTitleConverter { get; set; }
        public ICustomSorter FirstColumnSorter { get; set; }
        public string FirstColumnHeader { get; set; }

        private TournamentInfoRepository tournamentInfoRepository;

        private ObservableCollection<TournamentWinningsRow> _rows;
        public ObservableCollection<TournamentWinningsRow> Rows
        {
            get { return _rows; }
            set
            {
                _rows = value;
                RaisePropertyChanged("Rows");
            }
        }

        private ListCollectionView _rowsView;

        public ListCollectionView RowsView
        {
            get
            {
                return _rowsView;
            }

            set
            {
                _rowsView = value;
                RaisePropertyChanged("RowsView");
            }
        }

        private TournamentsWinData _summary;
        public TournamentsWinData Summary
        {
            get { return _summary; }
            set
            {
                _summary = value;
                RaisePropertyChanged("Summary");
            }
        }

        private TournamentsPlacesData _placesSummary;
        public TournamentsPlacesData PlacesSummary
        {
            get { return _placesSummary; }
            set
            {
                _placesSummary = value;
                RaisePropertyChanged("PlacesSummary");
            }
        }

        /// <summary>
        /// Read from config on every access; the overall Summary is totalled in this currency,
        /// while each row uses its own group currency.
        /// </summary>
        public Currencies SummaryCurrency
        {
            get { return ConfigCurrencies.I.MainCurrency; }
        }
        /// <summary>
        /// Expression-bodied, so every read of the property returns a new RelayCommand instance.
        /// </summary>
        public ICommand ExportAllHandsCommand => new RelayCommand(async () => await ExportAllHands());
        public RelayCommand<TournamentWinningsRow> ExportHandsFromRowCommand { get; set; }
        public RelayCommand<TournamentWinningsRow> ShowHandsCommand { get; set; }

        private TournamentWinningsRow _selectedRow;
        public TournamentWinningsRow SelectedRow
        {
            get { return _selectedRow; }
            set
            {
                // The graph is reloaded only when the selection moves to a different non-null row;
                // setting null, as Update does, raises the change but leaves SelectedRowGraph as
                // it was.
                var changed = _selectedRow != value;
                _selectedRow = value;
                RaisePropertyChanged("SelectedRow");

                if (changed && value != null)
                {
                    loadGraphAsync(value);
                }
            }
        }

        private TournamentsWinGraphReportViewModel _selectedRowGraph;

        public TournamentsWinGraphReportViewModel SelectedRowGraph
        {
            get { return _selectedRowGraph; }
            set
            {
                _selectedRowGraph = value;
                RaisePropertyChanged("SelectedRowGraph");
            }
        }

        public override async void Update()
        {
            // Returns before touching IsUpdated or IsUpdating when there are no summaries to
            // report on.
            if (Psd?.TournamentSummaries == null)
            {
                return;
            }

            IsUpdated = false;
            IsUpdating = true;
            SelectedRow = null;

            // The previous rebuild is cancelled so its result does not replace this one's.
            CancellationTokenSource?.Cancel();
            CancellationTokenSource = new CancellationTokenSource();
            var token = CancellationTokenSource.Token;
            // These are assigned through out parameters inside the task and read only after the
            // await has completed.
            TournamentsWinData summary = null;
            TournamentsPlacesData placesData = null;
            var winningsRows = await Task.Factory.StartNew(() =>
            {
                // Holding the lock on Psd serializes the row build with any other code that locks
                // the same object.
                lock (Psd)
                {
                    return GetRows(Psd.TournamentSummaries, token, DateRangeDialog.GetModel(), tournamentSummaryGroupPolicy, out summary, out placesData);
                }
            });

            // A newer Update has cancelled this one and already set the flags, so this run leaves
            // them alone.
            if (token.IsCancellationRequested) return;
            if (winningsRows != null)
            {
                Rows.Clear();
                Rows.AddRange(winningsRows);
                Summary = summary;
                PlacesSummary = placesData;
            }

            IsUpdating = false;
            IsUpdated = true;
        }

        /// <summary>
        /// A summary is skipped when it has no tournament info, fails the report filter, falls
        /// outside the date range, or gets a null group; every remaining summary feeds its group's
        /// row and the totals.
        /// </summary>
        private List<TournamentWinningsRow> GetRows(PlayerTournamentSummaries playerTournamentSummaries, CancellationToken cancellationToken,
            ReportDateRange reportDateRange, ITournamentSummaryGroupPolicy summaryGroupPolicy,
            out TournamentsWinData summary, out TournamentsPlacesData placesData)
        {
            // Keyed by the group object, so groups that compare equal under their Equals share one
            // row.
            var addedRows = new Dictionary<object, TournamentWinningsRow>();
            summary = new TournamentsWinData();
            placesData = new TournamentsPlacesData();

            var reportFilter = ConfigReports.I.GetReportFilter(Type, IsTourney);
            // Evaluated once, so the per-tournament filter check is skipped entirely when the
            // filter matches every tournament.
            var hitsAllTournaments = reportFilter.HitsAllTournaments();
            foreach (var playerTournamentSummary in playerTournamentSummaries.Summaries.Values)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    // A null result tells Update that no rows should be applied.
                    return null;
                }

                var info = tournamentInfoRepository.Get(playerTournamentSummary.TournamentId);
                if (info == null)
                {
                    continue;
                }

                if (!hitsAllTournaments && !reportFilter.HitsTournament(playerTournamentSummary, info))
                {
                    continue;
                }

                if (!reportDateRange.Intersects(playerTournamentSummary.DateStart, playerTournamentSummary.DateEnd))
                {
                    continue;
                }

                var group = summaryGroupPolicy.GetGroup(playerTournamentSummary, info);
                if (group == null)
                {
                    continue;
                }

                // A group implementing IHasCurrency supplies its own currency, otherwise the main
                // currency is used; a row keeps the currency it was created with.
                var currency = group is IHasCurrency
                        ? ((IHasCurrency)group).Cast<IHasCurrency>().Currency
                        : ConfigCurrencies.I.MainCurrency;

                TournamentWinningsRow row = null;
                // Example: summaries whose groups come out A, B, A give two rows, with A holding
                // two tournament ids and two places and B holding one of each.
                if (addedRows.TryGetValue(group, out row))
                {
                    row.TounamentsIds.Add(playerTournamentSummary.TournamentId);
                    row.WinningsData.Add(playerTournamentSummary, info, currency);
                    row.PlacesData.AddPlace(playerTournamentSummary.Place);
                }
                else
                {
                    addedRows.Add(group, new TournamentWinningsRow
                    {
                        Title = group,
                        TounamentsIds = new List<int>
                        {
                            playerTournamentSummary.TournamentId
                        },
                        
                        WinningsData = new TournamentsWinData().Add(playerTournamentSummary, info, currency),
                        Currency = currency,
                        PlacesData = new TournamentsPlacesData().AddPlace(playerTournamentSummary.Place)
                    });
                }

                // The totals include every summary that passed the filters, regardless of group,
                // and are always kept in SummaryCurrency.
                placesData.AddPlace(playerTournamentSummary.Place);
                summary.Add(playerTournamentSummary, info, SummaryCurrency);
            }
            return addedRows.Values.ToList();
        }

        private async Task ExportAllHands()
        {
            // Hand ids from all rows are concatenated in Rows order and exported with a single
            // dialog.
            await new ExportHandsHelper().ExportWithDialog(Rows.SelectMany(getHandIds));
        }

        /// <summary>
        /// Each of the row's tournament ids is resolved to its summary through Psd; a row without
        /// ids clears the graph instead.
        /// </summary>
        private async void loadGraphAsync(TournamentWinningsRow row)
        {
            if (row.TounamentsIds.Count > 0)
            {
                // The graph is assigned before LoadAsync so the view can bind to it while it
                // loads.
                SelectedRowGraph = new TournamentsWinGraphReportViewModel(row.TounamentsIds.Select(GetSummaryById).ToList(), row.Currency);
                await SelectedRowGraph.LoadAsync();
            }
            else
            {
                SelectedRowGraph = null;
            }
        }

        private PlayerTournamentSummary GetSummaryById(int tournamentId)
        {
            // Returns whatever the summaries collection holds for that id.
            return Psd.TournamentSummaries.GetSummary(tournamentId);
        }

        private async void showHands(TournamentWinningsRow row)
        {
            // Command parameters can arrive null, for example when no row is bound.
            if(row == null)
            {
                return;
            }

            await new ExportHandsHelper().ExportWithDialog(row.GetHandsIds(Psd.ReportData));
        }

        private void openHands(TournamentWinningsRow row)
        {
            if (row == null)
            {
                return;
            }

            // The new window receives the row's hand data from Psd.ReportData plus the players
            // provider, and is positioned by WindowPositionHelper before Show.
            WindowPositionHelper.SetOpenInCenterMouse(new HandsTabsWindow {DataContext = new HandsTabsViewModel(row.GetReportHandDatas(Psd.ReportData).ToList(), Players, Psd, null) }).Show();
        }

        /// <summary>
        /// Method-group helper used by ExportAllHands to flatten the hand ids of all rows.
        /// </summary>
        private IEnumerable<int> getHandIds(TournamentWinningsRow row)
        {
            return row.GetHandsIds(Psd.ReportData);
        }
    }
}
