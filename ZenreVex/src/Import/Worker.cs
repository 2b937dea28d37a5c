/*
 * Gives workers shared start and stop bookkeeping and notifies event subscribers and a single
 * observer, events first. Stop only raises a flag; subclasses poll StopRequested, and after their
 * work ends they clear it and IsStopping, so IsStopping blocks restarts until then.
 */
using System;

namespace ZenreVex.Import
{
    /// <summary>
    /// Base for start and stop handling; Start and Stop are serialised on LockObject.
    /// </summary>
    public abstract class Worker
    {
        public IWorkerObserver WorkerObserver;

        public event Action<Worker> Started;
        public event Action<Worker> Stopped;
        public event Action<Worker> Completed;
        protected bool StopRequested { get; set; }
        public bool IsStopping;

        protected object LockObject = new object();

        public virtual void Start()
        {
            lock (LockObject)
            {
                WorkerObserver?.OnPreviewStarted();
                // A restart while the previous run is still winding down throws instead of
                // overlapping it.
                if (IsStopping)
                {
                    throw new InvalidOperationException("Tying to start EnumerationWorker while it is stopping");
                }
                // Cleared here so a stop requested before this start does not end the new run at
                // once.
                StopRequested = false;
                OnStarted();
            }
        }

        public virtual void Stop()
        {
            lock (LockObject)
            {
                WorkerObserver?.OnPreviewStopped();
                IsStopping = true;
                StopRequested = true;
            }
        }

        protected virtual void OnStarted()
        {
            Started?.Invoke(this);
            WorkerObserver?.OnStarted();
        }

        protected virtual void OnCompleted()
        {
            Completed?.Invoke(this);
            WorkerObserver?.OnCompleted();
        }

        protected virtual void OnStopped()
        {
            Stopped?.Invoke(this);
            WorkerObserver?.OnStopped();
        }
    }
}
