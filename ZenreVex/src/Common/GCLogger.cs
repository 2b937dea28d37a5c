/*
 * Observer that logs when a full garbage collection approaches and when one completes, with
 * collection counts.
 */
using System;
using Common;

namespace ZenreVex.Common
{
	public class GCLogger : IGCNotifierObserver
	{
		public void OnFullGCApproach()
		{
			LogSessions.Main.LogMessage("GC.Approach");
		}

		public void OnFullGCCompleted()
		{
			LogSessions.Main.LogMessage($"GC.Completed: gen1 = {GC.CollectionCount(1)}, gen2 = {GC.CollectionCount(2)}, gen3 = {GC.CollectionCount(3)}");
		}
	}
}
