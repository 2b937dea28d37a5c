/*
 * Prism event with a PlayersBadgeEventArgs payload, kept as its own type.
 */
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.Database
{
    public class PlayerBadgeDeactivated : CompositePresentationEvent<PlayersBadgeEventArgs> { }
}
