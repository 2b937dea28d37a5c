/*
 * Builds the tournament winnings graph for the report view. Update reads the current filter and
 * date range on the calling thread, then picks the matching tournament summaries from Psd in a
 * background task. It loads a TournamentsWinGraphReportViewModel from them and publishes it
 * through Graph. IsUpdating and IsUpdated report progress, and a per-update cancellation token
 * drops the results of runs that a later run has replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class TournamentsGraphReportViewModel : ReportViewModel
    {
        private readonly Currencies currency;
        private TournamentInfoRepository tir;
        private TournamentsWinGraphReportViewModel graph;

        public TournamentsGraphReportViewModel(PlayersStatisticsData psd = null)
            : base(ReportTypes.Graphs, true, psd)
        {
            // The main currency is read once here, so this instance keeps converting to the same
            // currency for its whole life.
            currency = ConfigCurrencies.I.MainCurrency;
            tir = global::Common.Workflow.Get<TournamentInfoRepository>();
        }

        public TournamentsWinGraphReportViewModel Graph
        {
            get { return graph; }
            set
            {
                graph = value;
                // The notification lets bound views show the newly built graph.
                RaisePropertyChanged("Graph");
            }
        }

        public override async void Update()
        {
            // When no summaries are loaded, the update does nothing and the flags stay as they
            // were.
            if (Psd?.TournamentSummaries == null) return;

            IsUpdated = false;
            IsUpdating = true;
            // A new token source is created on every update; the previous one is cancelled so an
            // earlier rebuild does not overwrite the result of this one.
            CancellationTokenSource?.Cancel();
            CancellationTokenSource = new CancellationTokenSource();
            CancellationToken token = CancellationTokenSource.Token;

            // The filter and date range are fetched before the task starts, so the background work
            // does not call the config or dialog.
            ReportFilter reportFilter = ConfigReports.I.GetReportFilter(Type, IsTourney);
            bool isFilterHitsAllHands = reportFilter.HitsAllTournaments();
            ReportDateRange dateRange = DateRangeDialog.GetModel();
            bool isAllTime = dateRange.AllTime;

            TournamentsWinGraphReportViewModel results = await Task.Factory.StartNew(() =>
            {
                List<PlayerTournamentSummary> sessionData;
                // Psd is locked while its summaries are read. When the filter matches every
                // tournament, the per-summary filter and repository lookups are skipped, and for
                // all time the full list is used unchanged.
                lock (Psd)
                    if (!isFilterHitsAllHands)
                        sessionData = 
                            Psd.TournamentSummaries.GetAllSummaries().Where(x => (isAllTime || dateRange.Intersects(x.DateStart, x.DateEnd)) 
                            && reportFilter.HitsTournament(x, tir.Get(x.TournamentId))).ToList();
                    else if (!isAllTime)
                        sessionData = 
                            Psd.TournamentSummaries.GetAllSummaries().Where(x => dateRange.Intersects(x.DateStart, x.DateEnd)).ToList();
                    else
                        sessionData = Psd.TournamentSummaries.GetAllSummaries();

                var winGraph = new TournamentsWinGraphReportViewModel(sessionData, currency);
                winGraph.Load();

                return winGraph;
            });

            // A later Update cancels this token, so this result is discarded and the flags are
            // left for the newer run to set.
            if (token.IsCancellationRequested) return;
            Graph = results;
            IsUpdating = false;
            IsUpdated = true;
        }
    }
}
