/*
 * Hosts the ordered note rows for one player and note group. On Loaded it queues the initial notes
 * at background dispatcher priority, puts a blank row on top at once, and registers with a
 * per-window save helper. Quick notes published for the same player and group are inserted near
 * the top. A blank row is always kept present for typing. RequiresSave and GetNotes compare the
 * non-empty rows against InitialNotes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Interaction logic for NotesContainerManualView.xaml
    /// </summary>
    public partial class NotesContainerManualView
    {
        #region Fields

        private readonly double _textMaxWidth;
        private readonly double _boxMinWidth;
        private string _noteGroupTitle;
        private Guid _noteGroupId;
        private NicknameRoom _player;
        #endregion

        #region Properties

        public string NoteGroupTitle { get => _noteGroupTitle; set => _noteGroupTitle = value; }

        public Guid NoteGroupId { get => _noteGroupId; set => _noteGroupId = value; }

        public NicknameRoom Player { get => _player; set => _player = value; }
        #endregion

        public NotesContainerManualView(NicknameRoom player, Guid noteGroupId, string noteGroupTitle, List<Note> initialNotes, double textMaxWidth, double boxMinWidth)
        {
            InitializeComponent();
            _player = player;
            _noteGroupId = noteGroupId;
            _noteGroupTitle = noteGroupTitle;
            _textMaxWidth = textMaxWidth;
            _boxMinWidth = boxMinWidth;
            InitialNotes = initialNotes;
            tbNoteGroup.Text = noteGroupTitle;
            Loaded += Element_OnLoaded;
            // Kept alive by the aggregator only weakly, so a closed container stops receiving quick notes.
            Workflow.EventAggregator.GetEvent<QuickNoteAdded>().Subscribe(AddQuickNote, Microsoft.Practices.Prism.Events.ThreadOption.UIThread, false, x => x.Player.Equals(_player));
        }

        public List<Note> InitialNotes;
        public bool IsLoaded;

        private void Element_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Detached on first use so that a second Loaded event does not add the notes again.
            Loaded -= Element_OnLoaded;
            InitialNotes.ForEach(AddInitialNote);
            // Queued behind the AddInitialNote calls at the same priority, so IsLoaded turns true
            // only after every initial row is inserted.
            DispatcherHelper.Invoke(() => IsLoaded = true, DispatcherPriority.Background);
            // This runs synchronously, before the queued initial notes. They then use the current
            // item count, so they land below this blank row.
            AddNewNoteView(NewNoteGroupNote(), 0);
            SaveNotesInWindowHelper.GetInstance(this.FindParentLogical<Window>()).AddNotesContainer(this);
        }

        public IEnumerable<NoteManualView> NoteViews => NotesItemsControl.Items.OfType<NoteManualView>();

        private NoteManualView AddNewNoteViewToEnd(Note note) =>
            AddNewNoteView(note, NotesItemsControl.Items.Count);

        /// <summary>
        /// When the first row is a blank entry row, the note goes at index 1 so the blank row stays
        /// on top. Otherwise it goes at index 0.
        /// </summary>
        private NoteManualView AddNewNoteViewAfterEmptyNote(Note notes)
        {
            var firstNote = NoteViews.FirstOrDefault();
            if (firstNote != null && firstNote.NoteBox.IsEmpty)
            {
                return AddNewNoteView(notes, 1);
            }
            return AddNewNoteView(notes, 0);
        }

        private NoteManualView AddNewNoteView(Note note, int i)
        {
            NoteManualView newNoteView;
            newNoteView = new NoteManualView(note, Player, _textMaxWidth, _boxMinWidth);
            newNoteView.NoteBox.IsEmptyChanged += EnsureNoEmptyNotes;
            NotesItemsControl.Items.Insert(i, newNoteView);
            // The row above the new one gets the separator. When inserting at 0 there is none
            // (index -1 yields null), so a new row with one below shows its own separator instead.
            // Example: with [A], inserting at 0 gives the new row a separator, while inserting at
            // 1 gives A one.
            var lastNoteView = NoteViews.ElementAtOrDefault(i - 1);
            if (lastNoteView != null)
            {
                lastNoteView.ShowSeparator = true;
            }
            else if (NoteViews.ElementAtOrDefault(i + 1) != null)
            {
                newNoteView.ShowSeparator = true;
            }
            newNoteView.Loaded += NoteView_OnLoaded;
            return newNoteView;
        }

        private void NoteView_OnLoaded(object sender, RoutedEventArgs e)
        {
            var noteView = (NoteManualView)sender;
            // Runs once, after the row has been laid out.
            noteView.NoteBox.AdjustMinWidthToHandViews();
            noteView.Loaded -= NoteView_OnLoaded;
        }

        private Note NewNoteGroupNote()
        {
            return new Note()
            {
                NoteGroupId = NoteGroupId,
                NoteGroupName = NoteGroupTitle,
            };
        }

        /// <summary>
        /// Fires when any row's emptiness changes. If no empty row is left, a blank row is added at
        /// the top.
        /// </summary>
        private void EnsureNoEmptyNotes(NoteBox noteBox)
        {
            if (NoteViews.All(x => !x.NoteBox.IsEmpty))
            {
                AddNewNoteView(NewNoteGroupNote(), 0);
            }
        }

        public bool RequiresSave()
        {
            // Blank rows are ignored, because they are never saved.
            List<NoteManualView> noteViewsWithData = NoteViews.Where(x => !x.NoteBox.IsEmpty).ToList();
            //If there is a difference in the number of notes, rows, requires save.
            if (noteViewsWithData.Count != InitialNotes.Count)
            {
                // Example: three initial notes but two non-empty rows means a note was cleared.
                return true;
            }
            foreach (var nodeView in noteViewsWithData)
            {
                var hasRichTextBoxChanged = nodeView.NoteBox.IsDirty;
                //If a row has changed.
                if (hasRichTextBoxChanged)
                {
                    return true;
                }
                //If a row has been moved
                var hasNoteIndexChanged = noteViewsWithData.IndexOf(nodeView) != InitialNotes.IndexOf(nodeView.Note);
                if (hasNoteIndexChanged)
                {
                    return true;
                }
            }
            return false;
        }

        public IEnumerable<Note> GetNotes()
        {
            if (!IsLoaded)
            {
                // Until IsLoaded, not every initial row may have been inserted yet, so the
                // unchanged initial list is returned.
                return InitialNotes;
            }
            // Lazy, so GetNote writes each document back into its Note only while the result is
            // enumerated.
            return NoteViews.Where(x => !x.NoteBox.IsEmpty).Select(x => x.GetNote());
        }

        private void AddQuickNote(QuickNoteAddedEventArgs args)
        {
            // The player is already filtered at subscription; only the group is checked here.
            if (NoteGroupId == args.NoteGroupId)
            {
                AddNewNoteViewAfterEmptyNote(args.Note);
            }
        }

        private void AddInitialNote(Note note)
        {
            // Deferred so that many notes do not block the UI thread in one pass.
            DispatcherHelper.Invoke(() => AddNewNoteViewToEnd(note), DispatcherPriority.Background);
        }
    }
}
