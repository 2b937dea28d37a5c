/*
 * Pulls items from a shared enumerator one at a time and hands each to the subclass's Handle on
 * the calling thread, so Start blocks until the sequence ends or a stop is requested. Stop is
 * checked only between items, so an item in progress always finishes.
 */
using System.Collections.Generic;

namespace ZenreVex.Import
{
    public abstract class EnumerationWorker<T> : Worker
    {
        private IEnumerationWorkerObserver<T> _enumerationWorkerObserver;

        public IEnumerationWorkerObserver<T> EnumerationWorkerObserver
        {
            get { return _enumerationWorkerObserver; }
            // Also sets the base observer, so start, stop and completion notices reach the same
            // object.
            set
            {
                _enumerationWorkerObserver = value;
                WorkerObserver = value;
            }
        }

        public IEnumerator<T> Enumerator { get; set; }

        public EnumerationWorker(IEnumerator<T> enumerator)
        {
            Enumerator = enumerator;
        }

        public override void Start()
        {
            lock (LockObject)
            {
                // Returns quietly while a stop is pending, where the base Start would throw.
                if (IsStopping)
                {
                    return;
                }
                EnumerationWorkerObserver?.OnPreviewStarted();

                base.Start();
            }

            while (!StopRequested)
            {
                T item;
                // Locking the enumerator keeps MoveNext and Current paired when other workers
                // share it; Handle runs outside the lock so others can keep taking items
                // meanwhile.
                lock (Enumerator)
                {
                    if (!Enumerator.MoveNext())
                    {
                        break;
                    }
                    item = Enumerator.Current;
                }
                Handle(item);
                OnItemHandled(item);
            }

            if (StopRequested)
            {
                StopRequested = false;
                OnStopped();
                IsStopping = false;
            }
            else
            {
                OnCompleted();
            }
        }

        protected void OnItemHandled(T item)
        {
            EnumerationWorkerObserver?.OnItemHandled(item);
        }

        public abstract void Handle(T item);
    }
}
