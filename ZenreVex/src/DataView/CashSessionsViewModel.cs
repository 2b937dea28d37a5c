using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public interface ISessionsViewModel
    {
        bool IsLoaded { get; set; }
        PlayersStatisticsData Psd { get; set; }
        IPlayersProvider Players { get; set; }
        ReportDateRange ReportDateRange { get; set; }
        Task Load();
    }

    /// <summary>
    /// Sessions newest first with their summary; selecting a session loads its graph.
    /// </summary>
    public abstract class SessionsViewModel<TSession, TSummary> : ObservableObject, ISessionsViewModel where TSession : class
    {
        private ObservableCollection<TSession> sessions;
        private TSummary summary;
        private TSession selectedSession;

        public bool IsLoaded { get; set; }
        public PlayersStatisticsData Psd { get; set; }
        public IPlayersProvider Players { get; set; }
        public ReportDateRange ReportDateRange { get; set; }

        public ObservableCollection<TSession> Sessions
        {
            get { return sessions; }
            set { sessions = value; RaisePropertyChanged("Sessions"); }
        }

        public TSummary Summary
        {
            get { return summary; }
            set { summary = value; RaisePropertyChanged("Summary"); }
        }

        public TSession SelectedSession
        {
            get { return selectedSession; }
            set
            {
                selectedSession = value;
                RaisePropertyChanged("SelectedSession");
                if (value != null)
                    LoadGraph(value);
            }
        }

        protected abstract Task LoadGraph(TSession session);

        public abstract Task Load();
    }

    /// <summary>
    /// Cash sessions of the selected players within the date range, newest first, with their summary.
    /// </summary>
    public class CashSessionsViewModel : SessionsViewModel<CashSessionViewModel, SessionsSummary>
    {
        protected override Task LoadGraph(CashSessionViewModel session) => session.Graph.LoadAsync();

        public override async Task Load()
        {
            var psd = Psd;
            if (psd?.ReportData == null)
                return;

            var dateRange = ReportDateRange;
            SessionsSummary newSummary = null;
            var newSessions = await Task.Factory.StartNew(() =>
            {
                lock (psd)
                    return SessionsHelper.GetSessions(psd.ReportData.CashDatas.Where(x => dateRange == null || dateRange.Hits(x.Date)).OrderBy(x => x.Date).ToList(), out newSummary);
            });

            Sessions = new ObservableCollection<CashSessionViewModel>(Enumerable.Reverse(newSessions).Select(x => new CashSessionViewModel(x, psd, Players)));
            Summary = newSummary;
            IsLoaded = true;
        }
    }

    public class CashSessionViewModel
    {
        public CashSession Session { get; }
        public DateTime DateStarts => Session.DateStarts;
        public DateTime DateEnds => Session.DateEnds;
        public WinningsData WinningsData => Session.WinningsData;
        public WinGraphReportViewModel Graph { get; }
        public HandsTabsViewModel Hands { get; }

        public CashSessionViewModel(CashSession session, PlayersStatisticsData psd, IPlayersProvider players)
        {
            Session = session;
            Graph = new WinGraphReportViewModel(session.HandDatasCloned());
            Hands = new HandsTabsViewModel(session.HandDatasCloned(), players, psd, new BitPotPolicyByPotSize());
        }
    }

    /// <summary>
    /// Tournament sessions of the selected players: tournaments with known info starting in the date range.
    /// </summary>
    public class TournamentSessionsViewModel : SessionsViewModel<TournamentSessionViewModel, TournamentSessionsSummary>
    {
        protected override Task LoadGraph(TournamentSessionViewModel session) => session.Graph.LoadAsync();

        public override async Task Load()
        {
            var psd = Psd;
            if (psd?.TournamentSummaries == null)
                return;

            var dateRange = ReportDateRange;
            var repository = Workflow.Get<TournamentInfoRepository>();
            TournamentSessionsSummary newSummary = null;
            var newSessions = await Task.Factory.StartNew(() =>
            {
                lock (psd)
                    return SessionsHelper.GetTournamentSessions(psd.TournamentSummaries.GetAllSummaries()
                        .Where(x => dateRange == null || dateRange.Intersects(x.DateStart, x.DateEnd))
                        .Select(x => Tuple.Create(x, repository.Get(x.TournamentId)))
                        .Where(x => x.Item2 != null)
                        .OrderBy(x => x.Item1.DateStart).ToList(), out newSummary);
            });

            Sessions = new ObservableCollection<TournamentSessionViewModel>(Enumerable.Reverse(newSessions).Select(x => new TournamentSessionViewModel(x, psd, Players)));
            Summary = newSummary;
            IsLoaded = true;
        }
    }
}
