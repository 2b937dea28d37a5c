using ZenreVex.Poker;

namespace ZenreVex
{
    /// <summary>
    /// What the hero's cards make with the board on one street; filters store these bits.
    /// </summary>
    [System.Flags]
    public enum HandValues : long
    {
        None = 0,
        HighCard = 1L << 0, HighCardA = 1L << 1, HighCardK = 1L << 2, HighCardQ = 1L << 3, HighCardJT = 1L << 4,
        TwoOvercards = 1L << 5, OneOvercard = 1L << 6, NoOvercards = 1L << 7,
        TopPair = 1L << 8, MiddlePair = 1L << 9, LowPair = 1L << 10, OverPair = 1L << 11, PocketMiddlePair = 1L << 12, PocketLowPair = 1L << 13,
        TptkAK = 1L << 14, TptkAQ = 1L << 15, TptkAJo = 1L << 16, Journey = 1L << 17,
        TwoPairOnBoard = 1L << 18, ThreeOfKindOnBoard = 1L << 19, Set = 1L << 20, StraightMade = 1L << 21, FlushMade = 1L << 22,
        TwoPairPlus = 1L << 23, FullHouseOrQuads = 1L << 24, MadeHand = 1L << 25,
        TwoDraws = 1L << 26, FD = 1L << 27, OESD = 1L << 28, NFD = 1L << 29, BD = 1L << 30, Gutshot = 1L << 31
    }

    [System.Flags]
    public enum FlopBoard : long
    {
        HighCardA = 1L << 0, HighCardK = 1L << 1, HighCardQ = 1L << 2, HighCardJ = 1L << 3, HighCardT = 1L << 4, HighCard9 = 1L << 5, HighCard8 = 1L << 6, HighCard72 = 1L << 7,
        SecondCardK = 1L << 8, SecondCardQ = 1L << 9, SecondCardJ = 1L << 10, SecondCardT = 1L << 11, SecondCard9 = 1L << 12, SecondCard8 = 1L << 13, SecondCard72 = 1L << 14,
        ThirdCardQ = 1L << 15, ThirdCardJ = 1L << 16, ThirdCardT = 1L << 17, ThirdCard9 = 1L << 18, ThirdCard8 = 1L << 19, ThirdCard72 = 1L << 20,
        ThreeOnBoard = 1L << 21, BoardPairedBelowThirdCard = 1L << 22, BoardPairedAboveThirdCard = 1L << 23,
        AllThreeCardsOfOneSuit = 1L << 24, ExactlyTwoCardsOfOneSuit = 1L << 25, AllThreeCardsOfDifferrentSuit = 1L << 26,
        AllThreeCardsInARow = 1L << 27, CardsAreInARow1Gap = 1L << 28, CardsAreInARow2Gap = 1L << 29, AnyTwoCardsAreConnected = 1L << 30, TwoCardsAreGapped = 1L << 31
    }

    [System.Flags]
    public enum TurnBoard : long
    {
        HighCardA = 1L << 0, HighCardK = 1L << 1, HighCardQ = 1L << 2, HighCardJ = 1L << 3, HighCardT = 1L << 4, HighCard9 = 1L << 5, HighCard8 = 1L << 6, HighCard72 = 1L << 7,
        SecondCardK = 1L << 8, SecondCardQ = 1L << 9, SecondCardJ = 1L << 10, SecondCardT = 1L << 11, SecondCard9 = 1L << 12, SecondCard8 = 1L << 13, SecondCard72 = 1L << 14,
        AllFourCardsOfOneSuit = 1L << 15, TurnIsTheThirdCardOfSuit = 1L << 16, FourDifferentSuitOnBoard = 1L << 17,
        AllFourCardsInRow = 1L << 18, AtLeast2CardsWith1Gap = 1L << 19, AllFourCardsInRowWithGap = 1L << 20,
        xxyz = 1L << 21, xxyy = 1L << 22, xxxy = 1L << 23, xxxx = 1L << 24,
        TurnCardA = 1L << 25, TurnCardK = 1L << 26, TurnCardQ = 1L << 27, TurnCardJ = 1L << 28, TurnCardT = 1L << 29, TurnCard9 = 1L << 30, TurnCard8 = 1L << 31, TurnCard72 = 1L << 32,
        TurnIsAnOverCard = 1L << 33
    }

    [System.Flags]
    public enum RiverBoard : long
    {
        HighCardA = 1L << 0, HighCardK = 1L << 1, HighCardQ = 1L << 2, HighCardJ = 1L << 3, HighCardT = 1L << 4, HighCard9 = 1L << 5, HighCard8 = 1L << 6, HighCard72 = 1L << 7,
        SecondCardK = 1L << 8, SecondCardQ = 1L << 9, SecondCardJ = 1L << 10, SecondCardT = 1L << 11, SecondCard9 = 1L << 12, SecondCard8 = 1L << 13, SecondCard72 = 1L << 14,
        FiveFlushCardOnBoard = 1L << 15, FourFlushCardsOnBoard = 1L << 16, ThirdCardToFlush = 1L << 17,
        StraightOnBoard = 1L << 18, FourCardInRowWith1Gap = 1L << 19, FourCardsInARow = 1L << 20,
        xxyyz = 1L << 21, xxxyz = 1L << 22, xxxyy = 1L << 23, xxxxy = 1L << 24,
        RiverCardA = 1L << 25, RiverCardK = 1L << 26, RiverCardQ = 1L << 27, RiverCardJ = 1L << 28, RiverCardT = 1L << 29, RiverCard9 = 1L << 30, RiverCard8 = 1L << 31, RiverCard72 = 1L << 32,
        RiverIsOvercard = 1L << 33
    }

    public struct CaseOpp
    {
        public bool Case;
        public bool Opp;
    }

    public enum PairTypes
    {
        TopPair, MiddlePair, LowPair, OverPair, PocketMiddlePair, PocketLowPair
    }

    public class DrawEvaluationResult
    {
        public bool FlushDraw, Backdoor, AhighInFDro, StraightDraw, Gutshot;
        public int GutshotOut;
    }

    public class HighCardEvalRes
    {
        public bool IsHighCard, TwoOvercards, OneOvercards, NoOvercards;
        public Card HighCard;
    }

    public class PairEvalRes
    {
        public bool IsPair;
        public PairTypes PairType;
        public int KickerIndex;
    }

    public interface IDrawEvaluate
    {
        DrawEvaluationResult Evaluate();
    }

    public interface IHightCardEvaluate
    {
        HighCardEvalRes Evaluate();
    }

    public interface IPairEvaluate
    {
        PairEvalRes GetPairType();
    }
}
