using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Poker;

namespace ZenreVex { 
    public class HightCardEvaluate : IHightCardEvaluate {
        private readonly PokerHand _handBest;

        private readonly PokerHand _handBoard;

        private readonly List<Card> _heroCards;

        private const int OptionsCount = 10;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HightCardEvaluate(List<Card> heroCards, PokerHand pokerHand, PokerHand boardHand)
        {
            _handBest = pokerHand;
            _handBoard = boardHand;
            _heroCards = heroCards;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HighCardEvalRes Evaluate()
        {
            var res = new HighCardEvalRes();

            //Checks whether this is a high card - the hand is not built on the board and no hero card makes a pair or better.
            var cardsInHand = _heroCards.Intersect(_handBest.Cards).ToList();
            // With no hero card in the best five, every flag stays at its default false.
            if (cardsInHand.Count == 0)
                return res; //hero has no cards in hand so this card is on the board

            // A straight or better that uses a hero card is not a high card, unless the board
            // itself already holds quads or a full house.
            if ((_handBest.Type.MoreOrEqualThen(PokerHands.Straight)) && _handBoard.Type != PokerHands.Quads && _handBoard.Type != PokerHands.FullHouse && cardsInHand.Count > 0)
                return res;

            if (_handBoard.Type == PokerHands.Quads && (_handBoard.SecondCardNmb == 14 || (_handBoard.TopCardNmb == 14 && _handBoard.SecondCardNmb == 13)))
                return res; //with such a board the hero's cards do not matter

            // On a full-house board the hero is not high card once the best hand becomes quads or
            // a hero card matches its top rank, e.g. board AAAKK with hero A4s.
            if (_handBoard.Type == PokerHands.FullHouse && (_handBest.Type == PokerHands.Quads || cardsInHand.Any(a => a.Rank == _handBest.TopCardNmb)))
                return res; //AAAKK vs A4s

            if (_handBest.Type == PokerHands.ThreeOfAKind && cardsInHand.ContainsCardNumber(_handBest.TopCardNmb))
                return res; //777 on board and call with 7 hand

            // A hero card matching the rank of the pair, trips or either two-pair rank means the
            // hero improved, so it is not a high card.
            if (_handBest.Type == PokerHands.Pair)
                if (cardsInHand.ContainsCardNumber(_handBest.TopCardNmb))
                    return res;

            if (_handBest.Type == PokerHands.TwoPairs)
            {
                if (cardsInHand.ContainsCardNumber(_handBest.TopCardNmb) || cardsInHand.ContainsCardNumber(_handBest.SecondCardNmb))
                    return res;
            }


            res.IsHighCard = true;

            // Overcards are measured against the highest board card; HighCard is the hero's
            // highest card among those used in the best five.
            var boardMaxRank = _handBoard.Cards.Max(c => c.Rank);
            res.HighCard = cardsInHand.WithMaxValue(c => c.Rank);

            //Counts how many of the hero's cards are higher than every board card.
            if (_heroCards[0].Rank > boardMaxRank && _heroCards[1].Rank > boardMaxRank)
            {
                res.TwoOvercards = true;
            }
            else if (_heroCards.Max(c => c.Rank) > boardMaxRank)
            {
                res.OneOvercards = true;
            }
            else
            {
                res.NoOvercards = true;
            }

            return res;
        }
    }
}
