/*
 * Payload for QuickNoteAdded: note group identifier, the player and the note.
 */
namespace ZenreVex.DataView
{
  using System;
  using DataModel;
  using Poker;

  public class QuickNoteAddedEventArgs
  {
    public Guid NoteGroupId;

    public NicknameRoom Player;

    public Note Note;
  }
}
