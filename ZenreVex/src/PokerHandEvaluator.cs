using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;

namespace HandEvaluator
{
    /// <summary>
    /// Rates Texas Hold'em cards: the best hand of at most five cards out of those given.
    /// </summary>
    public static class PokerHandEvaluator
    {
        public static PokerHand Evaluate(List<Card> cards) => GetBest5(cards);

        public static PokerHand GetBest5(List<Card> cards)
        {
            if (cards.Count <= 5)
                return EvaluateFive(cards);

            PokerHand best = null;
            foreach (var combo in Enumerable.Range(0, cards.Count).ToList().GetCombo(5))
            {
                var hand = EvaluateFive(combo.Select(i => cards[i]).ToList());
                if (best == null || Compare(hand, best) > 0)
                    best = hand;
            }
            return best;
        }

        /// <summary>
        /// Positive when a beats b, 0 on a tie.
        /// </summary>
        public static int Compare(PokerHand a, PokerHand b)
        {
            if (a.Type != b.Type)
                return a.Type.CompareTo(b.Type);
            var ra = a.Ranks;
            var rb = b.Ranks;
            for (int i = 0; i < ra.Length; i++)
                if (ra[i] != rb[i])
                    return ra[i].CompareTo(rb[i]);
            return 0;
        }

        private static PokerHand EvaluateFive(List<Card> cards)
        {
            // Cards grouped by rank, bigger groups first, then higher ranks.
            var groups = cards.GroupBy(x => x.Rank).OrderByDescending(g => g.Count()).ThenByDescending(g => g.Key).ToList();
            var ordered = groups.SelectMany(g => g).ToList();
            var ranks = groups.Select(g => g.Key).ToList();

            bool isFlush = cards.Count == 5 && cards.All(x => x.Suit == cards[0].Suit);
            int straightTop = 0;
            if (cards.Count == 5 && groups.Count == 5)
            {
                if (ranks[0] - ranks[4] == 4)
                    straightTop = ranks[0];
                else if (ranks[0] == 14 && ranks[1] == 5)
                {
                    straightTop = 5;
                    ordered.Add(ordered[0]);
                    ordered.RemoveAt(0);
                }
            }
            if (straightTop > 0)
                ranks = Enumerable.Range(0, 5).Select(i => straightTop - i).ToList();

            PokerHands type;
            if (straightTop > 0 && isFlush) type = PokerHands.StraightFlush;
            else if (groups[0].Count() == 4) type = PokerHands.Quads;
            else if (groups[0].Count() == 3 && groups.Count > 1 && groups[1].Count() == 2) type = PokerHands.FullHouse;
            else if (isFlush) type = PokerHands.Flush;
            else if (straightTop > 0) type = PokerHands.Straight;
            else if (groups[0].Count() == 3) type = PokerHands.ThreeOfAKind;
            else if (groups[0].Count() == 2 && groups.Count > 1 && groups[1].Count() == 2) type = PokerHands.TwoPairs;
            else if (groups[0].Count() == 2) type = PokerHands.Pair;
            else type = PokerHands.HighCard;

            while (ranks.Count < 5)
                ranks.Add(0);
            return new PokerHand
            {
                Type = type,
                Cards = ordered,
                TopCardNmb = ranks[0],
                SecondCardNmb = ranks[1],
                ThirdCardNmb = ranks[2],
                FourthCardNmb = ranks[3],
                FifthCardNmb = ranks[4]
            };
        }
    }
}
