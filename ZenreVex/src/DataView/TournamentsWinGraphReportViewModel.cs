using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common;
using ZenreVex.Common;
using Range = ZenreVex.Common.Range;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Graph of the cumulative net won over tournaments in start order, in the given currency;
    /// tournaments without info or buy-in are skipped.
    /// </summary>
    public class TournamentsWinGraphReportViewModel : ObservableObject, IRequireLoad
    {
        private readonly List<PlayerTournamentSummary> summaries;
        private readonly Currencies currency;
        private WinGraphViewModel graph;
        private TournamentWinGraphSummary summaryDetails;
        private bool isLoading = true;

        public event Action ReloadRequested;

        public TournamentsWinGraphReportViewModel(List<PlayerTournamentSummary> summaries, Currencies currency)
        {
            this.summaries = summaries ?? throw new ArgumentNullException(nameof(summaries));
            this.currency = currency;
        }

        public WinGraphViewModel Graph
        {
            get { return graph; }
            set { graph = value; RaisePropertyChanged("Graph"); }
        }

        public TournamentWinGraphSummary SummaryDetails
        {
            get { return summaryDetails; }
            set { summaryDetails = value; RaisePropertyChanged("SummaryDetails"); }
        }

        public bool IsLoading
        {
            get { return isLoading; }
            set { isLoading = value; RaisePropertyChanged("IsLoading"); }
        }

        public async Task LoadAsync()
        {
            await Task.Factory.StartNew(Load);
        }

        public void Reload()
        {
            Load();
        }

        public void Load()
        {
            IsLoading = true;
            var repository = Workflow.Get<TournamentInfoRepository>();
            var summary = new TournamentWinGraphSummary { WinData = new TournamentsWinData() };
            var nets = new List<double> { 0 };
            foreach (var s in summaries.OrderBy(x => x.DateStart))
            {
                var info = repository.Get(s.TournamentId);
                var net = info == null ? null : s.NetWon(info);
                if (net == null)
                    continue;
                nets.Add(nets[nets.Count - 1] + net.Value.ConvertCurrencies(info.Currency, currency));
                summary.WinData.Add(s, info, currency);
                summary.DateStarts = summary.TournamentsCount == 0 ? s.DateStart : DateTimeHelper.Min(summary.DateStarts, s.DateStart);
                summary.DateEnds = DateTimeHelper.Max(summary.DateEnds, s.DateEnd);
                summary.TournamentsCount++;
            }

            double min = Math.Min(0, nets.Min()), max = Math.Max(0, nets.Max());
            if (max - min < 1e-9)
                max = min + 1;
            int count = Math.Max(1, nets.Count - 1);
            var points = nets.Select((x, i) => new WinGraphPoint { X = (double)i / count, AmountWon = 1 - (x - min) / (max - min) }).ToList();
            var unitsY = currency.ToAmountUnits().ToAbbreviation();
            var horizontal = new[] { min, 0, max }.Distinct().Select(x => new GraphGridLineData
            {
                Offset = 1 - (x - min) / (max - min),
                Title = WinGraphHelper.GetTitle(x, unitsY, 2),
                IsMainAxe = x == 0,
            }).ToList();
            var vertical = new[] { 0, count }.Select(x => new GraphGridLineData { Offset = (double)x / count, Title = x.ToString() }).ToList();
            Graph = new WinGraphViewModel(points, vertical, horizontal, Properties.Poker.Tournaments, unitsY, new Range(0, count), new Range(min, max),
                new WinGraphOptions { IsNetWonShown = true, AmountUnits = currency.ToAmountUnits() });
            SummaryDetails = summary;
            IsLoading = false;
        }
    }

    public class TournamentWinGraphSummary
    {
        public DateTime DateStarts { get; set; }
        public DateTime DateEnds { get; set; }
        public int TournamentsCount { get; set; }
        public TournamentsWinData WinData { get; set; }
    }
}
