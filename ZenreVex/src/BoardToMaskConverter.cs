/*
 * Summarises a poker board as three flag masks, one for each of the flop, turn and river, by
 * OR-ing flags onto a zero value. Each flag marks a rank bucket for the top cards, the suit
 * texture, how connected the cards are, the pairing pattern or the rank of the newest card. Each
 * static method reads only properties that Board computes, keeps no state, and returns 0 when its
 * street has no cards, so the three can be called in any order. Ranks 14 down to 8 get their own
 * flags, and every lower rank shares one "72" bucket.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.Model;
using ZenreVex.Poker;
using Common.Annotations;
using Common;



namespace ZenreVex
{
    /// <summary>
    /// Holds only static converters, so callers never need an instance.
    /// </summary>
    public class BoardToMaskConverter
    {
        /// <summary>
        /// NoInlining stops the JIT from folding this method into its callers. The flop mask
        /// combines rank buckets for up to three cards, a pairing flag, exactly one suit flag and
        /// any number of gap flags.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FlopBoard GetFlopMask([NotNull] Board board)
        {
            FlopBoard res = 0;

            // A board with nothing on the flop returns at once, so none of the flop properties
            // below are read for it.
            if (board.IsEmptyOnStreet(Streets.Flop))
                return 0;

            res = 0;
            // Add per card descriptions:
            if (!board.IsEmptyOnStreet(Streets.Flop))
            {
                // Rank 14 maps to the ace flag, 13 to 8 map to their own flags, and any other rank
                // falls to HighCard72.
                switch (board.FlopHighCard.Rank)
                {
                    case 14:
                        res |= FlopBoard.HighCardA;
                        break;
                    case 13:
                        res |= FlopBoard.HighCardK;
                        break;
                    case 12:
                        res |= FlopBoard.HighCardQ;
                        break;
                    case 11:
                        res |= FlopBoard.HighCardJ;
                        break;
                    case 10:
                        res |= FlopBoard.HighCardT;
                        break;
                    case 9:
                        res |= FlopBoard.HighCard9;
                        break;
                    case 8:
                        res |= FlopBoard.HighCard8;
                        break;
                    default:
                        res |= FlopBoard.HighCard72;
                        break;
                }


                // The second card's flag is skipped when Board reports no such card, so the mask
                // then carries no second-card flag at all.
                if (board.FlopSecondCard != null)
                {
                    // This switch has no case for 14, so only ranks 13 down to 8 get their own
                    // second-card flags and every other rank takes SecondCard72.
                    switch (board.FlopSecondCard.Rank)
                    {
                        case 13:
                            res |= FlopBoard.SecondCardK;
                            break;
                        case 12:
                            res |= FlopBoard.SecondCardQ;
                            break;
                        case 11:
                            res |= FlopBoard.SecondCardJ;
                            break;
                        case 10:
                            res |= FlopBoard.SecondCardT;
                            break;
                        case 9:
                            res |= FlopBoard.SecondCard9;
                            break;
                        case 8:
                            res |= FlopBoard.SecondCard8;
                            break;
                        default:
                            res |= FlopBoard.SecondCard72;
                            break;
                    }
                }


                if (board.FlopThirdCard != null)
                {
                    // The third-card buckets start at 12 (queen), and every rank outside 12 to 8
                    // takes ThirdCard72.
                    switch (board.FlopThirdCard.Rank)
                    {
                        case 12:
                            res |= FlopBoard.ThirdCardQ;
                            break;
                        case 11:
                            res |= FlopBoard.ThirdCardJ;
                            break;
                        case 10:
                            res |= FlopBoard.ThirdCardT;
                            break;
                        case 9:
                            res |= FlopBoard.ThirdCard9;
                            break;
                        case 8:
                            res |= FlopBoard.ThirdCard8;
                            break;
                        default:
                            res |= FlopBoard.ThirdCard72;
                            break;
                    }
                }


                // Trips are tested first, so a three-of-a-kind flop never also gets a paired flag.
                // For a pair, the two out values from IsFlopPaired are compared, and the result
                // picks one of the two pair flags.
                if (board.IsFlopXXX)
                    res |= FlopBoard.ThreeOnBoard;
                else if (board.IsFlopPaired(out var lower, out var higher))
                {
                    if (lower < higher)
                        res |= FlopBoard.BoardPairedBelowThirdCard;
                    else
                        res |= FlopBoard.BoardPairedAboveThirdCard;
                }
            }



            // Add overall flop description:
            if (board.IsFlop3f)
                res |= FlopBoard.AllThreeCardsOfOneSuit;
            else if (board.IsFlop2f)
                res |= FlopBoard.ExactlyTwoCardsOfOneSuit;
            else
                res |= FlopBoard.AllThreeCardsOfDifferrentSuit;

            // Add board is straight/almost straight
            var gap1 = board.GapFlop1;
            // The two gaps come from Board, and their exact meaning is defined there. The flags
            // below test only the values 0, 1, 2 and 3.
            var gap2 = board.GapFlop2;
            
            // When both gaps are 0, no straight or gap flag is set.
            if (gap1 != 0 || gap2 != 0)
            {
                // The gap flags are not exclusive. For gaps 1 and 1, both AllThreeCardsInARow and
                // AnyTwoCardsAreConnected are set. For gaps 2 and 2, both CardsAreInARow2Gap and
                // TwoCardsAreGapped are set.
                if (gap1 == 1 && gap2 == 1)
                    res |= FlopBoard.AllThreeCardsInARow;

                // Gaps of 1 and 2 in either order set this flag. They also set
                // AnyTwoCardsAreConnected and TwoCardsAreGapped further down.
                if ((gap1 == 1 && gap2 == 2) || (gap1 == 2 && gap2 == 1))
                    res |= FlopBoard.CardsAreInARow1Gap;

                // Add gap features
                if ((gap1 == 1 && gap2 == 3) || (gap1 == 3 && gap2 == 1) || (gap1 == 2 && gap2 == 2))
                    res |= FlopBoard.CardsAreInARow2Gap;
                // A single gap of 1 is enough here, whatever the other gap is, so gaps 1 and 5
                // still mark two cards as connected.
                if (gap1 == 1 || gap2 == 1)
                    res |= FlopBoard.AnyTwoCardsAreConnected;
                if (gap1 == 2 || gap2 == 2)
                    res |= FlopBoard.TwoCardsAreGapped;
            }
            
            return res;
        }



        /// <summary>
        /// The turn mask follows the same scheme over the four-card board. It adds suit and
        /// straight texture, the pairing pattern, the turn card's own rank bucket and an overcard
        /// flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TurnBoard GetTurnMask([NotNull] Board board)
        {
            TurnBoard res;

            // An empty turn returns 0, which leaves the turn mask empty for flop-only boards.
            if (board.IsEmptyOnStreet(Streets.Turn))
                return 0;

            res = 0;

            // add per card descriptions
            switch (board.TurnHighCard.Rank)
            {
                case 14:
                    res |= TurnBoard.HighCardA;
                    break;
                case 13:
                    res |= TurnBoard.HighCardK;
                    break;
                case 12:
                    res |= TurnBoard.HighCardQ;
                    break;
                case 11:
                    res |= TurnBoard.HighCardJ;
                    break;
                case 10:
                    res |= TurnBoard.HighCardT;
                    break;
                case 9:
                    res |= TurnBoard.HighCard9;
                    break;
                case 8:
                    res |= TurnBoard.HighCard8;
                    break;
                default:
                    res |= TurnBoard.HighCard72;
                    break;
            }

            // As on the flop, the second-card flag is added only when Board supplies a second
            // card. Ace has no case here either.
            if (board.TurnSecondCard != null)
            {
                switch (board.TurnSecondCard.Rank)
                {
                    case 13:
                        res |= TurnBoard.SecondCardK;
                        break;
                    case 12:
                        res |= TurnBoard.SecondCardQ;
                        break;
                    case 11:
                        res |= TurnBoard.SecondCardJ;
                        break;
                    case 10:
                        res |= TurnBoard.SecondCardT;
                        break;
                    case 9:
                        res |= TurnBoard.SecondCard9;
                        break;
                    case 8:
                        res |= TurnBoard.SecondCard8;
                        break;
                    default:
                        res |= TurnBoard.SecondCard72;
                        break;
                }
            }



            // add overall board features
            if (board.IsTurnBoard4f)
                res |= TurnBoard.AllFourCardsOfOneSuit;
            else if (board.IsFlop2f && board.IsTurnBoard3f)
                res |= TurnBoard.TurnIsTheThirdCardOfSuit;
            else if (board.IsTurnBoardRainbow )
                res |= TurnBoard.FourDifferentSuitOnBoard;



            // add board is straight/almost straight
            if (board.IsTurnBoard4s)
                res |= TurnBoard.AllFourCardsInRow;

            // The first clause sets the flag when the smallest nonzero gap is 1 or 2. The second
            // clause handles the low ace: all turn ranks drawn from 14, 5, 4, 3 and 2 and all
            // distinct. For example, A-5-3-2 passes, while A-5-5-2 fails the distinct test.
            if ((board.MinNonZeroGapTurn != 0 && board.MinNonZeroGapTurn <= 2) || (board.TurnBoardCards.All(x => x.Rank == 14 || x.Rank == 5 || x.Rank == 4 || x.Rank == 3 || x.Rank == 2) && board.TurnBoardCards.Select(y => y.Rank).ToList().IsDistinct()))
                res |= TurnBoard.AtLeast2CardsWith1Gap;

            // This flag is tested on its own, so it can be set alongside AllFourCardsInRow or
            // AtLeast2CardsWith1Gap.
            if (board.IsTurnBoardInARowWith1Gap)
                res |= TurnBoard.AllFourCardsInRowWithGap;

            // add first turn card features
            if (board.IsEmptyOnStreet(Streets.Turn))
                return res;

            // The else-if chain sets at most one pattern flag. A turn board that matches none of
            // the four patterns gets no pattern flag.
            if (board.IsTurnXXYZ)
                res |= TurnBoard.xxyz;
            else if (board.IsTurnXXYY)
                res |= TurnBoard.xxyy;
            else if (board.IsTurnXXXY)
                res |= TurnBoard.xxxy;
            else if (board.IsTurnXXXX)
                res |= TurnBoard.xxxx;

            // The newest card's bucket is set apart from the high-card bucket, so a turn ace sets
            // both TurnCardA and HighCardA. The case order does not affect the result.
            switch (board.TurnCard.Rank)
            {
                case 13:
                    res |= TurnBoard.TurnCardK;
                    break;
                case 12:
                    res |= TurnBoard.TurnCardQ;
                    break;
                case 11:
                    res |= TurnBoard.TurnCardJ;
                    break;
                case 10:
                    res |= TurnBoard.TurnCardT;
                    break;
                case 9:
                    res |= TurnBoard.TurnCard9;
                    break;
                case 8:
                    res |= TurnBoard.TurnCard8;
                    break;
                case 14:
                    res |= TurnBoard.TurnCardA;
                    break;
                default:
                    res |= TurnBoard.TurnCard72;
                    break;
            }

            // The overcard flag is independent of the rank bucket above.
            if (board.IsTurnOverCard)
                res |= TurnBoard.TurnIsAnOverCard;

            // The mask now holds the high and second buckets, the suit, straight and pattern flags
            // that applied, the turn-card bucket and possibly the overcard flag.
            return res;
        }
        
        

        /// <summary>
        /// The river mask covers the full five-card board. It adds flush and straight texture, the
        /// pairing pattern, the river card's rank bucket and an overcard flag.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RiverBoard GetRiverMask([NotNull] Board board)
        {
            RiverBoard res;

            // An empty river returns 0 before any river property is read.
            if (board.IsEmptyOnStreet(Streets.River))
                return 0;

            res = 0;

            switch (board.RiverHighCard.Rank)
            {
                case 14:
                    res |= RiverBoard.HighCardA;
                    break;
                case 13:
                    res |= RiverBoard.HighCardK;
                    break;
                case 12:
                    res |= RiverBoard.HighCardQ;
                    break;
                case 11:
                    res |= RiverBoard.HighCardJ;
                    break;
                case 10:
                    res |= RiverBoard.HighCardT;
                    break;
                case 9:
                    res |= RiverBoard.HighCard9;
                    break;
                case 8:
                    res |= RiverBoard.HighCard8;
                    break;
                default:
                    res |= RiverBoard.HighCard72;
                    break;
            }

            // Unlike the flop and turn methods, this switch has no null check on the second card,
            // so it reads RiverSecondCard.Rank directly.
            switch (board.RiverSecondCard.Rank)
            {
                case 13:
                    res |= RiverBoard.SecondCardK;
                    break;
                case 12:
                    res |= RiverBoard.SecondCardQ;
                    break;
                case 11:
                    res |= RiverBoard.SecondCardJ;
                    break;
                case 10:
                    res |= RiverBoard.SecondCardT;
                    break;
                case 9:
                    res |= RiverBoard.SecondCard9;
                    break;
                case 8:
                    res |= RiverBoard.SecondCard8;
                    break;
                default:
                    res |= RiverBoard.SecondCard72;
                    break;
            }



            // add overall board features
            if (board.IsRiverBoard5f)
                res |= RiverBoard.FiveFlushCardOnBoard;
            // The flush checks are separate ifs rather than an else-if chain, so a board for which
            // Board reports both the five-suited and the four-suited property gets both flags.
            if (board.IsRiverBoard4f)
                res |= RiverBoard.FourFlushCardsOnBoard;
            // ThirdCardToFlush is set only when the river brings the third card of a suit. The
            // board must not be three-suited at the turn, must be three-suited at the river, and
            // must have been two-suited at the flop or turn.
            if (!board.IsTurnBoard3f && board.IsRiverBoard3f && (board.IsFlop2f || board.IsTurn2f))
                res |= RiverBoard.ThirdCardToFlush;


            // The three straight flags are tested independently of each other, so more than one
            // can be set on the same board.
            if (board.IsRiver5s)
                res |= RiverBoard.StraightOnBoard;
            if (board.IsRiverBoardInARowWith1Gap)
                res |= RiverBoard.FourCardInRowWith1Gap;
            if (board.IsRiverBoard4s)
                res |= RiverBoard.FourCardsInARow;

            if (board.IsEmptyOnStreet(Streets.River))
                return res;

            // add rundown board features

            if (board.IsRiverXXYYZ)
                res |= RiverBoard.xxyyz;
            else if (board.IsRiverXXXYZ)
                res |= RiverBoard.xxxyz;
            else if (board.IsRiverXXXYY)
                res |= RiverBoard.xxxyy;
            else if (board.IsRiverXXXXY)
                res |= RiverBoard.xxxxy;


            // add river card features

            switch (board.RiverCard.Rank)
            {
                // Rank 14 is listed first here, unlike on the turn, but each rank still maps to
                // exactly one river-card flag.
                case 14:
                    res |= RiverBoard.RiverCardA;
                    break;
                case 13:
                    res |= RiverBoard.RiverCardK;
                    break;
                case 12:
                    res |= RiverBoard.RiverCardQ;
                    break;
                case 11:
                    res |= RiverBoard.RiverCardJ;
                    break;
                case 10:
                    res |= RiverBoard.RiverCardT;
                    break;
                case 9:
                    res |= RiverBoard.RiverCard9;
                    break;
                case 8:
                    res |= RiverBoard.RiverCard8;
                    break;
                default:
                    res |= RiverBoard.RiverCard72;
                    break;
            }

            // The overcard flag is set from Board's own test, apart from the river card's rank
            // bucket.
            if (board.IsRiverOvercard)
                res |= RiverBoard.RiverIsOvercard;

            // Returns the combined river flags. The caller gets 0 only from the empty-river exit
            // above.
            return res;
        }

    }
}
