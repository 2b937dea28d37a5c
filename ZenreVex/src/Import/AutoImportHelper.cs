using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Import
{
    /// <summary>
    /// Imports hands as they are played: each new hand is stored, counted in the base stats and built into the players' statistics at once.
    /// </summary>
    public class AutoImportHelper
    {
        public static double SmartImportFolderMonitoringInterval = 60 * 1000;

        private readonly CheckDuplicates checkDuplicates = new CheckDuplicates();
        private readonly ArchiveService archiveService = new ArchiveService();
        private BuildStatsHelper buildStatsHelper;

        /// <summary>
        /// Files the poker clients keep beside the hand histories (summaries, settings, files being written) hold no hands to import.
        /// </summary>
        public static bool IsFileContainsTempData(string file) => !HhFileFormatHelper.HasSupportedHhFileFormat(file);

        public IEnumerable<string> GetHandsToImport(IEnumerable<string> files)
        {
            foreach (var file in files)
            {
                if (FileHelper.IsInXmlFormat(file))
                {
                    foreach (var hh in HandsFromFilesProvider.GetHhFromIpokerFile(file))
                        yield return hh;
                    continue;
                }

                using var enumerator = new HhFromFileEnumerator(file);
                foreach (var hh in enumerator.ToHhStrokesEnumeration())
                    yield return hh.Hh.ToString();
            }
        }

        public int ImportFreshHandsFromFolders() =>
            ImportNewHands(GetHandsToImport(ConfigAutoImport.I.AutoImportFolders.Where(Directory.Exists).SelectMany(HandsFromFilesProvider.GetHhFilesExcludingTempData)));

        public int ImportNewHandsFromSideTracker() => ImportNewHands(ConfigAutoImport.I.SideTrackerService.Value.GetNewHands());

        /// <summary>
        /// Stores the hands not in the database yet, builds their statistics and announces each with HandAutoImported; returns how many were imported.
        /// </summary>
        public int ImportNewHands(IEnumerable<string> handHistories)
        {
            var imported = new List<HandLightParseResult>();
            // Hands are built here only when no older hand waits for a manual build.
            var allBuilt = !Workflow.Get<IUnbuiltHandsProvider>().HasUnbuiltHands();
            var baseStats = Workflow.Get<PlayersBaseStatsRepository>();
            baseStats.WaitLoadingPlayers();
            using (var saver = new SaveHandLightServiceCopyIn(0))
                foreach (var light in handHistories.Select(x => x.ParseLightOrCatch()).NotNull())
                {
                    if (checkDuplicates.DoesHandsExistsInDb(light.Room, light.GameNumber))
                        continue;
                    light.PlayersParseData.ForEach(x => baseStats.UpdateBaseStats(x.Nickname, light.Room, x.DidVpip, x.DidPfr, x.HadVpipOpp, x.DidLimp, x.HadLimpOpp));
                    saver.Write(light);
                    imported.Add(light);
                }

            if (imported.Count == 0)
                return 0;

            baseStats.FlushChanges();
            var helper = buildStatsHelper ??= new BuildStatsHelper(Workflow.Get<PsdCache>(), Workflow.Get<IUnbuiltHandsProvider>());
            foreach (var light in imported)
            {
                try
                {
                    var hand = DatabaseService.GetHandByGameNumber(light.Room, light.GameNumber);
                    if (hand?.GameTypeOption == null)
                        continue;
                    // Otherwise the next manual build counts these hands with the older ones.
                    if (allBuilt)
                        helper.HandleHand(hand, true, true);
                    Workflow.EventAggregator.GetEvent<HandAutoImported>().Publish(hand);
                }
                catch (Exception e)
                {
                    LogSessions.AutoImport.LogExceptionUnique("in AutoImportHelper.ImportNewHands", e);
                }
            }

            if (allBuilt && helper.MaxImportedHandId > 0)
                DatabaseService.SetValue(DatabaseService.HhIdOfLastBuiltHandKey, helper.MaxImportedHandId);
            return imported.Count;
        }

        /// <summary>
        /// Moves the imported hand histories from the watched folders to the archive folder, when archiving is on.
        /// </summary>
        public void Arhive()
        {
            if (!ConfigAutoImport.I.EnableArchive || string.IsNullOrWhiteSpace(ConfigAutoImport.I.ArchiveDirectory))
                return;

            foreach (var folder in ConfigAutoImport.I.AutoImportFolders.Where(Directory.Exists))
                archiveService.Archive(folder, ConfigAutoImport.I.ArchiveDirectory);
        }
    }
}
