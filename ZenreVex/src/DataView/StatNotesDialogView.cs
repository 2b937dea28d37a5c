/*
 * A dialog control for writing notes about a player's statistic. When its template is applied, the
 * hands menu gets up to 50 of the player's recent hands and is hidden if there are none. Clicking
 * add shows the notes list with a new empty note at the top. Clicking a hand in the menu inserts
 * it into the last focused note, or into a new one, marks the list for saving and closes the menu.
 * Both actions may pin the window that holds the dialog.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.DataView.HandList;
using ZenreVex.Import;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using NicknameRoom = ZenreVex.Poker.NicknameRoom;

namespace ZenreVex.DataView
{
    public class StatNotesDialogView : Control
    {
        private readonly StatisticsViewData _sourceData;
        private readonly StatisticsViewContext _statisticsViewContext;

        /// <summary>
        /// Passed as the count to GetLastHands, so the menu offers at most this many hands.
        /// </summary>
        private const int SourceHandsCount = 50;

        public StatNotesDialogView(StatisticsViewData sourceData, StatisticsViewContext statisticsViewContext, int filterId)
        {
            _sourceData = sourceData;
            _statisticsViewContext = statisticsViewContext;
            FilterId = filterId;
        }

        public StatNotesListView StatNotesList
        {
            get => (StatNotesListView) GetValue(StatNotesListProperty);
            set => SetValue(StatNotesListProperty, value);
        }
        
        public static readonly DependencyProperty StatNotesListProperty;

        public int FilterId { get; set; }

        /// <summary>
        /// Looked up in the template on every access, so it is null before the template is applied.
        /// </summary>
        private Button AddNoteButton => (Button)GetTemplateChild("PART_AddNoteButton");

        private HandsMenu HandsMenu => (HandsMenu)GetTemplateChild("PART_HandsMenu");

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            
            // Both parts are cast and dereferenced without checks, so a template missing
            // PART_AddNoteButton or PART_HandsMenu throws here.
            AddNoteButton.Click += AddNoteButtonOnClick;
            
            HandsMenu.Heroname = _sourceData.Player.Nickname;
            HandsMenu.GetSourceHands = GetSourceHands;
            
            // Calls the provider once here only to decide visibility.
            if (!HandsMenu.GetSourceHands().Any())
                HandsMenu.Visibility = Visibility.Collapsed;

            HandsMenu.HandViewAdded += HandsMenuOnHandViewAdded;
        }

        private void AddNoteButtonOnClick(object sender, RoutedEventArgs e)
        {
            AddNoteButton.Visibility = Visibility.Collapsed;
            StatNotesList.Visibility = Visibility.Visible;
                
            var newNote = StatNotesList.CreateEmptyNote();
            // Index 0 puts the new note at the top, and the caret goes before its first block so
            // typing starts there.
            StatNotesList.InsertNote(newNote, 0).NoteBox.SetCaretBeforeFirstBlock();

            PinableWindowHelper.PinIfPinable(this.FindParentWindow());
        }
        
        static StatNotesDialogView()
        {
            StatNotesListProperty = DependencyProperty.Register("StatNotesList", typeof(StatNotesListView), typeof(StatNotesDialogView), new PropertyMetadata(null));
        }

        private void OnStatNotesListPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            PinableWindowHelper.PinIfPinable(StatNotesList.FindParentWindow());
        }

        private System.Collections.Generic.IEnumerable<Hand> GetSourceHands() =>
            Workflow.Get<ILastHandsProvider>().GetLastHands(_sourceData.Player, SourceHandsCount);

        private void HandsMenuOnHandViewAdded(HandView handView)
        {
            // Each added hand view gets its own handler, so every click on a hand inserts it at
            // the caret of the note focused last.
            handView.PreviewMouseLeftButtonUp += (s, e) =>
            {
                var noteViewItem = StatNotesList.LastFocusedNoteView;
                    
                if (noteViewItem != null)
                    noteViewItem.NoteBox.InsertHand(handView.Hand, noteViewItem.NoteBox.CaretPosition);
                else
                {
                    // With no focused note, a new empty note is inserted at the top and receives
                    // the hand, then its caret moves before the first block.
                    noteViewItem = StatNotesList.InsertNote(StatNotesList.CreateEmptyNote(), 0);
                    noteViewItem.NoteBox.InsertHand(handView.Hand, noteViewItem.NoteBox.CaretPosition);
                    noteViewItem.NoteBox.SetCaretBeforeFirstBlock();
                }

                // Marks the list as changed for saving, and shows the list in case the add button
                // was never clicked.
                StatNotesList.RequiresSave = true;
                HandsMenu.CloseMenu();
                StatNotesList.Visibility = Visibility.Visible;
            };
        }
    }
}
