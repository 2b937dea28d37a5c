/*
 * Carries the hand, its last action and the current street when the replayer's hand state changes.
 */
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System.Runtime.CompilerServices;

namespace ZenreVex.Replayer
{
    public class ReplayerHandStateChangedEventArgs
    {
        public Hand Hand;
        public ActionInHand LastActionInHand;
        public Streets CurrentStreet;
    }
}
