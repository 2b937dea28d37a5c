using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>The notes a player has on one stat (filter), one NoteManualView each; remembers the note edited last.</summary>
    public class StatNotesListView : ItemsControl
    {
        private readonly NicknameRoom player;
        private readonly int filterId;
        private readonly double textMaxWidth;
        private readonly double boxMinWidth;

        public StatNotesListView(NicknameRoom player, int filterId, IEnumerable<Note> notes, double textMaxWidth, double boxMinWidth)
        {
            this.player = player;
            this.filterId = filterId;
            this.textMaxWidth = textMaxWidth;
            this.boxMinWidth = boxMinWidth;
            foreach (var note in notes)
                InsertNote(note, Items.Count);
        }

        public bool RequiresSave;

        public NoteManualView LastFocusedNoteView { get; private set; }

        public Note CreateEmptyNote() => new Note { Id = Guid.NewGuid(), FilterId = filterId, DateWritten = DateTime.Now };

        public NoteManualView InsertNote(Note note, int index)
        {
            var view = new NoteManualView(note, player, textMaxWidth, boxMinWidth);
            view.NoteBox.GotKeyboardFocus += (s, e) => LastFocusedNoteView = view;
            view.NoteBox.TextChanged += (s, e) => RequiresSave = true;
            Items.Insert(index, view);
            return view;
        }
    }
}
