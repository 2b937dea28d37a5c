/*
 * Prism composite event carrying UncheckedHandsCountChangedEventArgs payloads to subscribers.
 */
namespace ZenreVex.DataView
{
  using Microsoft.Practices.Prism.Events;

  public class UncheckedHandsCountChanged : CompositePresentationEvent<UncheckedHandsCountChangedEventArgs>
  {
  }
}
