/*
 * Names saved files as sanitized name, bracketed id and extension. On save it removes an earlier
 * file with the same id but a different name, so a rename leaves one file per id in the directory.
 */
using System.IO;
using System.Runtime.CompilerServices;

namespace Common
{
    public class SavingByNameIdService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveObject(int id, string Name, string fileextension, string dir, object obj, ISaveLoadObjectService ISaveLoad) {
            string newPath = GetPath(dir, Name, id, fileextension);
            // Matches a file in dir whose path contains "[id]" and ends with the extension. "[7]"
            // matches "old[7].bin" but not "x[17].bin".
            string oldPath = FileHelper.FindFileName(AddSquareBrackets(id), fileextension, dir);
            if (oldPath != null && newPath != oldPath) {
                File.Delete(oldPath);
            }

            DirectoryHelper.CreateIfNotExists(dir);            
            ISaveLoad.SaveObject(newPath, obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetPath(string dir, string name, int id, string fileextension) {
            // Example: dir "C:\data", name "a:b", id 7 and extension ".bin" give
            // "C:\data\a_b[7].bin".
            return string.Format("{0}\\{1}{2}{3}", dir, FileHelper.ReplaceRestrictedCharsInFileName(name), AddSquareBrackets(id), fileextension);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static string AddSquareBrackets(int id) {
            return string.Format("[{0}]", id);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetFileName(string name, int id, string fileExtension) {
            return string.Format("{0}[{1}]{2}", FileHelper.ReplaceRestrictedCharsInFileName(name), id, fileExtension);
        }
    }
}
