using System.IO;
using System.Linq;

namespace Common
{
    public static class DirectoryHelper
    {
        public static void CreateIfNotExists(string dir)
        {
            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
        }

        public static void DeleteIfExists(string dir)
        {
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
        }

        /// <summary>The absolute directory that holds the file at path.</summary>
        public static string GetDirectoryAbsolutePath(string path) => Path.GetDirectoryName(Path.GetFullPath(path));

        public static void CopyFiles(string sourceDir, string destinationDir, SearchOption searchOption)
        {
            foreach (var file in Directory.GetFiles(sourceDir, "*", searchOption))
            {
                var destination = Path.Combine(destinationDir, Path.GetRelativePath(sourceDir, file));
                CreateIfNotExists(Path.GetDirectoryName(destination));
                File.Copy(file, destination, true);
            }
        }

        /// <summary>Deletes the folders under dir that hold no files, deepest first.</summary>
        public static void RemoveEmptyDirectories(string dir)
        {
            foreach (var sub in Directory.GetDirectories(dir))
            {
                RemoveEmptyDirectories(sub);
                if (!Directory.EnumerateFileSystemEntries(sub).Any()) Directory.Delete(sub);
            }
        }

        public static bool VerifyFolderName(string name) =>
            !string.IsNullOrWhiteSpace(name) && name.IndexOfAny(Path.GetInvalidFileNameChars().Concat(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' }).ToArray()) < 0;
    }
}
