using System.Collections.Generic;
using System.IO;

namespace Common
{
    /// <summary>Reads a file line by line while other processes may still write to it.</summary>
    public class LinesFromFileEnumerator
    {
        readonly string filename;

        public LinesFromFileEnumerator(string filename)
        {
            this.filename = filename;
        }

        public IEnumerable<string> ToIEnumerable()
        {
            using (var fs = File.Open(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(fs))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                    yield return line.RemoveStrokeEndings();
            }
        }
    }
}
