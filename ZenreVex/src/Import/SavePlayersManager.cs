/*
 * Flushes the players' PsdCaches across threads, either on a fixed timer or when the memory
 * monitor reports a limit. Both triggers run SavePlayers on a task and block until it ends, and
 * one lock serializes saves with Dispose. While a flush runs, the memory monitor is stopped. After
 * a delay and a garbage collection it is started again. Dispose stops both triggers and sets a
 * flag that makes later callbacks return at once.
 */
namespace ZenreVex.Import
{
	using System;
	using System.Threading;
	using System.Diagnostics;
	using global::Common;
	using ZenreVex.Common;
	using System.Linq;
	using System.Timers;
	using System.Threading.Tasks;
	using System.Runtime.CompilerServices;
	using Timer = System.Timers.Timer;

	public class SavePlayersManager : IDisposable, IMemoryLimitReachedPolicy
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SavePlayersManager(ThreadLocal<BuildStatsHelper> buildStatsHelper)
		{
			_syncLockObj = new object();
			_buildStatsHelpers = buildStatsHelper;
			// The manager itself is handed over as the monitor's limit policy, and
			// IsOutOfMemoryLimit below supplies the thresholds.
			_memoryMonitor = new MemoryMonitor(this, 3000, LogSessions.Import);
			_memoryMonitor.MemoryLimitReached += onMemoryLimitReached;

			_savePlayersTimer = new Timer
			{
				Interval = 1000 * ConfigImport.SavePlayersCacheIntervalSec
			};
			_savePlayersTimer.Elapsed += onAutoSavePlayers;

			_memoryMonitor.Start();
			_savePlayersTimer.Start();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void WaitUntillSavePlayersFininshed()
		{
			// Blocks only while a timer or memory-triggered save is in flight; the field is null
			// otherwise.
			_savePlayersTask?.Wait();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SavePlayers()
		{
			lock (_syncLockObj)
			{
				LogSessions.Import.EnterMethod("SavePlayersManager.SavePlayers");
				IsSavingPlayers = true;
				var sw = Stopwatch.StartNew();

				// Values holds one helper per thread that created one, so the flush is skipped
				// only when every thread's cache is empty.
				if (_buildStatsHelpers.Values.All(x => x.PsdCache.IsEmpty))
				{
					LogSessions.Import.LogWarning("Skipping SavePlayers because PsdCaches are empty");
				}
				else
				{
					// Memory checks pause during the flush and the following collection, so the
					// save cannot trigger itself again.
					_memoryMonitor.Stop();

					_buildStatsHelpers.Values.ForEach(x => x.PsdCache.FlushAllItems());
					// The wait keeps the lock held until the collection has run and the monitor is
					// started again.
					Task.Delay(1500).ContinueWith(x => GCHelper.CollectAndLog()).ContinueWith(_ => _memoryMonitor.Start()).Wait();
				}

				sw.Stop();
				IsSavingPlayers = false;
				LogSessions.Import.LeaveMethod($"SavePlayersManager.SavePlayers, {sw.ElapsedMilliseconds}ms");
			}
		}

		public bool IsSavingPlayers = false;
		private readonly ThreadLocal<BuildStatsHelper> _buildStatsHelpers;
		private readonly MemoryMonitor _memoryMonitor;
		private readonly Timer _savePlayersTimer;
		private readonly object _syncLockObj;
		private bool _isDisposingStarted = false;
		private Task _savePlayersTask;

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void onAutoSavePlayers(object sender, ElapsedEventArgs e)
		{
			if (!IsSavingPlayers)
			{
				// Once Dispose has run, a late tick does nothing.
				if (_isDisposingStarted) return;

				LogSessions.Import.LogMessage("Going to save players by timer tick");
				_savePlayersTask = Task.Run(SavePlayers);
				_savePlayersTask.Wait();
				_savePlayersTask = null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void onMemoryLimitReached(MemoryEventArgs args)
		{
			if (args.OverpassMemoryLimit)
				LogSessions.Import.LogWarning($"Memory limit reached: {args}");
			else
				LogSessions.Import.LogWarning($"Memory limit reached WITHOUR OVERPASS LIMITS: {args}");

			if (!IsSavingPlayers)
			{
				if (_isDisposingStarted) return;

				// The mode is switched on only when the limit was reported without the overpass
				// flag. A report with the flag saves players but leaves the mode as it is.
				if (!CriticalMemoryMode && !args.OverpassMemoryLimit)
				{
					CriticalMemoryMode = true;
				}
				LogSessions.Import.LogMessage("Going to save players because memory limit reached");

				_savePlayersTask = Task.Run(SavePlayers);
				_savePlayersTask.Wait();
				_savePlayersTask = null;
			}
		}
		
		public bool CriticalMemoryMode;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			bool lockTaken = false;
			try
			{
				// The flag is set under the same lock as SavePlayers, so Dispose waits for a
				// running save to finish.
				Monitor.Enter(_syncLockObj, ref lockTaken);
				_memoryMonitor?.Dispose();
				_savePlayersTimer?.Dispose();
				_isDisposingStarted = true;
			}
			finally
			{
				if (lockTaken) Monitor.Exit(_syncLockObj);
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsOutOfMemoryLimit(float availableMemoryMb, float usedMemoryMb)
		{
			// Example: used 1000 MB with 150 MB available returns true through the last rule. Used
			// 5000 MB with 5000 MB available returns false.
			if (usedMemoryMb > 6000) return true; //ram using limit
			if (availableMemoryMb < 4000 && usedMemoryMb > 7000) return true;
			if (availableMemoryMb < 200) return true;

			return false;
		}
	}
}
