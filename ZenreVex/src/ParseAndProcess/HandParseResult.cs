using System;
using System.Collections.Generic;
using System.Text;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// What a parser reads from one hand history; null means the history did not say.
    /// </summary>
    public class HandParseResult
    {
        public HandParseResult(Rooms room, StringBuilder hh)
        {
            Room = room;
            HhFormatRoom = room;
            Hh = hh;
        }

        public Rooms Room;
        public Rooms HhFormatRoom;
        public StringBuilder Hh;
        public long GameNumber;
        public DateTime? DatePlayed;
        public Currencies? Currency;
        public bool? IsTourney, IsZoom, IsOmaha, IsCap, IsLimit, IsPotLimit, IsAnonimousTable, ContainsRunItTwice;
        public bool IsCash => IsTourney != true;
        public string TableName, HeroName, RunItTwiceFirstBoard, RunItTwiceSecondBoard;
        public int? TableNumber, TableSize, ButtonSeatNmb;
        public double? Ante, SBAmount, BBAmount, Rake;
        public TournamentInfoParsed TournamentInfo = new TournamentInfoParsed();
        public List<PlayerParsedData> PlayersParseData = new List<PlayerParsedData>();
        public List<StreetParsedData> StreetsParseData = new List<StreetParsedData>();
        public HhConverters? Converter;

        /// <summary>
        /// Opens the street after the last one (or the given one) with its new board cards, e.g. "7s4c4h" for the flop.
        /// </summary>
        public StreetParsedData AddNextStreet(string cards, Streets? street = null)
        {
            var last = StreetsParseData.Count > 0 ? StreetsParseData[StreetsParseData.Count - 1].Street : (Streets?)null;
            var data = new StreetParsedData
            {
                Street = street ?? (last == null ? Streets.Preflop : last.Value.NextStreet() ?? Streets.River),
                Cards = string.IsNullOrEmpty(cards) ? null : cards.GetCards()
            };
            StreetsParseData.Add(data);
            return data;
        }

        /// <summary>
        /// A table name converted by Planet Converter starts with the abbreviation of the room it came from.
        /// </summary>
        public void CheckPlanetConverter()
        {
            var room = PlanetConverterHelper.ReadRoomConvertedFrom(TableName);
            if (room == null)
                return;
            Room = room.Value;
            Converter = HhConverters.PlanetConverter;
        }
    }

    public class HandLightParseResult
    {
        public HandLightParseResult(Rooms room, StringBuilder hh)
        {
            Room = room;
            HH = hh;
        }

        public Rooms Room;
        public StringBuilder HH;
        public long GameNumber;
        public DateTime? DatePlayed;
        public List<PlayerLightParseData> PlayersParseData = new List<PlayerLightParseData>();
    }

    public class PlayerLightParseData
    {
        public string Nickname;
        public bool HadVpipOpp, DidVpip, HadLimpOpp, DidLimp, DidPfr;
    }

    public class PlayerParsedData
    {
        public int SeatNmb;
        public string Nickname;
        public double Stacksize;
        public bool? IsSittingOut;
        public bool IsHero;
        public PocketCards PocketCards;
        public bool? PostedSmallBlind, PostedBigBlind;
        public bool PostedSmallBlindOutOfQueue, PostedBigBlindOutOfQueue;
        public double ReturnedBet;
        public double PotWonAtSd;
        public double? AmountWon;
        public PlayerTournamentInfoParseData TournamentInfo = new PlayerTournamentInfoParseData();

        public override string ToString() => SeatNmb + ": " + Nickname;
    }

    public class PlayerTournamentInfoParseData
    {
        public int? Place;
        public bool? LeftTournament, DidRebuy, DidDoubleRebuy;
        public double? RebuyAmount, Prize, Bounty;

        public void AddPrize(double prize) => Prize = (Prize ?? 0) + prize;

        public void AddBounty(double bounty) => Bounty = (Bounty ?? 0) + bounty;
    }

    public class TournamentInfoParsed
    {
        public int? TournamentId;
        public Currencies? Currency;
        public double? BuyIn, Rake, Bounty;
        public bool? HasBounty, IsShootout, IsFreeroll, IsDoubleOrNothing, IsSpinNGo;
        public TournamentSpeedTypes? SpeedType;
        public SpecialTournamentInfo SpecialTournamentInfo;
    }

    public class ActionParsedData
    {
        public string Nickname;
        public ActionTypes? Type;
        public double Amount;
        public bool? IsAllin;

        public override string ToString() => Nickname + " " + Type + " " + Amount;
    }

    public class StreetParsedData
    {
        public Streets Street;
        /// <summary>
        /// The board cards this street adds: three on the flop, one later, null preflop.
        /// </summary>
        public List<Card> Cards;
        public List<ActionParsedData> Actions = new List<ActionParsedData>();

        public void AddAction(ActionParsedData action) => Actions.Add(action);
    }

    public class CurrentActionData
    {
        public PlayerInHand Player;
        public double Stacksize;
        public double BetAmount;
        public double InitialStacksizeOnStreet;
    }
}
