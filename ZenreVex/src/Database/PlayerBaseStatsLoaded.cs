/*
 * Prism aggregator event whose payload is a single int value.
 */
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Database
{
   public class PlayerBaseStatsLoaded: CompositePresentationEvent<int> { }
}
