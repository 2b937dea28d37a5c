/*
 * Imports poker hands, parsed either from files or from raw hand-history strings, into the
 * database and reports each outcome to a LightImportObserver. Both import entry points parse in
 * parallel and pass the results to ImportHands. ImportHands skips outdated and duplicate hands,
 * updates player base stats, streams the new hands to the COPY saver and tracks their date range.
 * The constructor takes a new import number and marks the hand history inconsistent. Dispose must
 * run after importing: it flushes the stats, widens the stored date range, marks the history
 * consistent again and disposes the saver.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using Common;


// для дебажных целей
#pragma warning disable 168

namespace ZenreVex.Import
{
	public class LightManualImportHelper : IDisposable
	{
		#region Вступление

		public CancellationToken CancellationToken { get; set; }
		private readonly PlayersBaseStatsRepository playersBaseStatsRepository;
		private readonly CheckDuplicates checkDuplicates;
		private int importedCount;
		private DateTime MaxDatePlayedOfImportedHands;
		private DateTime MinDatePlayedOfImportedHands;
		private readonly LightImportObserver observer;
		private readonly DateTime minDatePlayedForImport;
		private readonly int importNmb;

		private SaveHandLightServiceCopyIn handsSaver;

		public LightManualImportHelper(LightImportObserver observer, CancellationToken cancellationToken, DateTime minDatePlayedForImport)
		{
			this.observer = observer;
			CancellationToken = cancellationToken;
			this.minDatePlayedForImport = minDatePlayedForImport;
			// The minimum starts at MaxValue and the maximum at MinValue, so the first imported
			// hand replaces both; ResultCalculation reads these unchanged sentinels as "nothing
			// imported".
			MinDatePlayedOfImportedHands = DateTime.MaxValue;
			MaxDatePlayedOfImportedHands = DateTime.MinValue;
			playersBaseStatsRepository = Workflow.Get<PlayersBaseStatsRepository>();
			checkDuplicates = new CheckDuplicates();
			// The stored counter is incremented, then read back, so each helper gets a fresh
			// number that the saver writes into every row.
			DatabaseService.IncrementValue(LastImportNmbKey, 1);
			importNmb = (int)DatabaseService.GetValue(LastImportNmbKey);
			PrepareForImport();
		}

		private const string LastImportNmbKey = "last_import_nmb";
		private void PrepareForImport()
		{
			// This flag stays false until ResultCalculation sets it back at disposal.
			DatabaseService.IsHandHistoryConstistent = false;
			handsSaver = new SaveHandLightServiceCopyIn(importNmb);
			checkDuplicates.Reset();
		}

		#endregion

		public int ImportFromFiles(IEnumerable<string> files)
		{
			importedCount = 0;

			try
			{
				foreach (var file in files)
				{
					// Cancellation is checked before each file; a file left mid-way never reaches
					// MarkFileAsImported.
					if (CancellationToken.IsCancellationRequested) break;

					if (ImportedFilesService.IsFileImportedOrCatch(file))
						continue;

					if (FileHelper.IsInXmlFormat(file))
					{
						ImportHands(
							HandsFromFilesProvider.GetHhFromIpokerFile(file)
								.NotNull()
								.AsParallel().WithCancellation(CancellationToken)
								.Select(x => x.ParseLightOrCatch(Rooms.IPoker, null))
								.NotNull());
					}
					else
					{
						using var enumerator = new HhFromFileEnumerator(file);
						try
						{
							ImportHands(
								enumerator.ToHhStrokesEnumeration()
									.NotNull()
									.AsParallel()
									.WithCancellation(CancellationToken)
									.Select(x => x.Hh.ParseLightOrCatch(x.Strokes))
									.NotNull());
						}
						catch (OperationCanceledException)
						{
							// ImportHands rethrows cancellation, so the loop ends here without
							// marking this file as imported.
							break;
						}
					}

					observer.OnFileProcessed(file);
					ImportedFilesService.MarkFileAsImported(file);
				}
			}
			catch (OperationCanceledException)
			{
			}

			// Only hands written by this call are counted, because the counter was reset at the
			// start.
			return importedCount;
		}

		public int ImportFromHandHistory(IEnumerable<string> handhistories)
		{
			importedCount = 0;

			try
			{
				ImportHands(
					handhistories
					.AsParallel()
					.WithCancellation(CancellationToken)
					.Select(x => x.ParseLightOrCatch())
					.NotNull());
			}
			catch (OperationCanceledException)
			{
			}

			return importedCount;
		}

		public void ImportHands(IEnumerable<HandLightParseResult> hands)
		{
			// The query is walked by hand so that exceptions thrown by MoveNext are caught inside
			// the loop body rather than ending the import.
			var en = hands.GetEnumerator();
			HandLightParseResult handLight = null;
			while (true)
			{
				try
				{
					CancellationToken.ThrowIfCancellationRequested();
					if (!en.MoveNext())
						break;

					// сохраняем value-объект во временную переменную, иначе после остановки производит некорректный импорт
					handLight = en.Current;

					// Older hands are reported as outdated and are neither saved nor counted. With
					// a null DatePlayed the lifted comparison is false, so such hands pass this
					// check.
					if (handLight.DatePlayed < minDatePlayedForImport)
					{
						observer.OnOutdatedHand(handLight);
						continue;
					}

					// Stats are updated only for hands not already stored, so re-importing a hand
					// does not count it twice.
					if (!checkDuplicates.DoesHandsExistsInDb(handLight.Room, handLight.GameNumber))
					{
						handLight.PlayersParseData.ForEach(x =>
							playersBaseStatsRepository.UpdateBaseStats(
								x.Nickname, handLight.Room,
								// статистика по любому апится если есть возм-сть
								x.DidVpip, x.DidPfr, x.HadVpipOpp, x.DidLimp, x.HadLimpOpp
							));

						handsSaver.Write(handLight); // попали только те, у кого нету дубликата
						observer.OnHandImported(handLight);
						importedCount++;

						// Null dates compare false here, so they leave the range unchanged.
						if (handLight.DatePlayed < MinDatePlayedOfImportedHands)
							MinDatePlayedOfImportedHands = handLight.DatePlayed ?? DateTime.Now;
						if (handLight.DatePlayed > MaxDatePlayedOfImportedHands)
							MaxDatePlayedOfImportedHands = handLight.DatePlayed ?? DateTime.Now;
					}
					else
					{
						observer.OnDuplicate(handLight);
					}
				}
				catch (OperationCanceledException)
				{
					// Rethrown so that cancellation ends the loop and reaches the callers' catch
					// blocks.
					throw;
				}
				catch (AggregateException ae)
				{
					// Parsing exceptions carry their own hand text. For other errors, the text of
					// handLight is used, which is the last hand read, or null if none has been
					// read yet.
					foreach (var e in ae.InnerExceptions)
					{
						if (e is HandParsingException)
							observer.OnError(e.Cast<HandParsingException>().Hh);
						else
						{
							observer.OnError(handLight?.HH.ToString());
							LogSessions.Import.LogExceptionUnique("in ImportHelper.ImportLightHands", e);
						}
					}
				}
				catch (HandParsingException e)
				{
					observer.OnError(e.Hh);
				}
				catch (Exception e)
				{
					observer.OnError(handLight?.HH.ToString());
					LogSessions.Import.LogExceptionUnique("in ImportHelper.ImportLightHands", e);
				}
			}
		}

		private void ResultCalculation()
		{
			observer.PerformingProgresslessOperation = true;

			// вычесляем стастику
			playersBaseStatsRepository.FlushChanges(); // безопасно вызывать несколько раз

			// отдаем даты
			if (MaxDatePlayedOfImportedHands != DateTime.MinValue)
			{
				// The stored range is only widened. For example, a stored max of 10:00 and an
				// imported max of 12:00 gives 12:00, while an imported max of 09:00 leaves 10:00.
				if (DatabaseService.MaxDatePlayed < MaxDatePlayedOfImportedHands)
					DatabaseService.MaxDatePlayed =
						MaxDatePlayedOfImportedHands; // по идее min и max уже должны проставиться
			}

			if (MinDatePlayedOfImportedHands != DateTime.MaxValue)
			{
				if (DatabaseService.MinDatePlayed > MinDatePlayedOfImportedHands)
					DatabaseService.MinDatePlayed =
						MinDatePlayedOfImportedHands; // по идее min и max уже должны проставиться
			}

			// обновляем значения при отмене
			DatabaseService.IsHandHistoryConstistent = true;

			observer.PerformingProgresslessOperation = false;

			observer.OnOperationChanged();

			// Each import ends with exactly one of OnStopped and OnCompleted.
			if (CancellationToken.IsCancellationRequested) 
				observer.OnStopped();
			else
				observer.OnCompleted();

			handsSaver.Dispose();
		}

		public void Dispose()
		{
			// This runs on cancellation too, so stats, dates and the consistency flag are always
			// finalized.
			ResultCalculation();
		}
	}
}
