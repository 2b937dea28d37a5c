using System.Collections.Generic;

namespace ZenreVex.Poker
{
    /// <summary>
    /// A made hand: its type, its cards from the most to the least significant, and their ranks in
    /// that order (pair rank before kickers); missing places are 0.
    /// </summary>
    public class PokerHand
    {
        public PokerHands Type;
        public List<Card> Cards;
        public int TopCardNmb;
        public int SecondCardNmb;
        public int ThirdCardNmb;
        public int FourthCardNmb;
        public int FifthCardNmb;

        public int[] Ranks => new[] { TopCardNmb, SecondCardNmb, ThirdCardNmb, FourthCardNmb, FifthCardNmb };

        public override string ToString() => Type + " " + string.Concat(Cards);
    }

    public static class CardListExtensions
    {
        public static string GetSuitStr(this IEnumerable<Card> cards)
        {
            var res = "";
            foreach (var card in cards)
                res += card.Suit.ToAbbreviation();
            return res;
        }

        public static bool IsSuit(this List<Card> cards) => cards.Count > 1 && cards.TrueForAll(x => x.Suit == cards[0].Suit);

        public static bool IsPair(this List<Card> cards) => cards.Count > 1 && cards.TrueForAll(x => x.Rank == cards[0].Rank);

        /// <summary>
        /// One card of each rank, the first met.
        /// </summary>
        public static List<Card> SelectDistictCards(this IEnumerable<Card> cards)
        {
            var res = new List<Card>();
            foreach (var card in cards)
                if (!res.Exists(x => x.Rank == card.Rank))
                    res.Add(card);
            return res;
        }

        /// <summary>
        /// Ranks from the highest down.
        /// </summary>
        public static List<int> GetCardValuesSorted(this IEnumerable<Card> cards)
        {
            var res = new List<int>();
            foreach (var card in cards)
                res.Add(card.Rank);
            res.Sort((a, b) => b.CompareTo(a));
            return res;
        }

        public static bool ContainsCardNumber(this IEnumerable<Card> cards, int rank)
        {
            foreach (var card in cards)
                if (card.Rank == rank)
                    return true;
            return false;
        }

        /// <summary>
        /// Every choice of count values, in list order.
        /// </summary>
        public static IEnumerable<List<int>> GetCombo(this List<int> values, int count)
        {
            if (count == 0)
            {
                yield return new List<int>();
                yield break;
            }
            for (int i = 0; i <= values.Count - count; i++)
                foreach (var rest in values.GetRange(i + 1, values.Count - i - 1).GetCombo(count - 1))
                {
                    rest.Insert(0, values[i]);
                    yield return rest;
                }
        }

        public static bool IsDistinct(this List<int> values) => new HashSet<int>(values).Count == values.Count;

        public static void GetMinMax(this List<int> values, ref int min, ref int max)
        {
            min = int.MaxValue;
            max = int.MinValue;
            foreach (var value in values)
            {
                if (value < min) min = value;
                if (value > max) max = value;
            }
        }

        /// <summary>
        /// For distinct values: true when they make one run, e.g. 5,7,6,8.
        /// </summary>
        public static bool IsInARowForDistinct(this List<int> values)
        {
            int min = 0, max = 0;
            values.GetMinMax(ref min, ref max);
            return max - min == values.Count - 1;
        }
    }
}
