// Strongly-typed access to HandStrengths.resx, in the Visual Studio designer's form.
namespace ZenreVex.Properties
{
    using System.Globalization;
    using System.Resources;

    public class HandStrengths
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ?? (resourceManager = new ResourceManager("ZenreVex.src.Properties.HandStrengths", typeof(HandStrengths).Assembly));

        public static CultureInfo Culture { get; set; }

        public static string AllFourCardsInRow => ResourceManager.GetString("AllFourCardsInRow", Culture);

        public static string AllFourCardsInRowWithGap => ResourceManager.GetString("AllFourCardsInRowWithGap", Culture);

        public static string AllFourCardsOfOneSuit => ResourceManager.GetString("AllFourCardsOfOneSuit", Culture);

        public static string AllThreeCardsInARow => ResourceManager.GetString("AllThreeCardsInARow", Culture);

        public static string AllThreeCardsOfDifferrentSuit => ResourceManager.GetString("AllThreeCardsOfDifferrentSuit", Culture);

        public static string AllThreeCardsOfOneSuit => ResourceManager.GetString("AllThreeCardsOfOneSuit", Culture);

        public static string AnyTwoCardsAreConnected => ResourceManager.GetString("AnyTwoCardsAreConnected", Culture);

        public static string AtLeast2CardsWith1Gap => ResourceManager.GetString("AtLeast2CardsWith1Gap", Culture);

        public static string BD => ResourceManager.GetString("BD", Culture);

        public static string BoardPairedAboveThirdCard => ResourceManager.GetString("BoardPairedAboveThirdCard", Culture);

        public static string BoardPairedBelowThirdCard => ResourceManager.GetString("BoardPairedBelowThirdCard", Culture);

        public static string CardsAreInARow1Gap => ResourceManager.GetString("CardsAreInARow1Gap", Culture);

        public static string CardsAreInARow2Gap => ResourceManager.GetString("CardsAreInARow2Gap", Culture);

        public static string ExactlyTwoCardsOfOneSuit => ResourceManager.GetString("ExactlyTwoCardsOfOneSuit", Culture);

        public static string FD => ResourceManager.GetString("FD", Culture);

        public static string FiveFlushCardOnBoard => ResourceManager.GetString("FiveFlushCardOnBoard", Culture);

        public static string Flop => ResourceManager.GetString("Flop", Culture);

        public static string FlopBoard => ResourceManager.GetString("FlopBoard", Culture);

        public static string FlushMade => ResourceManager.GetString("FlushMade", Culture);

        public static string FourCardInRowWith1Gap => ResourceManager.GetString("FourCardInRowWith1Gap", Culture);

        public static string FourCardsInARow => ResourceManager.GetString("FourCardsInARow", Culture);

        public static string FourDifferentSuitOnBoard => ResourceManager.GetString("FourDifferentSuitOnBoard", Culture);

        public static string FourFlushCardsOnBoard => ResourceManager.GetString("FourFlushCardsOnBoard", Culture);

        public static string FullHouseOrQuads => ResourceManager.GetString("FullHouseOrQuads", Culture);

        public static string Gutshot => ResourceManager.GetString("Gutshot", Culture);

        public static string HighCard => ResourceManager.GetString("HighCard", Culture);

        public static string HighCard72 => ResourceManager.GetString("HighCard72", Culture);

        public static string HighCard8 => ResourceManager.GetString("HighCard8", Culture);

        public static string HighCard9 => ResourceManager.GetString("HighCard9", Culture);

        public static string HighCardA => ResourceManager.GetString("HighCardA", Culture);

        public static string HighCardJ => ResourceManager.GetString("HighCardJ", Culture);

        public static string HighCardJT => ResourceManager.GetString("HighCardJT", Culture);

        public static string HighCardK => ResourceManager.GetString("HighCardK", Culture);

        public static string HighCardQ => ResourceManager.GetString("HighCardQ", Culture);

        public static string HighCardT => ResourceManager.GetString("HighCardT", Culture);

        public static string Journey => ResourceManager.GetString("Journey", Culture);

        public static string LowPair => ResourceManager.GetString("LowPair", Culture);

        public static string MadeHand => ResourceManager.GetString("MadeHand", Culture);

        public static string MiddlePair => ResourceManager.GetString("MiddlePair", Culture);

        public static string NFD => ResourceManager.GetString("NFD", Culture);

        public static string NoOvercards => ResourceManager.GetString("NoOvercards", Culture);

        public static string None => ResourceManager.GetString("None", Culture);

        public static string OESD => ResourceManager.GetString("OESD", Culture);

        public static string OneOvercard => ResourceManager.GetString("OneOvercard", Culture);

        public static string OrCaps => ResourceManager.GetString("OrCaps", Culture);

        public static string OverPair => ResourceManager.GetString("OverPair", Culture);

        public static string PocketLowPair => ResourceManager.GetString("PocketLowPair", Culture);

        public static string PocketMiddlePair => ResourceManager.GetString("PocketMiddlePair", Culture);

        public static string River => ResourceManager.GetString("River", Culture);

        public static string RiverBoard => ResourceManager.GetString("RiverBoard", Culture);

        public static string RiverCard72 => ResourceManager.GetString("RiverCard72", Culture);

        public static string RiverCard8 => ResourceManager.GetString("RiverCard8", Culture);

        public static string RiverCard9 => ResourceManager.GetString("RiverCard9", Culture);

        public static string RiverCardA => ResourceManager.GetString("RiverCardA", Culture);

        public static string RiverCardJ => ResourceManager.GetString("RiverCardJ", Culture);

        public static string RiverCardK => ResourceManager.GetString("RiverCardK", Culture);

        public static string RiverCardQ => ResourceManager.GetString("RiverCardQ", Culture);

        public static string RiverCardT => ResourceManager.GetString("RiverCardT", Culture);

        public static string RiverIsOvercard => ResourceManager.GetString("RiverIsOvercard", Culture);

        public static string SecondCard72 => ResourceManager.GetString("SecondCard72", Culture);

        public static string SecondCard8 => ResourceManager.GetString("SecondCard8", Culture);

        public static string SecondCard9 => ResourceManager.GetString("SecondCard9", Culture);

        public static string SecondCardJ => ResourceManager.GetString("SecondCardJ", Culture);

        public static string SecondCardK => ResourceManager.GetString("SecondCardK", Culture);

        public static string SecondCardQ => ResourceManager.GetString("SecondCardQ", Culture);

        public static string SecondCardT => ResourceManager.GetString("SecondCardT", Culture);

        public static string Set => ResourceManager.GetString("Set", Culture);

        public static string StraightMade => ResourceManager.GetString("StraightMade", Culture);

        public static string StraightOnBoard => ResourceManager.GetString("StraightOnBoard", Culture);

        public static string ThirdCard72 => ResourceManager.GetString("ThirdCard72", Culture);

        public static string ThirdCard8 => ResourceManager.GetString("ThirdCard8", Culture);

        public static string ThirdCard9 => ResourceManager.GetString("ThirdCard9", Culture);

        public static string ThirdCardJ => ResourceManager.GetString("ThirdCardJ", Culture);

        public static string ThirdCardQ => ResourceManager.GetString("ThirdCardQ", Culture);

        public static string ThirdCardT => ResourceManager.GetString("ThirdCardT", Culture);

        public static string ThirdCardToFlush => ResourceManager.GetString("ThirdCardToFlush", Culture);

        public static string ThreeOfKindOnBoard => ResourceManager.GetString("ThreeOfKindOnBoard", Culture);

        public static string ThreeOnBoard => ResourceManager.GetString("ThreeOnBoard", Culture);

        public static string TopPair => ResourceManager.GetString("TopPair", Culture);

        public static string TptkAJo => ResourceManager.GetString("TptkAJo", Culture);

        public static string TptkAK => ResourceManager.GetString("TptkAK", Culture);

        public static string TptkAQ => ResourceManager.GetString("TptkAQ", Culture);

        public static string Turn => ResourceManager.GetString("Turn", Culture);

        public static string TurnBoard => ResourceManager.GetString("TurnBoard", Culture);

        public static string TurnCard72 => ResourceManager.GetString("TurnCard72", Culture);

        public static string TurnCard8 => ResourceManager.GetString("TurnCard8", Culture);

        public static string TurnCard9 => ResourceManager.GetString("TurnCard9", Culture);

        public static string TurnCardA => ResourceManager.GetString("TurnCardA", Culture);

        public static string TurnCardJ => ResourceManager.GetString("TurnCardJ", Culture);

        public static string TurnCardK => ResourceManager.GetString("TurnCardK", Culture);

        public static string TurnCardQ => ResourceManager.GetString("TurnCardQ", Culture);

        public static string TurnCardT => ResourceManager.GetString("TurnCardT", Culture);

        public static string TurnIsAnOverCard => ResourceManager.GetString("TurnIsAnOverCard", Culture);

        public static string TurnIsTheThirdCardOfSuit => ResourceManager.GetString("TurnIsTheThirdCardOfSuit", Culture);

        public static string TwoCardsAreGapped => ResourceManager.GetString("TwoCardsAreGapped", Culture);

        public static string TwoDraws => ResourceManager.GetString("TwoDraws", Culture);

        public static string TwoOvercards => ResourceManager.GetString("TwoOvercards", Culture);

        public static string TwoPairOnBoard => ResourceManager.GetString("TwoPairOnBoard", Culture);

        public static string TwoPairPlus => ResourceManager.GetString("TwoPairPlus", Culture);

        public static string xxxx => ResourceManager.GetString("xxxx", Culture);

        public static string xxxxy => ResourceManager.GetString("xxxxy", Culture);

        public static string xxxy => ResourceManager.GetString("xxxy", Culture);

        public static string xxxyy => ResourceManager.GetString("xxxyy", Culture);

        public static string xxxyz => ResourceManager.GetString("xxxyz", Culture);

        public static string xxyy => ResourceManager.GetString("xxyy", Culture);

        public static string xxyyz => ResourceManager.GetString("xxyyz", Culture);

        public static string xxyz => ResourceManager.GetString("xxyz", Culture);
    }
}
