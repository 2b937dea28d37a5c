/*
 * Reports a player's current count of unchecked hands.
 */
using System;

namespace ZenreVex.DataView
{
    public class UncheckedHandsCountChangedEventArgs : EventArgs
    {
        public int UncheckedHandsCount;
        public Poker.NicknameRoom Player;
    }
}
