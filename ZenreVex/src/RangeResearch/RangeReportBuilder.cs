using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.RangeResearch
{
    public interface IRangeResearchDbService
    {
        void SaveReport(RangeReportResult result);
        RangeReportResultData GetReportData(int reportId, int gameTypeOptionId, IReportLoadingObserver observer);
        GameTypeStatData GetReportData(IEnumerable<NicknameRoom> players, IRangeReportBuildObserver observer, int gameTypeOptionId, CancellationToken cancellationToken);
        bool HasData(int reportId);
        void DeleteReport(int reportId);
        RangeReportResultHeader GetReportHeader(int reportId);
    }

    public interface IReportLoadingObserver
    {
        void OnPlayerDataLoaded();
    }

    public interface IRangeReportBuildObserver
    {
        void OnFindingPlayerProcessed();
        void OnPlayerFound();
        void OnPlayersDataLoaded();
    }

    /// <summary>Counts the build's progress (players checked of all, found, loaded) for the progress view.</summary>
    public class RangeReportBuildObserver : IRangeReportBuildObserver, IProgressProvider
    {
        private readonly int _totalPlayers;
        private readonly Stopwatch _clock = new Stopwatch();
        public int PlayersProcessedWhileFinding;
        public int PlayersFound;
        public int LoadedPlayers;

        public RangeReportBuildObserver(int totalPlayers)
        {
            _totalPlayers = totalPlayers;
            _clock.Start();
        }

        public double ProgressPercents => _totalPlayers == 0 ? 100 : Math.Min(100, PlayersProcessedWhileFinding * 100.0 / _totalPlayers);
        public string ProgressDetails => $"{PlayersFound} / {PlayersProcessedWhileFinding} ({_totalPlayers}), {LoadedPlayers} loaded";
        public string CurrentOperationDescription { get; private set; }
        public bool PerformingProgresslessOperation { get; private set; }
        public TimeSpan ElapsedTime => _clock.Elapsed;

        public void OnFindingPlayerProcessed() => Interlocked.Increment(ref PlayersProcessedWhileFinding);
        public void OnPlayerFound() => Interlocked.Increment(ref PlayersFound);
        public void OnPlayersDataLoaded() => Interlocked.Increment(ref LoadedPlayers);

        public void OnSavingStarted()
        {
            CurrentOperationDescription = "Saving";
            PerformingProgresslessOperation = true;
        }

        public void OnSavingCompleted()
        {
            PerformingProgresslessOperation = false;
            CurrentOperationDescription = null;
            _clock.Stop();
        }
    }

    /// <summary>Finds the report's players and merges their stats off the UI thread; a cancel keeps what was found so far.</summary>
    public class RangeReportBuilder
    {
        private readonly RangeReportBuildObserver _observer;

        public RangeReportBuilder(RangeReportBuildObserver observer)
        {
            _observer = observer;
        }

        public Task<RangeReportResultData> BuildReportAsync(RangeReport report, CancellationToken cancellationToken)
        {
            return Task.Factory.StartNew(() =>
            {
                List<NicknameRoom> found = new List<NicknameRoom>();
                IEnumerable<NicknameRoom> players = RangeReportBuildHelper.GetDatas(report, cancellationToken, _observer).Select(x => { found.Add(x); return x; });
                GameTypeStatData data = Workflow.Get<IRangeResearchDbService>().GetReportData(players, _observer, report.GameTypeOptionId, cancellationToken);
                return new RangeReportResultData { FoundPlayers = found, PlayersProcessed = _observer.PlayersProcessedWhileFinding, Data = data };
            });
        }
    }

    public class RangeResearchModule
    {
        public void Init()
        {
            Workflow.RegisterInstance<IRangeResearchDbService>(new RangeResearchDbServiceOnlyPlayers());
            Workflow.EventAggregator.GetEvent<ZenreVex.Common.MultiEntityDeleted<RangeReport>>().Subscribe(x => Workflow.Get<IRangeResearchDbService>().DeleteReport(x.Id));
        }
    }
}
