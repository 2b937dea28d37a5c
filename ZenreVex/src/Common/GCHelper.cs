/*
 * Forces a garbage collection and logs the collection counts afterwards, bracketed by log
 * messages.
 */
using System;
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Common
{
	public class GCHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void CollectAndLog()
		{
			LogSessions.Main.LogMessage("GC.ApproachManual");
			GC.Collect();
			LogSessions.Main.LogMessage($"GC.CompletedManual: gen1 = {GC.CollectionCount(1)}, gen2 = {GC.CollectionCount(2)}, gen3 = {GC.CollectionCount(3)}");
		}
	}
}
