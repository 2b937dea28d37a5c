/*
 * Tracks one build-stats worker's progress for a shared controller. It counts handled hands and
 * hand errors, keeps working, stopping and saving flags, and times each players-cache save. Start,
 * preview-stop, stop and completion events are forwarded to Controller with this instance, so the
 * controller can tell its workers apart.
 */
using System.Diagnostics;
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Properties;

namespace ZenreVex.Import
{
    public class BuildStatsWorkerPararrelObserver : IBuildStatsWorkerObserver, IEnumerationWorkerObserver<Hand>, IWorkerObserver
    {
        /// <summary>
        /// Must be set before any start, stop or completion callback arrives, since those calls
        /// dereference it without a check.
        /// </summary>
        public BuildStatsWorkerObserversController Controller { get; set; }
        public int HandsProcessedCount;
        public bool IsWorking;
        public bool IsStopping;
        public bool IsSavingPlayers;
        public int ErrorsCount;
        /// <summary>
        /// Must be assigned before the first save starts; Restart at preview zeroes it, so each
        /// logged time covers a single save.
        /// </summary>
        public Stopwatch SavingPlayersClock;

        public void OnItemHandled(Hand item)
        {
            HandsProcessedCount++;
        }

        public void OnPreviewStarted()
        {
            IsWorking = true;
        }

        public void OnStarted()
        {
            Controller.OnBswStarted(this);
        }

        public void OnPreviewStopped()
        {
            IsStopping = true;
            Controller.OnBswPreviewStop(this);
        }

        public void OnStopped()
        {
            IsStopping = false;
            IsWorking = false;
            Controller.OnBswStopped(this);
        }

        public void OnCompleted()
        {
            IsStopping = false;
            IsWorking = false;
            Controller.OnBswCompleted(this);
        }

        public void OnPreviewSavePlayersCache()
        {
            IsSavingPlayers = true;
            SavingPlayersClock.Restart();
        }

        public void OnPlayersCacheSaved()
        {
            IsSavingPlayers = false;
            SavingPlayersClock.Stop();
            Logger.Main.WatchDouble("SavinglayersCacheParallelTime", SavingPlayersClock.Elapsed.TotalSeconds);
        }

        public void OnErrorInHand(Hand hand)
        {
            ErrorsCount++;
        }
    }
}
