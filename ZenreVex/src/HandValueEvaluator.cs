/*
 * Rates the hero's hole cards against the board on one street and returns a combined HandValues
 * flag mask. GetHandValueMask evaluates the best five cards from board plus hero and the board
 * alone, passes both to HightCardEvaluate, PairEvaluate and DrawEvaluate_Holdem, and ORs their
 * results into flags, so several flags can be set together. Two strong-board checks return
 * FullHouseOrQuads on its own first. IsTwoPair is a separate check that reports through out
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Model;
using ZenreVex.Poker;
using HandEvaluator;

namespace ZenreVex {
    public class HandValueEvaluator {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandValues GetHandValueMask(List<Card> herocards, Board board, Streets street)
        {
            // An empty board on the requested street yields an empty mask before any evaluator
            // runs.
            if (board.IsEmptyOnStreet(street))
                return HandValues.None;

            var boardCards = board.GetCardsOnStreet(street).ToList();
            // Union merges board and hero cards without duplicates; GetBest5 keeps the strongest
            // five, whose Type drives the made-hand flags.
            var best5cards = PokerHandEvaluator.GetBest5(boardCards.Union(herocards).ToList());
            var boardHand = PokerHandEvaluator.Evaluate(boardCards);
            var hand = best5cards.Type;
            // An empty list means the hero plays the board, which sets HighCard and blocks
            // StraightMade, FlushMade and TwoPairPlus.
            var heroCardsInHand = herocards.Intersect(best5cards.Cards).ToList();
            var drawEvaluator = new DrawEvaluate_Holdem(herocards, boardCards).Evaluate();
            var highCardRes = new HightCardEvaluate(herocards, best5cards, boardHand).Evaluate();
            var pairEvalRes = new PairEvaluate(herocards, best5cards, boardHand).GetPairType();
            var isPair = pairEvalRes.IsPair;
            var pairType = pairEvalRes.PairType;
            var kickerIndex = pairEvalRes.KickerIndex;
            // HightCardEvaluate leaves IsHighCard false when no hero card is in the best five, so
            // that case sets HighCard alone, with no rank or overcard flag.
            var showHighCards = highCardRes.IsHighCard || heroCardsInHand.Count == 0;

            // Board quads with SecondCardNmb 14, or TopCardNmb 14 with SecondCardNmb 13, return
            // only FullHouseOrQuads; HightCardEvaluate uses the same test.
            if (boardHand.Type == PokerHands.Quads &&
                (boardHand.SecondCardNmb == 14 || (boardHand.TopCardNmb == 14 && boardHand.SecondCardNmb == 13)))
                return HandValues.FullHouseOrQuads;

            // An ace-high board straight flush, or an ace-high board straight with none of
            // IsRiverBoard3f, IsRiverBoard4f or IsRiverBoard5f set, also returns only
            // FullHouseOrQuads.
            if (((boardHand.Type == PokerHands.StraightFlush && boardHand.TopCardNmb == 14) ||
                 (boardHand.Type == PokerHands.Straight && boardHand.TopCardNmb == 14 &&
                  !board.IsRiverBoard3f && !board.IsRiverBoard4f && !board.IsRiverBoard5f))
                )
                return HandValues.FullHouseOrQuads;

            // Each term adds one flag or none, so flags overlap: top pair with kicker index 1 gets
            // TopPair and TptkAK, a draw with AhighInFDro gets FD and NFD. Index 2 maps to TptkAQ,
            // 3 or more to TptkAJo, middle pair with index 1 to Journey. Set and
            // ThreeOfKindOnBoard read herocards[0] and herocards[1], so two hero cards are
            // required. Draw flags need the made hand below the draw's target: FD, NFD and BD
            // below Flush, OESD and Gutshot below Straight.
            return (highCardRes.IsHighCard || heroCardsInHand.Count == 0 ? HandValues.HighCard : HandValues.None) |
                   (showHighCards && highCardRes.IsHighCard && highCardRes.HighCard.Rank == 14
                       ? HandValues.HighCardA
                       : HandValues.None) |
                   (showHighCards && highCardRes.IsHighCard && highCardRes.HighCard.Rank == 13
                       ? HandValues.HighCardK
                       : HandValues.None) |
                   (showHighCards && highCardRes.IsHighCard && highCardRes.HighCard.Rank == 12
                       ? HandValues.HighCardQ
                       : HandValues.None) |
                   (showHighCards && highCardRes.IsHighCard && highCardRes.HighCard.Rank < 12
                       ? HandValues.HighCardJT
                       : HandValues.None) |
                   (showHighCards && highCardRes.TwoOvercards ? HandValues.TwoOvercards : HandValues.None) |
                   (showHighCards && highCardRes.OneOvercards ? HandValues.OneOvercard : HandValues.None) |
                   (showHighCards && highCardRes.NoOvercards ? HandValues.NoOvercards : HandValues.None) |
                   (isPair && pairType == PairTypes.TopPair ? HandValues.TopPair : HandValues.None) |
                   (isPair && pairType == PairTypes.MiddlePair ? HandValues.MiddlePair : HandValues.None) |
                   (isPair && pairType == PairTypes.LowPair ? HandValues.LowPair : HandValues.None) |
                   (isPair && (pairType == PairTypes.OverPair) ? HandValues.OverPair : HandValues.None) |
                   (isPair && (pairType == PairTypes.PocketMiddlePair) ? HandValues.PocketMiddlePair : HandValues.None) |
                   (isPair && (pairType == PairTypes.PocketLowPair) ? HandValues.PocketLowPair : HandValues.None) |
                   (isPair && pairType == PairTypes.TopPair && kickerIndex == 1 ? HandValues.TptkAK : HandValues.None) |
                   (isPair && pairType == PairTypes.TopPair && kickerIndex == 2 ? HandValues.TptkAQ : HandValues.None) |
                   (isPair && pairType == PairTypes.TopPair && kickerIndex >= 3 ? HandValues.TptkAJo : HandValues.None) |
                   (isPair && pairType == PairTypes.MiddlePair && kickerIndex == 1 ? HandValues.Journey : HandValues.None) | //Journey = MiddlePair with good kicker
                   (best5cards.Type == PokerHands.TwoPairs && !showHighCards && !isPair ? HandValues.TwoPairOnBoard : HandValues.None) |
                   (best5cards.Type == PokerHands.ThreeOfAKind && !showHighCards && !isPair && herocards[0].Rank != herocards[1].Rank ? HandValues.ThreeOfKindOnBoard : HandValues.None) |
                   (best5cards.Type == PokerHands.ThreeOfAKind && (herocards[0].Rank == herocards[1].Rank) ? HandValues.Set : HandValues.None) |
                   (hand == PokerHands.Straight && heroCardsInHand.Count > 0 ? HandValues.StraightMade : HandValues.None) |
                   (hand == PokerHands.Flush && heroCardsInHand.Count > 0 ? HandValues.FlushMade : HandValues.None) |
                   ((hand == PokerHands.Quads ||
                    hand == PokerHands.FullHouse ||
                    hand == PokerHands.StraightFlush) && heroCardsInHand.Count > 0 && !isPair && !showHighCards ?
                    HandValues.TwoPairPlus : HandValues.None) |
                   ((drawEvaluator.FlushDraw || drawEvaluator.StraightDraw) && isPair ? HandValues.MadeHand : HandValues.None) |

                   (drawEvaluator.FlushDraw && (drawEvaluator.Gutshot || drawEvaluator.StraightDraw) && !isPair ? HandValues.TwoDraws : HandValues.None) |
                   (hand.LessThen(PokerHands.Flush) && drawEvaluator.FlushDraw ? HandValues.FD : HandValues.None) |
                   (hand.LessThen(PokerHands.Straight) && drawEvaluator.StraightDraw ? HandValues.OESD : HandValues.None) |
                   (hand.LessThen(PokerHands.Flush) && drawEvaluator.FlushDraw && drawEvaluator.AhighInFDro ? HandValues.NFD : HandValues.None) |
                   (hand.LessThen(PokerHands.Flush) && drawEvaluator.Backdoor ? HandValues.BD : HandValues.None) |
                   (hand.LessThen(PokerHands.Straight) && drawEvaluator.Gutshot ? HandValues.Gutshot : HandValues.None);
        }

        #region OLD CODE

        /// <summary>
        /// Checks if any of TwoPair cards is a hero's card
        /// </summary>
        /// <param name="heroCards">List of hero's cards</param>
        /// <param name="best5cards">List of best 5 cards</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsTwoPair(List<Card> heroCards, List<Card> best5cards, out bool hasPair, out bool hasAir)
        {
            hasAir = true;
            hasPair = false;
            var heroCardsInHand = best5cards.Intersect(heroCards).ToList();
            // With no hero card in the best five, hasAir stays true and hasPair false.
            if (heroCardsInHand.Count == 0)
                return false;    //hero has no cards in hand so this card is on the board

            if (heroCardsInHand.Count == 1)
            {
                // A single hero card matching the last card of best5cards stays air; any other
                // single card counts as a pair, not two pair.
                if (heroCardsInHand.First() == best5cards.Last())
                    return false;

                hasPair = true;
                hasAir = false;
                return false;
            }

            hasAir = false;
            // With two hero cards in the best five, a last hero card matching the last best card
            // means a pair; otherwise two pair is reported.
            if (heroCards.Last() == best5cards.Last())
            {
                hasPair = true;
                return false;
            }
            
            return true;
        }

        #endregion
    }
}
