using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    public interface ISaveHandLightService
    {
        void AddHandToCache(HandLightParseResult hand);
        void FlushCache();
    }

    /// <summary>
    /// Finds the window of the table a hand was played at.
    /// </summary>
    public interface IFindTable
    {
        IntPtr FindTable(Hand hand);
    }

    public interface IHandsOnTableProvider
    {
        List<Hand> GetLastHandsOnTable(IntPtr tableHwnd);
        bool HasHandsOnTable(IntPtr tableHwnd);
    }

    /// <summary>
    /// Follows the parallel build workers: AllFinished is raised once the last started worker has stopped or completed.
    /// </summary>
    public class BuildStatsWorkerObserversController
    {
        private readonly HashSet<BuildStatsWorkerPararrelObserver> working = new HashSet<BuildStatsWorkerPararrelObserver>();

        public event Action AllFinished = () => { };

        public bool IsStopping { get; private set; }

        public int HandsProcessedCount
        {
            get { lock (working) return working.Sum(x => x.HandsProcessedCount); }
        }

        public void OnBswStarted(BuildStatsWorkerPararrelObserver observer)
        {
            lock (working) working.Add(observer);
        }

        public void OnBswPreviewStop(BuildStatsWorkerPararrelObserver observer) => IsStopping = true;

        public void OnBswStopped(BuildStatsWorkerPararrelObserver observer) => OnFinished(observer);

        public void OnBswCompleted(BuildStatsWorkerPararrelObserver observer) => OnFinished(observer);

        private void OnFinished(BuildStatsWorkerPararrelObserver observer)
        {
            bool last;
            lock (working)
            {
                working.Remove(observer);
                last = working.Count == 0;
            }

            if (!last)
                return;
            IsStopping = false;
            AllFinished();
        }
    }
}
