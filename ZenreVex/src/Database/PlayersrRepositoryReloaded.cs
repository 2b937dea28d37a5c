/*
 * Prism aggregator event carrying an untyped object payload to subscribers.
 */
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Database
{
   public class PlayersrRepositoryReloaded: CompositePresentationEvent<object> { }
}
