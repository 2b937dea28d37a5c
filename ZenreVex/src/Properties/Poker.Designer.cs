// Strongly-typed access to Poker.resx, in the Visual Studio designer's form.
namespace ZenreVex.Properties
{
    using System.Globalization;
    using System.Resources;

    public class Poker
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ?? (resourceManager = new ResourceManager("ZenreVex.src.Properties.Poker", typeof(Poker).Assembly));

        public static CultureInfo Culture { get; set; }

        public static string GameType => ResourceManager.GetString("GameType", Culture);

        public static string TournamentType => ResourceManager.GetString("TournamentType", Culture);

        public static string AllHands => ResourceManager.GetString("AllHands", Culture);

        public static string AllInStreet => ResourceManager.GetString("AllInStreet", Culture);

        public static string AllinEV => ResourceManager.GetString("AllinEV", Culture);

        public static string BigBlindSize => ResourceManager.GetString("BigBlindSize", Culture);

        public static string BiggestWins => ResourceManager.GetString("BiggestWins", Culture);

        public static string BiggetstLosses => ResourceManager.GetString("BiggetstLosses", Culture);

        public static string BlindPostersOutOfQueue => ResourceManager.GetString("BlindPostersOutOfQueue", Culture);

        public static string BuyIn => ResourceManager.GetString("BuyIn", Culture);

        public static string BuyIns => ResourceManager.GetString("BuyIns", Culture);

        public static string CurrentSessionLengthMinutes => ResourceManager.GetString("CurrentSessionLengthMinutes", Culture);

        public static string DistanceToFish => ResourceManager.GetString("DistanceToFish", Culture);

        public static string FirstRaiserPositionLower => ResourceManager.GetString("FirstRaiserPositionLower", Culture);

        public static string FishCount => ResourceManager.GetString("FishCount", Culture);

        public static string FishVpip => ResourceManager.GetString("FishVpip", Culture);

        public static string Flop => ResourceManager.GetString("Flop", Culture);

        public static string Graphs => ResourceManager.GetString("Graphs", Culture);

        public static string Hand => ResourceManager.GetString("Hand", Culture);

        public static string HandsExported => ResourceManager.GetString("HandsExported", Culture);

        public static string HasBounty => ResourceManager.GetString("HasBounty", Culture);

        public static string InitialTrnyStacksizeInBb => ResourceManager.GetString("InitialTrnyStacksizeInBb", Culture);

        public static string IsCap => ResourceManager.GetString("IsCap", Culture);

        public static string IsHoldem => ResourceManager.GetString("IsHoldem", Culture);

        public static string IsInPositionFlop => ResourceManager.GetString("IsInPositionFlop", Culture);

        public static string IsLimit => ResourceManager.GetString("IsLimit", Culture);

        public static string IsNoLimit => ResourceManager.GetString("IsNoLimit", Culture);

        public static string IsOmaha => ResourceManager.GetString("IsOmaha", Culture);

        public static string IsOutOfPositionOnFlop => ResourceManager.GetString("IsOutOfPositionOnFlop", Culture);

        public static string IsPotLimit => ResourceManager.GetString("IsPotLimit", Culture);

        public static string IsZoom => ResourceManager.GetString("IsZoom", Culture);

        public static string LastStreet => ResourceManager.GetString("LastStreet", Culture);

        public static string LastTournaments => ResourceManager.GetString("LastTournaments", Culture);

        public static string NetWon => ResourceManager.GetString("NetWon", Culture);

        public static string NumberOfFishes => ResourceManager.GetString("NumberOfFishes", Culture);

        public static string NumberOfTables => ResourceManager.GetString("NumberOfTables", Culture);

        public static string Opportunities => ResourceManager.GetString("Opportunities", Culture);

        public static string Player => ResourceManager.GetString("Player", Culture);

        public static string PlayersCountOnFlop => ResourceManager.GetString("PlayersCountOnFlop", Culture);

        public static string PlayersInHand => ResourceManager.GetString("PlayersInHand", Culture);

        public static string Position => ResourceManager.GetString("Position", Culture);

        public static string Positions => ResourceManager.GetString("Positions", Culture);

        public static string PositionsFullRing => ResourceManager.GetString("PositionsFullRing", Culture);

        public static string Preflop => ResourceManager.GetString("Preflop", Culture);

        public static string PreflopActionFacing => ResourceManager.GetString("PreflopActionFacing", Culture);

        public static string Rebuys => ResourceManager.GetString("Rebuys", Culture);

        public static string Results => ResourceManager.GetString("Results", Culture);

        public static string River => ResourceManager.GetString("River", Culture);

        public static string Room => ResourceManager.GetString("Room", Culture);

        public static string Rooms => ResourceManager.GetString("Rooms", Culture);

        public static string Stacksize => ResourceManager.GetString("Stacksize", Culture);

        public static string Stacksizes => ResourceManager.GetString("Stacksizes", Culture);

        public static string TableSize => ResourceManager.GetString("TableSize", Culture);

        public static string TotalPlayerInTrny => ResourceManager.GetString("TotalPlayerInTrny", Culture);

        public static string Tournament => ResourceManager.GetString("Tournament", Culture);

        public static string Tournaments => ResourceManager.GetString("Tournaments", Culture);

        public static string Turn => ResourceManager.GetString("Turn", Culture);

        public static string UnknownBuyin => ResourceManager.GetString("UnknownBuyin", Culture);

        public static string WentToShowdown => ResourceManager.GetString("WentToShowdown", Culture);

        public static string WonAtSD => ResourceManager.GetString("WonAtSD", Culture);

        public static string WonHand => ResourceManager.GetString("WonHand", Culture);

        public static string WonWithoutSD => ResourceManager.GetString("WonWithoutSD", Culture);
    }
}
