using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// The preset notes of every note group, kept in one file under Config.
    /// </summary>
    public class QuickNotesRepository
    {
        public Dictionary<Guid, NoteGroupQuickNotes> Values { get; } = new Dictionary<Guid, NoteGroupQuickNotes>();

        public string FilePath = Path.Combine(Environment.CurrentDirectory, "Config", "QuickNotes.qn");

        public void LoadAll()
        {
            lock (Values)
            {
                Values.Clear();
                if (File.Exists(FilePath))
                    foreach (var notes in ProtoHelper.Deserialize<List<NoteGroupQuickNotes>>(File.ReadAllBytes(FilePath)))
                        Values[notes.GroupId] = notes;
            }
        }

        /// <summary>
        /// Null for a group without preset notes.
        /// </summary>
        public NoteGroupQuickNotes Get(Guid groupId)
        {
            lock (Values)
                return Values.TryGetValue(groupId, out var notes) ? notes : null;
        }

        public void Save(NoteGroupQuickNotes notes)
        {
            lock (Values)
            {
                Values[notes.GroupId] = notes;
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllBytes(FilePath, ProtoHelper.SerializeToBytes(Values.Values.ToList()));
            }
        }
    }
}
