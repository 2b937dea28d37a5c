/*
 * Names and prunes the bundled server's log files in the logs folder under the current directory.
 */
using System;
using System.IO;
using System.Linq;

namespace ZenreVex
{
    public class DatabaseLogFilesHelper
    {
        public static string GetLogFileName()
        {
            string dir =  Environment.CurrentDirectory  +"\\logs";
            // The local time in the "g" format has slashes and colons replaced by underscores so
            // it can be part of a file name.
            return $"{dir}\\pgsqllog_{DateTime.Now.ToString("g").Replace("/","_").Replace(":","_")}.txt";
        }

        public static void RemoverExpiredLogFiles()
        {
            // Deletes the files under logs and its subfolders whose path contains the log prefix
            // and that were created more than two days ago.
            Directory.GetFiles(Environment.CurrentDirectory + "\\logs", "*", SearchOption.AllDirectories)
                .Where((x) => x.Contains("pgsqllog_"))
                .Where((file) => File.GetCreationTime(file) < DateTime.Now.AddDays(-2))
                .ToList().ForEach(File.Delete);
        }
    }
}
