/*
 * Moves hand histories out of a directory. It reads the hands found there, excluding temp data,
 * and saves them to the output location through the HandsSaveService taken from Workflow. It then
 * deletes each source file that still yields at least one hand. The whole run holds a per-instance
 * lock, so two calls on the same service run one after the other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;

namespace ZenreVex.Import
{
    public class ArchiveService
    {
        private readonly object locker = new object();

        public void Archive(string directoryToGetHands, string dirOut)
        {

            lock (this.locker)
            {
                LogSessions.AutoImport.EnterMethod($"Archive {directoryToGetHands} -> {dirOut}");
                if (Directory.Exists(directoryToGetHands))
                {
                    var hands = HandsFromFilesProvider.GetHandsExludingTempData(directoryToGetHands);
                    int savedCount = Workflow.Get<HandsSaveService>().SaveHands(hands, dirOut, CancellationToken.None);
                    LogSessions.AutoImport.LogMessage($"{savedCount} hands saved");

                    //find all files to delete
                    List<string> filesToDelete = HandsFromFilesProvider.GetHhFilesExcludingTempData(directoryToGetHands)
                        .Where(x => HandsFromFilesProvider.GetHandsFromFile(x).Any()).ToList();

                    // The count is of files picked for deletion and is logged before any delete is
                    // tried, so it includes files that later fail to delete.
                    LogSessions.AutoImport.LogMessage($"{filesToDelete.Count} files archived from {directoryToGetHands} to {dirOut}");

                    foreach (var p in filesToDelete)
                    {
                        // A failed delete is only logged, so the remaining files are still
                        // processed.
                        try
                        {
                            File.Delete(p);
                        }
                        catch (Exception)
                        {
                            LogSessions.AutoImport.LogMessage($"Can't remove file while archiving: {p}");
                        }
                    }
                }

                LogSessions.AutoImport.LeaveMethod($"Archive {directoryToGetHands} -> {dirOut}");
            }
        }
    }
}
