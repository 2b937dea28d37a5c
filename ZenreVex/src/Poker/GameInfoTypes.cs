/*
 * Holds the game-level descriptions used when hands are classified: a comparable stake level for
 * cash games and tournaments, a protobuf-serialized tournament record whose small settings are
 * packed into one long, and per-player tournament results built from parsed data.
 * TournamentInfo.DetectIsMtt reads a Hand and its players to decide whether the tournament is
 * multi-table, and caches that answer in the packed flags. It also records the hash of the first
 * table name it sees, so later hands can be compared against it.
 */
using System;
using System.Linq;
using ZenreVex.Common;
using Common;
using ZenreVex.Common.Providers;
using ZenreVex.ParseAndProcess;
using ProtoBuf;

namespace ZenreVex.Poker
{
  public class LimitInfo : IComparable<LimitInfo>, IComparable
  {
    public bool IsLimitCash;
    public bool IsNoLimitCash;
    public bool IsTourney;

    public int BbInCents;
    public int BuyInInCents;

    public int CompareTo(LimitInfo other)
    {
      return LimitValue().CompareTo(other.LimitValue());
    }

    /// <summary>
    /// Puts every game kind on one scale so that stakes of different kinds sort together. Limit
    /// cash divides the big blind by 2.5 (250 cents gives 100), no-limit uses the big blind as is,
    /// and tournaments divide the buy-in by 50 (5000 cents gives 100). Flags are checked in that
    /// order, so the first set flag wins. With no flag set it throws, and so do both CompareTo
    /// methods.
    /// </summary>
    public double LimitValue()
    {
      if (IsLimitCash)
        return BbInCents/2.5;

      if (IsNoLimitCash)
        return BbInCents;

      if (IsTourney)
        return BuyInInCents/50d;

      throw new InvalidOperationException("Can't get limit value");
    }

    public int CompareTo(object obj)
    {
      return CompareTo(obj.Cast<LimitInfo>());
    }

    public override string ToString()
    {
      if (IsTourney)
        return "Tourney " + BuyInInCents;

      if (IsLimitCash)
        return "Limit " + BuyInInCents;

      if (IsNoLimitCash)
        return "NL " + BbInCents;
      
      return "Undefined";
    }
  }

  [ProtoContract]
  public class TournamentInfo : IHasId
  {
    #region Properties

    [ProtoMember(1)] 
    public int Id { get; set; }

    [ProtoMember(2)] 
    public float? BuyIn;
    public double? RebuyAmount
    {
      get
      {
        var buyIn = BuyIn;
        if (buyIn == null)
          return null;

        return buyIn.Value;
      }
    }

    [ProtoMember(3)] 
    public float? Rake;
    [ProtoMember(4)] 
    public short InitialStacksize;
    /// <summary>
    /// This is double division, so a zero InitialBbAmount yields infinity or NaN rather than an
    /// exception.
    /// </summary>
    public double InitialStacksizeInBb => InitialStacksize/(double) InitialBbAmount;
    [ProtoMember(5)] 
    public int TotalPlayers;
    /// <summary>
    /// The value is stored offset by two: a two-seat table is packed as 0 and six seats as 4. A
    /// size below 2 passes a negative number to SetBits.
    /// </summary>
    public int TableSize
    {
      get { return (int) BitHelper.GetBits(BitData, 3, 2) + 2; }
      set { BitData = BitHelper.SetBits(BitData, value - 2, 3, 2); }
    }
    public TournamentSpeedTypes SpeedType
    {
      get { return (TournamentSpeedTypes)BitHelper.GetBits(BitData, 2, 0); }
      set { BitData = BitHelper.SetBits(BitData, (int)value, 2, 0); }
    }
    public bool HasBounty
    {
      get { return BitHelper.GetBoolFromBits(BitData, 9); }
      set { BitData = BitHelper.SetBool(BitData, 9, value); }
    }
    public int InitialBbAmount
    {
      get { return (int) BitHelper.GetBits(BitData, 9, 10); }
      set { BitData = BitHelper.SetBits(BitData, (short) value, 9, 10); }
    }
    public Currencies Currency
    {
      get { return (Currencies) BitHelper.GetBits(BitData, 3, 20); }
      set { BitData = BitHelper.SetBits(BitData, (int) value, 3, 20); }
    }
    public bool? IsMtt
    {
      get { return BitHelper.GetNullableBoolFromBits(BitData, 23); }
      set { BitData = BitHelper.SetNullableBool(BitData, value, 23); }
    }
    public bool IsDoubleOrNothing
    {
      get { return BitHelper.GetBoolFromBits(BitData, 25); }
      set { BitData = BitHelper.SetBool(BitData, 25, value); }
    }

    public bool IsOmaha
    {
      get { return BitHelper.GetBoolFromBits(BitData, 26); }
      set { BitData = BitHelper.SetBool(BitData, 26, value); }
    }

    public bool IsLimit
    {
      get { return BitHelper.GetBoolFromBits(BitData, 27); }
      set { BitData = BitHelper.SetBool(BitData, 27, value); }
    }

    /// <summary>
    /// This is the backing store for every packed property in this class, including Room. Each of
    /// those properties reads and writes its own bit range here, so a direct write to BitData
    /// changes all of them. Since this field is what gets serialized, the ranges must stay where
    /// they are.
    /// </summary>
    [ProtoMember(6)]
    public long BitData;

    [ProtoMember(7)] 
    public int TableIdHash;

    /// <summary>
    /// The getter reads the range given by (7, 28) first and falls back to the range given by (4,
    /// 5) when that is zero. The setter writes only the (7, 28) range.
    /// </summary>
    public Rooms Room
    {
      get
      {
        var name = BitHelper.GetBits(BitData, 7, 28);
        if (name != 0)
          return (Rooms)name;

        return (Rooms)BitHelper.GetBits(BitData, 4, 5);
      }
      set
      {
        BitData = BitHelper.SetBits(BitData, (int)value, 7, 28);
      }
    }
    #endregion

    /// <summary>
    /// Returns the cached answer when IsMtt is already set; otherwise it tries the evidence in
    /// order and caches any definite answer in IsMtt. A table number above 1, or a table name hash
    /// that differs from the first one recorded, means multi-table; a zero TableIdHash counts as
    /// not yet recorded. When nothing decides it returns null without caching, so a later hand can
    /// still settle it.
    /// </summary>
    public bool? DetectIsMtt(Hand hand)
    {
      if (IsMtt != null)
        return IsMtt;

      if (hand.TableNumber > 1)
      {
        IsMtt = true;
        return true;
      }

      var tableHash = hand.TableName.GetHashCode();
      if (TableIdHash==0)
      {
        TableIdHash = tableHash;
      }
      else if (TableIdHash != tableHash)
      {
        IsMtt = true;
        return true;
      }


      // The first departed player who matches either rule decides. A place above 11 means
      // multi-table, while a prize on PokerStars ends the check as not multi-table.
      foreach (var player in hand.Players.Where(x => x.TournamentInfo.LeftTournament))
      {
        if (player.TournamentInfo.Place > 11) //default sng has 10 players, but there can be some freerolls with more players
        {
          IsMtt = true;
          return true;
        }

        if (player.TournamentInfo.Prize > 0 && hand.Room == Rooms.PokerStars)
        {
          IsMtt = false;
          return false;
        }
      }

      if (hand.Players.Any(x => x.TournamentInfo.LeftTournament && x.TournamentInfo.Place > 11))
      {
        IsMtt = true;
        return true;
      }

      if (hand.TournamentInfo.SpecialTournamentInfo != null && hand.TournamentInfo.SpecialTournamentInfo.IsMtt)
      {
        IsMtt = true;
        return true;
      }

      // Double-or-nothing and Spin & Go hands count as single-table only after all the multi-table
      // checks above have failed.
      if (hand.TournamentInfo.IsDoubleOrNothing)
      {
        IsMtt = false;
        return false;
      }

      if (hand.IsSpinNGo)
      {
        IsMtt = false;
        return false;
      }

      return null;
    }
  }


  public class SpecialTournamentInfo
  {
    public string Name;
    public double BuyIn;
    public double Rake;
    public Currencies Currency;
    public bool IsMtt;
  }

  public class PlayerHandTournamentInfo
  {
    #region Construct

    /// <summary>
    /// Missing parsed values become false or zero, so a player with no parsed data reads as not
    /// rebuying, still in, and with no place, prize or bounty.
    /// </summary>
    public static PlayerHandTournamentInfo FromParsedData(PlayerTournamentInfoParseData data)
    {
      var info = new PlayerHandTournamentInfo();
      info.DidRebuy = data.DidRebuy ?? false;
      info.DidDoubleRebuy = data.DidDoubleRebuy ?? false;
      info.RebuyAmount = data.RebuyAmount ?? 0d;
      info.LeftTournament = data.LeftTournament ?? false;
      info.Place = data.Place ?? 0;
      info.Prize = data.Prize ?? 0d;
      info.Bounty = data.Bounty ?? 0d;

      return info;
    } 

    #endregion

    public bool DidRebuy { get; set; }

    public bool DidDoubleRebuy { get; set; }

    /// <summary>
    /// DidDoubleRebuy counts only when DidRebuy is also true, so a double rebuy flag on its own
    /// gives 0.
    /// </summary>
    public int RebuysCount
    {
      get
      {
        if (!DidRebuy)
          return 0;

        if (!DidDoubleRebuy)
          return 1;

        return 2;
      }
    }

    public double RebuyAmount { get; set; }

    public bool LeftTournament { get; set; }

    public int Place { get; set; }

    public double Prize { get; set; }

    public double Bounty { get; set; }
  }
}
