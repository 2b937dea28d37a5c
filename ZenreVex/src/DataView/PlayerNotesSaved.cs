/*
 * Prism composite event carrying a PlayerNotes payload to subscribers.
 */
namespace ZenreVex.DataView
{
  using DataModel;
  using Microsoft.Practices.Prism.Events;
  using Poker;

  public class PlayerNotesSaved : CompositePresentationEvent<PlayerNotes>
  {
  }
}
