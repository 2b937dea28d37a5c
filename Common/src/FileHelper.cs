/*
 * Static helpers for file paths and file operations: splitting backslash-separated paths, moving
 * with overwrite, creating, deleting, listing, reading lines with shared access, hashing, and
 * telling whether a file holds XML. SafeWrite and SafeLoad work as a pair through a sibling
 * "path.tmp" file. A write goes to that file first and replaces the target only on success, and a
 * failed load of the target falls back to it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using Gurock.SmartInspect;

namespace Common
{
    public class FileHelper
    {
        /// <summary>
        /// Static, so every SafeWrite call in the process runs one at a time, whatever the path.
        /// </summary>
        private static object lockTranslit = new object();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDirFromPath(string path) {
            // With no backslash, LastIndexOf gives -1 and Substring throws. For "C:\a\b.txt" the
            // result is "C:\a", without the trailing separator.
            var last = path.LastIndexOf(@"\");
            return path.Substring(0, last);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsInXmlFormat(string filePath) {
            // Only the lower-case ".xml" suffix decides at once. Other files are judged by their
            // first non-blank line, and an empty or all-blank file gives false.
            if (filePath.EndsWith(".xml"))
                return true;

            var firstLine = new LinesFromFileEnumerator(filePath).ToIEnumerable().FirstOrDefault(x => !string.IsNullOrWhiteSpace(x));
            if (firstLine == null)
                return false;
            return firstLine.StartsWith(@"<?xml");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string FindFileName(string namePart, string fileextension, string dir) {
            if (!Directory.Exists(dir))
                return null;
            var files = Directory.GetFiles(dir);
            for (var j = 0 ; j < files.Length ; j++) {
                var file = files[j];
                // Takes the first file in directory order whose full path contains namePart and ends
                // with the extension, so several matches give no fixed winner.
                if (file.Contains(namePart) && file.EndsWith(fileextension)) {
                    return file;
                }
            }
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void MoveFileToAnotherDir(string oldPath, string newDir) {
            if (!Directory.Exists(newDir)) {
                Directory.CreateDirectory(newDir);
            }
            MoveFileOrOverwrite(oldPath, GetFilePathInAnotherDir(oldPath, newDir));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void MoveFileOrOverwrite(string pathfrom, string pathto) {
            // File.Move refuses an existing destination, so the old file is deleted first.
            if(File.Exists(pathto)) { File.Delete(pathto); }
            File.Move(pathfrom, pathto);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveIfExists(string file) {
            if (File.Exists(file))
                File.Delete(file);           
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetFilePathInAnotherDir(string oldPath, string newDir) {
            // Keeps everything after the last backslash: "C:\in\a.txt" with "D:\out" gives
            // "D:\out\a.txt". A path with no backslash gives -1 + 1 = 0, so the whole string is
            // kept.
            return newDir + @"\" + oldPath.Remove(0, oldPath.LastIndexOf(@"\", StringComparison.Ordinal) + 1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetJustFileName(string filePath) {
            return filePath.Remove(0, filePath.LastIndexOf(@"\", StringComparison.Ordinal) + 1);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ReplaceRestrictedCharsInFileName(string filename) {
            return filename.Replace('*', '_').Replace('|', '_').Replace('\\', '_').Replace(':', '_').Replace('\"', '_').Replace('<', '_').Replace('>', '_').Replace('?', '_').Replace('/', '_');
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetFilesFromDir(string dir) {
            return Directory.EnumerateFiles(dir, "*", SearchOption.AllDirectories).ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void MoveFiles(string dir, string dirDest, string pattern) {
            // Only the top level of dir is searched. Each match is moved with overwrite, replacing
            // any same-named file already in dirDest.
            var files = Directory.GetFiles(dir, pattern);
            for (int i = 0; i < files.Length; i++) {
                MoveFileToAnotherDir(files[i], dirDest);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CreateIfNotExists(string file) {
            if (File.Exists(file))
                return false;
            var directName = Path.GetDirectoryName(file);
            // GetDirectoryName gives an empty string for a bare name like "a.txt", which is then
            // created relative to the current directory. In both branches Close releases the
            // handle that File.Create opens.
            if (string.IsNullOrWhiteSpace(directName))
                File.Create(file).Close();
            else {
                DirectoryHelper.CreateIfNotExists(directName);
                File.Create(file).Close();
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SafeWrite(string path, Action<string> writeAction) {
        lock (lockTranslit) {
            try {
                // A failure in writeAction, the delete or the move is logged and swallowed, so
                // callers never see it. If it happens after the delete, only the .tmp copy is
                // left, and SafeLoad falls back to that copy.
                writeAction(path + ".tmp");
                RemoveIfExists(path);
                File.Move(path + ".tmp", path);
            }
            catch (Exception ex) {
                SiAuto.Main.LogException("Safe write : " + path, ex);
            }
        }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SafeLoad(string path, Func<string, bool> loadAction) {
            try {
                // loadAction reports success by returning true. A false result or an exception
                // sends the load to the .tmp copy, and errors from that second attempt are
                // swallowed.
                if (!loadAction(path))
                    loadAction(path + ".tmp");
            } catch (Exception) {
                try {
                    loadAction(path + ".tmp");
                }
                catch (Exception) { }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LinesFromFileEnumerator GetLinesEnumeratorShared(string filename) {
            return new LinesFromFileEnumerator(filename);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<string> GetAllLinesShared(string filename) {
            // FileShare.ReadWrite lets the file be read while another process keeps it open for
            // writing.
            using (Stream fs = System.IO.File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) {
                using (StreamReader file = new StreamReader(fs)) {
                    var lst = new List<string>();
                    string ln;
                    while ((ln = file.ReadLine()) != null) {
                        lst.Add(ln.RemoveStrokeEndings());
                    }
                    return lst;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static byte[] GetFileHash(string filePath) {
            HashAlgorithm crypto;

            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read)) {
                crypto = HashAlgorithm.Create();
                return crypto.ComputeHash(stream);
            }
        }
    }
}
