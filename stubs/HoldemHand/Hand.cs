// Stand-in for the HoldemHand library's Hand class: only the card masks, hand evaluation and
// random board sampling that the program calls.
using System;
using System.Collections.Generic;

namespace HoldemHand
{
    /// <summary>
    /// A set of cards is a 52-bit mask: bit suit * 13 + (rank - 2), suits in the order c, d, h, s.
    /// </summary>
    public class Hand
    {
        public enum HandTypes
        {
            HighCard = 0,
            Pair = 1,
            TwoPair = 2,
            Trips = 3,
            Straight = 4,
            Flush = 5,
            FullHouse = 6,
            FourOfAKind = 7,
            StraightFlush = 8
        }

        private const string Ranks = "23456789TJQKA";
        private const string Suits = "cdhs";
        private static Random random => Random.Shared;

        /// <summary>
        /// Reads cards such as "AhKd" or "Ah Kd 7s" into a mask; anything else throws.
        /// </summary>
        public static ulong ParseHand(string hand)
        {
            ulong mask = 0;
            var text = hand.Replace(" ", "");
            if (text.Length % 2 != 0)
                throw new ArgumentException("Can't parse hand \"" + hand + "\"");
            for (int i = 0; i < text.Length; i += 2)
            {
                int rank = Ranks.IndexOf(char.ToUpperInvariant(text[i]));
                int suit = Suits.IndexOf(char.ToLowerInvariant(text[i + 1]));
                if (rank < 0 || suit < 0)
                    throw new ArgumentException("Can't parse hand \"" + hand + "\"");
                mask |= 1UL << (suit * 13 + rank);
            }
            return mask;
        }

        /// <summary>
        /// Value of the best five-card hand in the mask: a higher value wins, equal values tie.
        /// The hand type sits in bits 24 and up, the deciding ranks below it, four bits each.
        /// </summary>
        public static uint Evaluate(ulong cards)
        {
            var suitRanks = new int[4];
            var counts = new int[13];
            for (int s = 0; s < 4; s++)
            {
                suitRanks[s] = (int)((cards >> (s * 13)) & 0x1FFF);
                for (int r = 0; r < 13; r++)
                    if ((suitRanks[s] & (1 << r)) != 0)
                        counts[r]++;
            }
            int allRanks = suitRanks[0] | suitRanks[1] | suitRanks[2] | suitRanks[3];

            foreach (var sr in suitRanks)
                if (BitCount(sr) >= 5)
                {
                    int sf = StraightTop(sr);
                    return sf >= 0 ? Value(HandTypes.StraightFlush, sf) : Value(HandTypes.Flush, TopRanks(sr, 5));
                }

            var quads = RanksWithCount(counts, 4);
            var trips = RanksWithCount(counts, 3);
            var pairs = RanksWithCount(counts, 2);
            if (quads.Count > 0)
                return Value(HandTypes.FourOfAKind, quads[0], TopRanks(allRanks & ~(1 << quads[0]), 1));
            if (trips.Count > 0 && (trips.Count > 1 || pairs.Count > 0))
                return Value(HandTypes.FullHouse, trips[0], Math.Max(trips.Count > 1 ? trips[1] : -1, pairs.Count > 0 ? pairs[0] : -1));
            int straight = StraightTop(allRanks);
            if (straight >= 0)
                return Value(HandTypes.Straight, straight);
            if (trips.Count > 0)
                return Value(HandTypes.Trips, trips[0], TopRanks(allRanks & ~(1 << trips[0]), 2));
            if (pairs.Count > 1)
                return Value(HandTypes.TwoPair, pairs[0], pairs[1], TopRanks(allRanks & ~(1 << pairs[0]) & ~(1 << pairs[1]), 1));
            if (pairs.Count > 0)
                return Value(HandTypes.Pair, pairs[0], TopRanks(allRanks & ~(1 << pairs[0]), 3));
            return Value(HandTypes.HighCard, TopRanks(allRanks, 5));
        }

        /// <summary>
        /// Yields trials masks, each the shared cards plus random cards outside shared and dead,
        /// numberOfCards cards in all.
        /// </summary>
        public static IEnumerable<ulong> RandomHands(ulong shared, ulong dead, int numberOfCards, int trials)
        {
            var free = new List<int>();
            for (int i = 0; i < 52; i++)
                if (((shared | dead) & (1UL << i)) == 0)
                    free.Add(i);
            int toDeal = numberOfCards - BitCount(shared);
            for (int t = 0; t < trials; t++)
            {
                ulong hand = shared;
                for (int i = 0; i < toDeal; i++)
                {
                    int j = i + random.Next(free.Count - i);
                    (free[i], free[j]) = (free[j], free[i]);
                    hand |= 1UL << free[i];
                }
                yield return hand;
            }
        }

        private static int BitCount(ulong v)
        {
            int n = 0;
            for (; v != 0; v &= v - 1) n++;
            return n;
        }

        private static int BitCount(int v) => BitCount((ulong)(uint)v);

        /// <summary>
        /// Index of the top rank of the best run of five in the rank bits (the wheel tops at 5), or -1.
        /// </summary>
        private static int StraightTop(int ranks)
        {
            for (int top = 12; top >= 4; top--)
                if (((ranks >> (top - 4)) & 0x1F) == 0x1F)
                    return top;
            return (ranks & 0x100F) == 0x100F ? 3 : -1;
        }

        private static List<int> RanksWithCount(int[] counts, int count)
        {
            var res = new List<int>();
            for (int r = 12; r >= 0; r--)
                if (counts[r] == count)
                    res.Add(r);
            return res;
        }

        private static int[] TopRanks(int ranks, int n)
        {
            var res = new List<int>();
            for (int r = 12; r >= 0 && res.Count < n; r--)
                if ((ranks & (1 << r)) != 0)
                    res.Add(r);
            return res.ToArray();
        }

        private static uint Value(HandTypes type, params object[] ranks)
        {
            uint value = (uint)type << 24;
            int shift = 20;
            foreach (var item in ranks)
                foreach (var r in item is int[] list ? list : new[] { (int)item })
                {
                    shift -= 4;
                    value |= (uint)(r + 1) << shift;
                }
            return value;
        }
    }
}
