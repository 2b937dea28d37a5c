/*
 * Action reports how many thread-pool threads are free as two watched values in the main log
 * session.
 */
using Common;
using Gurock.SmartInspect;
using System.Threading;


namespace ZenreVex.Common
{
	public class ThreadPoolLogger : ActionTimer
	{
		public ThreadPoolLogger() :
			base(10000)
		{

		}

		public override void Action()
		{
			int availableThreads = 0;
			int availableWorkerThreads = 0;
			// The first out value is worker threads and the second completion-port threads, so
			// each watch label fits its value despite the variable names.
			ThreadPool.GetAvailableThreads(out availableThreads, out availableWorkerThreads);
			LogSessions.Main.WatchInt("Available threads: asyncThreads", availableWorkerThreads);
			LogSessions.Main.WatchInt("Available threads: workerThreads", availableThreads);
		}
	}
}
