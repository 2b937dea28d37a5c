/*
 * Prism aggregator event whose subscribers receive a PlayersBadgeEventArgs payload.
 */
using Microsoft.Practices.Prism.Events;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
   public class PlayerBadgeActivated : CompositePresentationEvent<PlayersBadgeEventArgs> { }
}
