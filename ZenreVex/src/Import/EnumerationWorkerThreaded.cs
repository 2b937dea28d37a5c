/*
 * Runs the enumeration on several thread-pool tasks instead of the calling thread, so Start
 * returns once the tasks are launched. Each task repeatedly takes an item under the enumerator
 * lock and then handles it. The last task to end reports a stop or a completion through the base
 * notifications.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ZenreVex.Import
{
    public abstract class EnumerationWorkerThreaded<T> : EnumerationWorker<T>
    {
        private readonly int _threadsCount;
        private List<Task> _tasks;

        protected EnumerationWorkerThreaded(IEnumerator<T> enumerator, int threadsCount) : base(enumerator)
        {
            _tasks = new List<Task>();
            _threadsCount = threadsCount;
        }

        public override void Start()
        {
            if (WorkerObserver != null)
            {
                WorkerObserver.OnPreviewStarted();
            }
            if (IsStopping)
            {
                throw new System.InvalidOperationException("Tying to start EnumerationWorker while it is stopping");
            }

            // Tasks start 100 ms apart, so with four threads Start spends about 400 ms before
            // raising OnStarted.
            for (int i = 0; i < _threadsCount; i++)
            {
                Thread.Sleep(100);
                Task task = Task.Factory.StartNew(WorkerThread);
                // Removal in OnTaskCompleted, which runs as each task ends, also takes this lock.
                lock (_tasks)
                {
                    _tasks.Add(task);
                }
            }
            OnStarted();
            // Registered once every task is added, so the list is never empty until every task
            // has ended.
            foreach (Task startedTask in _tasks.ToArray())
            {
                startedTask.ContinueWith(OnTaskCompleted);
            }
        }

        public void WorkerThread()
        {
            // A stop request ends this loop after the current item; running out of items returns
            // from inside the lock.
            while (!StopRequested)
            {
                T item;
                lock (Enumerator)
                {
                    if (Enumerator.MoveNext())
                    {
                        item = Enumerator.Current;
                    }
                    else
                    {
                        return;
                    }
                }
                Handle(item);
                OnItemHandled(item);
            }
        }

        /// <summary>
        /// Each ending task removes itself, and only the call that empties the list goes on, so one
        /// stop or completion is raised per run. With zero threads no task exists and neither is
        /// raised.
        /// </summary>
        public void OnTaskCompleted(Task task)
        {
            lock (_tasks)
            {
                _tasks.Remove(task);
                if (_tasks.Count != 0)
                {
                    return;
                }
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
    }
}
