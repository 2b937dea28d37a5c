/*
 * Decides whether the hero's cards make exactly one pair and, if so, rates it against the board
 * and scores the kicker. The public GetPairType filters out boards and hands where no hero pair
 * counts, re-evaluates paired boards, then uses the private overload for the pair category and
 * GetKickerType for the kicker. An empty PairEvalRes, with IsPair false, means no pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Poker;
using HandEvaluator;

namespace ZenreVex {
    public class PairEvaluate : IPairEvaluate {
        private readonly List<Card> _heroCards;

        private readonly PokerHand _handBest;

        private readonly PokerHand _handBoard;

        private readonly PokerHand _handForDraw;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PairEvaluate(List<Card> heroCards, PokerHand pokerHand, PokerHand boardHand)
        {
            _heroCards = heroCards;
            _handBest = pokerHand;
            _handBoard = boardHand;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PairEvalRes GetPairType()
        {
            PairEvalRes res = new PairEvalRes();

            // Boards of Straight strength or above, except FullHouse, never yield a pair.
            if (_handBoard.Type.MoreOrEqualThen(PokerHands.Straight) && _handBoard.Type != PokerHands.FullHouse) return res;

            // Besides Pair and TwoPairs, only a FullHouse with a hero pocket pair continues.
            if (_handBest.Type != PokerHands.Pair && _handBest.Type != PokerHands.TwoPairs)
            {
                if (_handBest.Type != PokerHands.FullHouse || !_heroCards.IsPair())
                    return res;
            }

            List<Card> cards_in_hand = _heroCards.Intersect(_handBest.Cards.ToList()).ToList();
            if (cards_in_hand.Count == 0)
                return res;

            bool isPocketPair = cards_in_hand.IsPair();

            // A board lower pair above the hero's highest card in the best five means no pair is
            // reported.
            if (_handBoard.Type == PokerHands.TwoPairs && _handBoard.SecondCardNmb > cards_in_hand.Max(c => c.Rank))
            {
                return res;
            }

            PokerHand bestHand = _handBest;
            if (_handBoard.Type.MoreOrEqualThen(PokerHands.Pair))
            {
                // On a paired board the hero's pair is measured from the board cards after
                // SelectDistictCards plus the hero cards in hand; the result must be a Pair.
                bestHand = PokerHandEvaluator.Evaluate(_handBoard.Cards.SelectDistictCards().Union(cards_in_hand).ToList());
            }
            else if (_handBest.Type.MoreOrEqualThen(PokerHands.TwoPairs))
                return res;

            if (bestHand.Type != PokerHands.Pair)
                return res;

            res.IsPair = true;
            res.PairType = GetPairType(bestHand, isPocketPair);
            res.KickerIndex = isPocketPair ? 1 : GetKickerType(bestHand, cards_in_hand);

            // A FullHouse that passed the pocket-pair check gets kicker index 1.
            if (_handBest.Type == PokerHands.FullHouse)
            {
                res.KickerIndex = 1;
            }

            return res;
        }
        
        private PairTypes GetPairType(PokerHand hand, bool cards_in_hand)
        {
            var values_onboard = _handBoard.Cards.GetCardValuesSorted().Distinct().ToList();
            var highestValueOnBoard = values_onboard.ElementAt(0);
            var secondValueOnBoard = 0;

            if (values_onboard.Count > 1)
            {
                secondValueOnBoard = values_onboard.ElementAt(1);
            }

            // If the first two board values are 13 and 9, a pair with TopCardNmb 9 is MiddlePair,
            // pocket 5s PocketLowPair, pocket aces OverPair; with one distinct value the second
            // stays 0.
            if (hand.TopCardNmb >= highestValueOnBoard)
            {
                if (cards_in_hand) return PairTypes.OverPair;
                return PairTypes.TopPair;
            }
          

            if (hand.TopCardNmb < highestValueOnBoard){
                if (hand.TopCardNmb >= secondValueOnBoard){
                    if (!cards_in_hand) return PairTypes.MiddlePair;
                    else return PairTypes.PocketMiddlePair;
                }
            }          
                
            if (hand.TopCardNmb < secondValueOnBoard)
            {
                if (!cards_in_hand) return PairTypes.LowPair;
                else return PairTypes.PocketLowPair;                
            }

            throw new Exception("Can't determine pair type");
        }


        private int GetKickerType(PokerHand hand, List<Card> heroCardsInHand)
        {
            var kickerCard = heroCardsInHand.FirstOrDefault(c => c.Rank != hand.TopCardNmb);

            // If every hero card in hand has the pair rank, SecondCardNmb serves as kicker.
            var firstTopPairCard = kickerCard != null ? kickerCard.Rank : hand.SecondCardNmb;

            var feasibleCards = new List<int> {hand.TopCardNmb, hand.SecondCardNmb, hand.ThirdCardNmb, hand.FourthCardNmb, hand.FifthCardNmb};

            if (feasibleCards.Contains(firstTopPairCard))
                feasibleCards.RemoveAll(x => x == firstTopPairCard);

            // The hand's other ranks are struck from 14 down to 2 and the kicker's position plus
            // one is returned: with ranks 14, 14, 13, 8, 3 and kicker 13 the list starts 13, 12,
            // giving 1; with 12 in place of 13 it gives 2.
            return (new[] { 14, 13, 12, 11, 10, 9, 8, 7, 6, 5, 4, 3, 2 }.ToList().Except(feasibleCards).ToList().IndexOf(firstTopPairCard) + 1);
        }
    }
}
