/*
 * Prism composite event carrying HandNotedEventArgs payloads to its subscribers.
 */
namespace ZenreVex.DataView
{
  using Microsoft.Practices.Prism.Events;

  public class UserNotedHand : CompositePresentationEvent<HandNotedEventArgs>
  {
  }
}
