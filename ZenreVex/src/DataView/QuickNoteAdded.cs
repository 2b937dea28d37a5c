/*
 * Prism composite event carrying a QuickNoteAddedEventArgs payload to subscribers.
 */
namespace ZenreVex.DataView
{
  using Microsoft.Practices.Prism.Events;

  public class QuickNoteAdded : CompositePresentationEvent<QuickNoteAddedEventArgs>
  {
  }
}
