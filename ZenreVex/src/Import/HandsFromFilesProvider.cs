using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Common;
using Npgsql;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    /// <summary>
    /// Hand histories read from the poker clients' files.
    /// </summary>
    public static class HandsFromFilesProvider
    {
        public static IEnumerable<string> GetHhFiles(string directory) =>
            Directory.GetFiles(directory, "*", SearchOption.AllDirectories).Where(HhFileFormatHelper.HasSupportedHhFileFormat);

        /// <summary>GetHhFiles already leaves out the temp data files (AutoImportHelper.IsFileContainsTempData).</summary>
        public static IEnumerable<string> GetHhFilesExcludingTempData(string directory) => GetHhFiles(directory);

        public static IEnumerable<Hand> GetHandsExludingTempData(string directory) => GetHhFilesExcludingTempData(directory).SelectMany(GetHandsFromFile);

        public static IEnumerable<Hand> GetHandsFromFile(string file)
        {
            if (FileHelper.IsInXmlFormat(file))
                return GetHhFromIpokerFile(file).Select(x => Hand.FromHandHistory(new StringBuilder(x), null, null, Rooms.IPoker)).NotNull();

            return GetHandsFromTextFile(file);
        }

        private static IEnumerable<Hand> GetHandsFromTextFile(string file)
        {
            using var enumerator = new HhFromFileEnumerator(file);
            foreach (var hh in enumerator.ToHhStrokesEnumeration())
            {
                var hand = Hand.FromHandHistory(hh.Hh, hh.Strokes, null, null);
                if (hand != null)
                    yield return hand;
            }
        }

        /// <summary>
        /// An iPoker file holds one session with many games; each game is given with the session's general part, as one hand history.
        /// </summary>
        public static IEnumerable<string> GetHhFromIpokerFile(string file)
        {
            var root = XDocument.Load(file).Root;
            if (root == null)
                yield break;
            if (root.Name == "game")
            {
                yield return root.ToString();
                yield break;
            }

            var general = root.Element("general");
            foreach (var game in root.Descendants("game"))
                yield return new XElement("session", root.Attributes(), general, game).ToString();
        }
    }

    /// <summary>
    /// Splits a text hand-history file into hands: blank lines end a hand, and a block whose text is no hand of a known room (a note line) is skipped.
    /// </summary>
    public class HhFromFileEnumerator : IDisposable
    {
        public class HhStrokes
        {
            public StringBuilder Hh;
            public List<string> Strokes;
        }

        private readonly StreamReader reader;

        public HhFromFileEnumerator(string file)
        {
            reader = new StreamReader(File.Open(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
        }

        public IEnumerable<HhStrokes> ToHhStrokesEnumeration()
        {
            var strokes = new List<string>();
            string line;
            do
            {
                line = reader.ReadLine();
                if (!string.IsNullOrWhiteSpace(line))
                {
                    // A leading "#Game" line is dropped, so the parser starts at the history itself.
                    if (strokes.Count > 0 || !line.StartsWith("#Game"))
                        strokes.Add(line.TrimEnd());
                    continue;
                }

                if (strokes.Count == 0)
                    continue;

                if (ParseHelper.ReadRoom(string.Join("\n", strokes)) != null)
                    yield return WithText(new HhStrokes { Strokes = strokes });

                strokes = new List<string>();
            } while (line != null);
        }

        private static HhStrokes WithText(HhStrokes hh)
        {
            hh.Hh = new StringBuilder(string.Join("\r\n", hh.Strokes));
            return hh;
        }

        public void Dispose() => reader.Dispose();
    }

    /// <summary>
    /// Files whose hands were all imported, kept with their length so a file that grew is imported again.
    /// </summary>
    public static class ImportedFilesService
    {
        public static bool IsFileImportedOrCatch(string file)
        {
            try
            {
                return "select count(*) from imported_files where path = @path and length = @length".ExecuteInt(null, FileParameters(file)) > 0;
            }
            catch (Exception e)
            {
                ZenreVex.Common.LogSessions.Import.LogExceptionUnique("in ImportedFilesService.IsFileImportedOrCatch", e);
                return false;
            }
        }

        public static void MarkFileAsImported(string file) =>
            "insert into imported_files (path, length) values (@path, @length) on conflict (path) do update set length = excluded.length".ExecuteNonQuery(FileParameters(file));

        private static NpgsqlParameter[] FileParameters(string file) => new[] { new NpgsqlParameter("path", Path.GetFullPath(file)), new NpgsqlParameter("length", new FileInfo(file).Length) };
    }
}
