/*
 * Payload for NotesOnStatSaved: player, their notes, tag, filter and note group identifiers.
 */
namespace ZenreVex.DataView
{
  using System;

  using DataModel;
  using Poker;

  public class NotesSavedEventArgs
  {
    public NicknameRoom Player;

    public PlayerNotes PlayerNotes;

    public Guid TagGuid;

    public int FilterId;

    public int NoteGroupId;
  }
}
