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

        public static BrushCache NotesBrushCache = new BrushCache();
        #endregion

        public Note Note { get; set; }

        public NicknameRoom Player { get; set; }

        /// <summary>
        /// Only the note above a following one shows its separator, so the last note in the list
        /// has none.
        /// </summary>
        public bool ShowSeparator { set => Separator.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }

        public Note GetNote()
        {
            // Rebuilds the stored note data from the current box contents on every call, so the
            // returned Note reflects unsaved edits; Player must be set first.
            Note.NoteBoxData = new NoteDocumentConverter(Player.Nickname).Convert(NoteBox.Document);
            return Note;
        }
    }
}
