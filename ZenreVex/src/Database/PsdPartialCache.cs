/*
 * Caches player statistics as partial records that start empty, and writes them all out in one
 * bulk copy when flushed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Import;
using ZenreVex.Poker;
 using static System.Runtime.CompilerServices.MethodImplOptions;

namespace ZenreVex.Database
{
	public class PsdPartialCache : PsdCache
	{
		[MethodImpl(NoInlining)]
		public override PlayersStatisticsData LoadItem(NicknameRoom player)
		{
			return new PlayersStatisticsData
			{
				Player = player,
				IsPartial = true
			};
		}

		[MethodImpl(NoInlining)]
		public override void FlushAllItems()
		{
			List<PlayersStatisticsData> values;
			// The cache is snapshotted and cleared under its lock, so items added during the write
			// land in the emptied cache and wait for the next flush.
			lock (CachedItems)
			{
				values = CachedItems.Values.ToList();
				CachedItems.Clear();
			}

			var savedPsd = IdHelper.GenerateUniqueId();
			using (var copy = new SavePsdCachePartialCopyIn())
			{
				int i = 0;
				while (i < values.Count)
				{
					LogSessions.Main.IncCounter($"SavedPsd tot = {values.Count}, {savedPsd}");
					var psd = values[i];
					// Clearing the slot drops the list's reference once the item has been taken.
					values[i] = null;
					lock (psd)
					{
						copy.Write(psd);
					}

					i++;
				}
			}
		}
	}
}
