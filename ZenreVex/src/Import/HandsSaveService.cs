using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex
{
    /// <summary>
    /// Writes hands' histories into text files, one file per room and day, hands apart by blank lines as the clients write them.
    /// </summary>
    public class HandsSaveService
    {
        /// <summary>
        /// Appends to files already there; returns how many hands were written before a cancel.
        /// </summary>
        public int SaveHands(IEnumerable<Hand> hands, string directory, CancellationToken cancellationToken)
        {
            DirectoryHelper.CreateIfNotExists(directory);
            var count = 0;
            foreach (var hand in hands)
            {
                if (cancellationToken.IsCancellationRequested)
                    break;
                var file = Path.Combine(directory, $"{hand.Room} {hand.DatePlayed:yyyy-MM-dd}.txt");
                File.AppendAllText(file, hand.HHString.Replace("\r\n", "\n").Replace("\n", "\r\n") + "\r\n\r\n\r\n");
                count++;
            }

            return count;
        }
    }
}
