/*
 * Converts the hand category from the HoldemHand evaluator library into the application's own
 * PokerHands enum, so evaluator results can be used with the application's poker types.
 */
using ZenreVex.Poker;
using HoldemHand;
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex
{
    public static class HoldemHandExtentions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PokerHands ToPokerHands(this Hand.HandTypes hhtype)
        {
            // Maps one to one, but several names differ between the enums: FourOfAKind becomes
            // Quads, Trips becomes ThreeOfAKind and TwoPair becomes TwoPairs, so match by meaning
            // rather than spelling when adding cases.
            switch (hhtype)
            {
                case Hand.HandTypes.Flush:
                    return PokerHands.Flush;
                case Hand.HandTypes.FourOfAKind:
                    return PokerHands.Quads;
                case Hand.HandTypes.FullHouse:
                    return PokerHands.FullHouse;
                case Hand.HandTypes.HighCard:
                    return PokerHands.HighCard;
                case Hand.HandTypes.Pair:
                    return PokerHands.Pair;
                case Hand.HandTypes.Straight:
                    return PokerHands.Straight;
                case Hand.HandTypes.StraightFlush:
                    return PokerHands.StraightFlush;
                case Hand.HandTypes.Trips:
                    return PokerHands.ThreeOfAKind;
                case Hand.HandTypes.TwoPair:
                    return PokerHands.TwoPairs;

                // Any value without a case, such as one added to the library enum later, throws
                // instead of returning a default.
                default:
                    throw new ArgumentException();
            }
        }
    }
}
