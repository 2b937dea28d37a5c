using System;
using ZenreVex.Common;
using ZenreVex.Hud;

namespace ZenreVex.Poker
{
  /// <summary>
  /// Stored in the database and in bit fields (4 and 7 bits) as numbers: never renumber.
  /// </summary>
  public enum Rooms
  {
    [Name("PokerStars"), Abbreviation("PS"), ClassName("PokerStarsTableFrameClass"), Supported, RoomsPriority(RoomsPriority.High),
     SideSoftware(SideSoftware.StarsHelper, SideSoftware.SessionLord, SideSoftware.StarsCaption)]
    PokerStars = 0,
    [Name("888poker"), Abbreviation("888"), Supported, RoomsPriority(RoomsPriority.Normal), SideSoftware(SideSoftware.PacificCaption, SideSoftware.PacificCaption2)]
    Pacific = 1,
    [Name("PartyPoker"), Abbreviation("PP"), Supported, RoomsPriority(RoomsPriority.Normal), SideSoftware(SideSoftware.PartyCaption)]
    PartyPoker = 2,
    [Name("iPoker"), Abbreviation("IP"), Supported, RoomsPriority(RoomsPriority.Normal), SideSoftware(SideSoftware.IPokerTools)]
    IPoker = 3,
    [Name("Winamax"), Abbreviation("WM"), Supported, RoomsPriority(RoomsPriority.Normal)]
    Winamax = 4,
    [Name("Winning Poker Network"), Abbreviation("WPN"), Supported, RoomsPriority(RoomsPriority.Normal), SideSoftware(SideSoftware.WPNTools)]
    WinningPokerNetwork = 5,
    [Name("Microgaming"), Abbreviation("MPN"), RoomsPriority(RoomsPriority.Low), HhConverters(HhConverters.PlanetConverter), SideSoftware(SideSoftware.MPNTools)]
    Microgaming = 6,
    [Name("Unrecognized"), Abbreviation("UN"), RoomsPriority(RoomsPriority.Low)]
    Unrecognized = 7,
    [Name("All rooms"), Abbreviation("ALL"), RoomsPriority(RoomsPriority.Low)]
    AllRooms = 8
  }

  public enum RoomsPriority
  {
    Low = 0,
    Normal = 1,
    High = 2
  }

  /// <summary>
  /// A postflop value is the number of board cards dealt by then.
  /// </summary>
  public enum Streets
  {
    Preflop = 0,
    Flop = 3,
    Turn = 4,
    River = 5
  }

  /// <summary>
  /// One bit per seat counted back from BB: BB = 1, SB = 2, BTN = 4 ... UTG = 512.
  /// </summary>
  [Flags]
  public enum Positions
  {
    Undefined = 0,
    None = 0,
    NONE = 0,
    Default = 0,
    BB = 1,
    SB = 2,
    BTN = 4,
    CO = 8,
    MP2 = 16,
    MP1 = 32,
    MP = 64,
    UTG2 = 128,
    UTG1 = 256,
    UTG = 512
  }

  /// <summary>
  /// Packed in 3 bits.
  /// </summary>
  public enum Currencies
  {
    Unknown = 0,
    Dollar = 1,
    USD = Dollar,
    Euro = 2,
    Pound = 3,
    PlayMoney = 4,
    Points = 5,
    Chips = 6
  }

  /// <summary>
  /// Packed in 3 bits; None until an action is classified.
  /// </summary>
  public enum ActionTypes
  {
    None = 0,
    Fold = 1,
    Check = 2,
    Call = 3,
    Bet = 4,
    Raise = 5,
    AllIn = 6
  }

  public enum Suits
  {
    Clubs = 0,
    Diamonds = 1,
    Hearts = 2,
    Spades = 3
  }

  public enum HandStage
  {
    Preflop = 0,
    Postflop = 1
  }

  /// <summary>
  /// Packed in 2 bits.
  /// </summary>
  public enum TournamentSpeedTypes
  {
    Regular = 0,
    Turbo = 1,
    SuperTurbo = 2
  }

  public enum HhConverters
  {
    [Name("Planet Converter")]
    PlanetConverter = 0
  }

  /// <summary>
  /// Packed in 4 bits.
  /// </summary>
  public enum PreflopActionFacing
  {
    Unopened = 0,
    BlindPostersOutOfQueue = 1,
    OneLimper = 2,
    TwoOrMoreLimpers = 3,
    OneRaise = 4,
    RaiseAndOneCall = 5,
    RaiseAndTwoOrMoreCalls = 6,
    TwoRaises = 7,
    Other = 8,
    AllFoldedToBB = 9
  }

  /// <summary>
  /// Packed in 2 bits.
  /// </summary>
  public enum PlayersCountOnFlop
  {
    None = 0,
    Two = 1,
    Three = 2,
    FourOrMore = 3
  }

  /// <summary>
  /// Ordered from the weakest made hand to the strongest.
  /// </summary>
  public enum PokerHands
  {
    HighCard = 0,
    Pair = 1,
    TwoPairs = 2,
    ThreeOfAKind = 3,
    Straight = 4,
    Flush = 5,
    FullHouse = 6,
    Quads = 7,
    StraightFlush = 8
  }

  public static class PokerHandsExtensions
  {
    public static bool MoreOrEqualThen(this PokerHands hand, PokerHands other) => hand >= other;

    public static bool LessThen(this PokerHands hand, PokerHands other) => hand < other;
  }
}
