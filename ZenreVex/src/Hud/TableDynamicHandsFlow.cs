/*
 * Keeps the hand snapshots received for one game number, clearing them and the hero-fold flag when
 * a snapshot with a different game number arrives, and locks the list for every read and write.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
    public class TableDynamicHandsFlow
    {
        /// <summary>
        /// Starts at 0, so the first hand with a nonzero GameNumber counts as a new game.
        /// </summary>
        public long СurrentGamenumber = 0;
        private List<Hand> _handsFlow = new List<Hand>();

        /// <summary>
        /// Once set, stays true until the game number changes, even if later snapshots show no
        /// fold.
        /// </summary>
        public bool IsHerosFoldHappened
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        } = false;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Hand GetLastHand()
        {
            lock (_handsFlow)
            {
                return _handsFlow.LastOrDefault();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsHandLast(Hand hand)
        {
            lock (_handsFlow)
            {
                // A hand stops being last as soon as a newer snapshot is added, even within the
                // same game.
                return _handsFlow.LastOrDefault() == hand;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnDynamicHandReceived(Hand hand)
        {
            lock (_handsFlow)
            {
                if (hand.GameNumber != СurrentGamenumber)
                {
                    СurrentGamenumber = hand.GameNumber;
                    _handsFlow.Clear();
                    IsHerosFoldHappened = false;
                }

                _handsFlow.Add(hand);

                // A fold is only ever recorded here, never cleared by a later snapshot.
                if (hand.HeroPlayerByConfig != null && hand.HeroPlayerByConfig.IsFolded)
                {
                    IsHerosFoldHappened = true;
                }
            }
        }
    }
}
