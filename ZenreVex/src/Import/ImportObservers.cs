using System;
using System.Diagnostics;
using System.Threading;
using Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    public interface IWorkerObserver
    {
        void OnPreviewStarted();
        void OnStarted();
        void OnPreviewStopped();
        void OnStopped();
        void OnCompleted();
    }

    public interface IEnumerationWorkerObserver<T> : IWorkerObserver
    {
        void OnItemHandled(T item);
    }

    public interface IBuildStatsWorkerObserver
    {
        void OnPreviewSavePlayersCache();
        void OnPlayersCacheSaved();
        void OnErrorInHand(Hand hand);
    }

    /// <summary>
    /// Progress of one import or build job, read by ProgressViewModel on its timer; counters are changed with Interlocked as hands are handled in parallel.
    /// </summary>
    public abstract class ImportProgressObserver : IProgressProvider, IDisposable
    {
        protected readonly Stopwatch Clock = new Stopwatch();

        public string CurrentOperationDescription { get; set; }
        public bool PerformingProgresslessOperation { get; set; }
        public TimeSpan ElapsedTime => Clock.Elapsed;
        public abstract double ProgressPercents { get; }
        public abstract string ProgressDetails { get; }

        public void OnPreviewStarted() => Clock.Restart();
        public void OnStarted() => Clock.Start();
        public void OnOperationChanged() => ZenreVex.Common.LogSessions.Import.LogMessage(CurrentOperationDescription);
        public void OnPreviewStopped() => PerformingProgresslessOperation = true;
        public void OnStopped() => Clock.Stop();
        public void OnCompleted() => Clock.Stop();

        public void Dispose() => Clock.Stop();
    }

    public class LightImportObserver : ImportProgressObserver
    {
        public int FilesToImportCount;
        public int FilesProcessedCount;
        public int ImportedCount;
        public int DuplicatesCount;
        public int OutdatedCount;
        public int ErrorsCount;

        public override double ProgressPercents => FilesToImportCount == 0 ? 0 : FilesProcessedCount * 100.0 / FilesToImportCount;
        public override string ProgressDetails => $"{ImportedCount} imported, {DuplicatesCount} duplicates, {OutdatedCount} outdated, {ErrorsCount} errors";

        public void OnFileProcessed(string file) => Interlocked.Increment(ref FilesProcessedCount);
        public void OnHandImported(HandLightParseResult hand) => Interlocked.Increment(ref ImportedCount);
        public void OnDuplicate(HandLightParseResult hand) => Interlocked.Increment(ref DuplicatesCount);
        public void OnOutdatedHand(HandLightParseResult hand) => Interlocked.Increment(ref OutdatedCount);
        public void OnError(string hh) => Interlocked.Increment(ref ErrorsCount);
    }

    public class BuildStatsWorkerObserver : ImportProgressObserver, IBuildStatsWorkerObserver, IEnumerationWorkerObserver<Hand>
    {
        public int HandsCountToImport;
        public int HandsProcessedCount;
        public int ErrorsCount;

        /// <summary>
        /// Raised once, when the first hand has been handled.
        /// </summary>
        public event Action FirstItemHandled = () => { };

        public double Speed => ElapsedTime.TotalSeconds > 0 ? HandsProcessedCount / ElapsedTime.TotalSeconds : 0;
        public override double ProgressPercents => HandsCountToImport == 0 ? 0 : HandsProcessedCount * 100.0 / HandsCountToImport;
        public override string ProgressDetails => $"{HandsProcessedCount} / {HandsCountToImport}, {ErrorsCount} errors";

        public void OnItemHandled(Hand item)
        {
            if (Interlocked.Increment(ref HandsProcessedCount) == 1)
                FirstItemHandled();
        }

        public void OnErrorInHand(Hand hand) => Interlocked.Increment(ref ErrorsCount);
        public void OnPreviewSavePlayersCache() => PerformingProgresslessOperation = true;
        public void OnPlayersCacheSaved() => PerformingProgresslessOperation = false;
    }
}
