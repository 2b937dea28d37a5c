/*
 * Adds a note to a player's record in four steps. It builds the note's stored content from text
 * and an optional hand, inserts the note first in the player's record from PlayerNotesProvider,
 * saves the whole record, and then publishes QuickNoteAdded. NotesHelper builds the content as a
 * WPF FlowDocument with a single paragraph: the text as a Run, a line break only when both text
 * and hand are present, and the hand embedded as a HandView element. NoteDocumentConverter then
 * turns the document into NoteBoxData for the given hero name.
 */
using System;
using Common;
using static Common.Workflow;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using BlockCollection = System.Windows.Documents.BlockCollection;
using FlowDocument = System.Windows.Documents.FlowDocument;
using Run = System.Windows.Documents.Run;
using Paragraph = System.Windows.Documents.Paragraph;
using LineBreak = System.Windows.Documents.LineBreak;
using InlineUIContainer = System.Windows.Documents.InlineUIContainer;

namespace ZenreVex.DataView
{

    public class QuickNotesService
    {
		private PlayerNotesProvider _playerNotesProvider;

		public QuickNotesService(PlayerNotesProvider playerNotesProvider)
		{
			_playerNotesProvider = playerNotesProvider;
		}
		
		#region Methods

	    public void AddQuickNote(NicknameRoom player, NoteGroup noteGroup, string text, Hand hand)
        {
			Note note = new Note
			{
				DateWritten = DateTime.Now,
				NoteGroupId = noteGroup.Id,
				NoteGroupName = noteGroup.Title,
				NoteBoxData = NotesHelper.CreateNoteBoxData(text, hand, player.Nickname)
			};

			PlayerNotes playerNotes = _playerNotesProvider.GetNotes(player);
			// Index 0 keeps the newest note at the front of the player's list.
			playerNotes.Notes.Insert(0, note);

			// The save happens before QuickNoteAdded is published, so subscribers see the note
			// already persisted. SaveNotes has also published PlayerNotesSaved by then.
			_playerNotesProvider.SaveNotes(playerNotes);

			EventAggregator.GetEvent<QuickNoteAdded>().Publish(new QuickNoteAddedEventArgs
			{
				 NoteGroupId = noteGroup.Id,
                Player = player,
                Note = note
            });
		}

		#endregion
	}

    /// <summary>
    /// Builds the stored note box data from note text and an optional hand.
    /// </summary>
    public static class NotesHelper
    {
        public static NoteBoxData CreateNoteBoxData(string text, Hand hand, string heroname)
        {
			FlowDocument flowDocument = new FlowDocument();
			Paragraph paragraph = new Paragraph();
			flowDocument.Blocks.Add(paragraph);
			// Blank or whitespace-only text adds no Run, leaving the paragraph empty unless a hand
			// follows.
			if (!string.IsNullOrWhiteSpace(text))
				paragraph.Inlines.Add(new Run(text));

			if (hand != null)
            {
				// The break is added only after real text, so a note made from just a hand starts
				// directly with the hand.
				if (!string.IsNullOrWhiteSpace(text))
					paragraph.Inlines.Add(new LineBreak());

	            HandView handView = new HandView(hand, heroname, null, null, true, true);
	            // InlineUIContainer takes a WPF UIElement, so this code must run on a thread able
	            // to create WPF elements.
	            paragraph.Inlines.Add(new InlineUIContainer(handView));
            }
			return new NoteDocumentConverter(heroname).Convert(flowDocument);
        }
    }
}
