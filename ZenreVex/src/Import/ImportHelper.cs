/*
 * Rebuilds player statistics from stored hand histories, and runs light imports from files or raw
 * history text. BuildStats parses hands in parallel, giving each worker thread its own
 * BuildStatsHelper through ThreadLocal, and passes each hand to HandleHand. Its finally block then
 * flushes every thread's cache, saves tournament info, stores the highest built hand id and the
 * built count, and tells the observer whether the run stopped or completed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Import.Entities;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
	public class ImportHelper
	{
		public static void BuildStats(IEnumerable<HandHistoryFromDb> hhs, CancellationToken cancellationToken, BuildStatsWorkerObserver observer)
		{
			LogSessions.Import.EnterMethod($"{nameof(ImportHelper)}.{nameof(BuildStats)}");

			var stopwatch = Stopwatch.StartNew();

			Workflow.Get<PlayersBaseStatsRepository>().WaitLoadingPlayers();

			Workflow.Get<PreparedFiltersRepository>().Clear();

			// Passing true tracks every thread's helper in Values, which the finally block needs
			// to flush caches and sum counters.
			var buildStatsHelper = new ThreadLocal<BuildStatsHelper>(() =>
				new BuildStatsHelper(new PsdPartialCache(), Workflow.Get<IUnbuiltHandsProvider>()), true);

			var savePlayersManager = new SavePlayersManager(buildStatsHelper);

			var operationCanceled = false;

			try
			{
				observer.OnStarted();

				// Set back to true only in finally, so the flag is restored after cancellation or
				// an error.
				DatabaseService.IsPlayersPdiConsistent = false;

				#region Convert from HH and Build stats

				hhs
					.CatchExceptions(ex => observer.OnErrorInHand(null))
					.AsParallel()
					.WithCancellation(cancellationToken)
					.ForAll(x =>
					{
						Hand hand = Hand.FromHandHistory(x.Hh, null, null, x.Room);

						// A history that fails to parse is skipped without being counted or
						// reported to the observer.
						if (hand == null)
							return;

						hand.IdInDatabase = x.HhDatabaseId;

						// When the save manager reports critical memory mode, this worker waits
						// for the player save before adding more stats.
						if (savePlayersManager.CriticalMemoryMode)
							savePlayersManager.WaitUntillSavePlayersFininshed();

						ImportHelper.HandleHand(hand, buildStatsHelper.Value, observer);
					});

				#endregion
			}
			catch (OperationCanceledException)
			{
				operationCanceled = true;
			}
			finally
			{
				savePlayersManager.Dispose();

				observer.OnPreviewSavePlayersCache();

				buildStatsHelper.Values.ForEach(helper => helper.PsdCache.FlushAllItems());

				GCHelper.CollectAndLog();

				// Flush TournamentInfo to database
				Workflow.Get<TournamentInfoRepository>().Save();

				ImportHelper.UpdateLastBuiltHandIdAndNumberOfHandsBuilt(buildStatsHelper.Values);

				DatabaseService.IsPlayersPdiConsistent = true;

				observer.OnPlayersCacheSaved();

				if (operationCanceled)
					observer.OnStopped();
				else
					observer.OnCompleted();

				stopwatch.Stop();
				LogSessions.Main.LeaveMethod($"{nameof(ImportHelper)}.{nameof(BuildStats)}, {stopwatch.Elapsed}");
			}
		}

		/// <summary>
		/// With no helpers nothing is written. The id is stored only when positive. For example,
		/// helpers with ids 120 and 95 and counts 40 and 30 store 120 and add 70.
		/// </summary>
		private static void UpdateLastBuiltHandIdAndNumberOfHandsBuilt(IEnumerable<BuildStatsHelper> buildStatsHelpers)
		{
			if (buildStatsHelpers.Any())
			{
				int maxImortedHandId = buildStatsHelpers.Max((x) => x.MaxImportedHandId);
				if (maxImortedHandId > 0)
				{
					DatabaseService.SetValue(DatabaseService.HhIdOfLastBuiltHandKey, maxImortedHandId);
				}

				int handsBuiltCount = buildStatsHelpers.Sum((x) => x.HandsBuiltCount);
				DatabaseService.IncrementValue(DatabaseService.BuiltHandsCountKey, handsBuiltCount);
			}
		}

		/// <summary>
		/// The helper belongs to this thread, so the increment needs no lock. A hand is counted
		/// before processing, so failed hands and hands with no GameTypeOption also count.
		/// OnItemHandled fires for every hand, including errors. Other exception types propagate
		/// after it fires.
		/// </summary>
		private static void HandleHand(Hand hand, BuildStatsHelper helper, BuildStatsWorkerObserver observer)
		{
			if (hand == null)
				throw new ArgumentNullException(nameof(hand));

			try
			{
				helper.HandsBuiltCount++;

				if (hand.GameTypeOption != null)
					helper.HandleHand(hand, false, false);
				else
					observer.OnErrorInHand(hand);
			}
			catch (HandHandlingException)
			{
				observer.OnErrorInHand(hand);
			}
			catch (HandProcessingException)
			{
				observer.OnErrorInHand(hand);
			}
			finally
			{
				observer.OnItemHandled(hand);
			}
		}

		/// <summary>
		/// Each light import creates a LightManualImportHelper for one call and disposes it after
		/// returning its count.
		/// </summary>
		public static int ImportLightFromFiles(
			IEnumerable<string> files,
			CancellationToken cancellationToken,
			LightImportObserver observer,
			DateTime minDatePlayed)
		{
			using(var helper = new LightManualImportHelper(observer, cancellationToken, minDatePlayed))
				return helper.ImportFromFiles(files);
		}

		public static int ImportLightFromHh(
			IEnumerable<string> handHistories,
			CancellationToken cancellationToken,
			LightImportObserver observer,
			DateTime minDatePlayed)
		{
			using(var helper = new LightManualImportHelper(observer, cancellationToken, minDatePlayed))
				return helper.ImportFromHandHistory(handHistories);
		}
	}
}
