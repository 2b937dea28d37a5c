/*
 * Data for a note added to a hand, with its group and text.
 */
using System;

namespace ZenreVex.DataView
{
    public class HandNotedEventArgs
    {
        public Guid TagGuid;
        public int NoteGroupId;
        public string NoteText;
    }
}
