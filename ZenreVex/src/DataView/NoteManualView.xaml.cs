/*
 * Builds one editable note row. The constructor turns the note's stored box data into the rich
 * editor's document through a NoteDocumentConverter keyed on the player's nickname, then styles
 * the editor, border, separator and date from ConfigNotes using one shared brush cache. GetNote
 * does the reverse conversion and writes the edited document back into the same Note instance
 * before returning it.
 */
using System.Windows;
using System.Windows.Controls;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Interaction logic for NoteManualView.xaml
    /// </summary>
    public partial class NoteManualView
    {
        #region Fields

        /// <summary>
        /// Static, so every note row draws its brushes from the same cache.
        /// </summary>
        public static BrushCache NotesBrushCache = new BrushCache();
        #endregion

        public NoteManualView(Note note, NicknameRoom player, double textMaxWidth, double boxMinWidth)
        {
            InitializeComponent();
            Note = note;
            Player = player;
            NoteBox.Heroname = player.Nickname;
            NoteBox.MaxWidth = textMaxWidth;
            NoteBox.MinWidth = boxMinWidth;
            NoteBox.FontSize = ConfigNotes.I.NotesFontSize;
            NoteBox.Foreground = NotesBrushCache.GetBrush(ConfigNotes.I.NotesForeground);
            NoteBox.SetDocument(new NoteDocumentConverter(player.Nickname).Convert(note.NoteBoxData));
            Border.Background = NotesBrushCache.GetBrush(ConfigNotes.I.Background);
            Separator.Background = NotesBrushCache.GetBrush(ConfigNotes.I.SeparatorBrush);
            TextBlockDate.FontSize = ConfigNotes.I.DateFontSize;
            TextBlockDate.Foreground = NotesBrushCache.GetBrush(ConfigNotes.I.DateForeground);
            // An unset (default) DateTime leaves the date blank; otherwise it shows as
            // day.month.year and 24-hour time.
            TextBlockDate.Text = note.DateWritten == default(System.DateTime) ? null : note.DateWritten.ToString("dd.MM.yyyy HH:mm");
        }

        public Note Note { get; set; }

        public NicknameRoom Player { get; set; }

        /// <summary>
        /// Write-only. Collapsed also removes the separator's layout space.
        /// </summary>
        public bool ShowSeparator { set => Separator.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }

        /// <summary>
        /// Callers must use this rather than the Note property to get the edited text, because
        /// NoteBoxData is only refreshed here.
        /// </summary>
        public Note GetNote()
        {
            Note.NoteBoxData = new NoteDocumentConverter(Player.Nickname).Convert(NoteBox.Document);
            return Note;
        }
    }
}
