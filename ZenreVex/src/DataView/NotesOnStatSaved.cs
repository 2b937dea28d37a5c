/*
 * Prism composite event carrying a NotesSavedEventArgs payload to subscribers.
 */
namespace ZenreVex.DataView
{
  using Microsoft.Practices.Prism.Events;

  public class NotesOnStatSaved : CompositePresentationEvent<NotesSavedEventArgs>
  {
  }
}
