/*
 * Turns raw hand facts into stat categories. The count of players who saw the flop becomes a
 * bucket, and a preflop action stamp, a string of F, X, C and R letters, becomes the situation the
 * player faces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Poker
{
  public static class PlayersCountOnFlopHelper
  {
    /// <summary>
    /// One player is grouped with two, and negative counts throw.
    /// </summary>
    public static PlayersCountOnFlop ToPlayersCountOnFlop(int playersCount)
    {
      switch (playersCount)
      {
        case 0:
          return PlayersCountOnFlop.None;
        case 1:
        case 2:
          return PlayersCountOnFlop.Two;
        case 3:
          return PlayersCountOnFlop.Three;
        default:
          return playersCount >= 4
              ? PlayersCountOnFlop.FourOrMore
              : throw new InvalidOperationException(String.Format("playersCount on street can't be {0}", playersCount));
      }
    }
  }

  public static class PreflopActionFacingHelper
  {
    public static readonly List<PreflopActionFacing> AllPreflopActionFacingExceptOther = EnumHelper.GetValues<PreflopActionFacing>().NotEqual(PreflopActionFacing.Other).ToList();

    /// <summary>
    /// The checks run in order on the stamp with its folds removed: 'FFC' becomes 'C', which is one
    /// limper. The all-X test must come before X is rewritten as C, so 'XC' becomes 'CC', two or
    /// more limpers. 'FRFC' gives 'RC', raise and one call, which is matched before the general
    /// raise-then-calls rule that catches 'RCC'. 'RR' is two raises, and 'RRC' falls through to
    /// Other.
    /// </summary>
    public static PreflopActionFacing ActionStampToPreflopActionFacing(String actionStamp)
    {
      if (String.IsNullOrWhiteSpace(actionStamp))
        return PreflopActionFacing.Unopened;

      if (actionStamp.CountOf('F') == actionStamp.Length)
        return PreflopActionFacing.Unopened;

      actionStamp = actionStamp.Remove("F");

      if (actionStamp.CountOf('X') == actionStamp.Length)
        return PreflopActionFacing.BlindPostersOutOfQueue;

      if (actionStamp == "C")
        return PreflopActionFacing.OneLimper;

      actionStamp = actionStamp.Replace("X", "C");

      if (actionStamp.CountOf('C') == actionStamp.Length)
        return PreflopActionFacing.TwoOrMoreLimpers;

      if (actionStamp == "R")
        return PreflopActionFacing.OneRaise;

      if (actionStamp == "RC")
        return PreflopActionFacing.RaiseAndOneCall;

      if (actionStamp.StartsWith("R") && actionStamp.CountOf('C') == actionStamp.Length - 1)
        return PreflopActionFacing.RaiseAndTwoOrMoreCalls;

      if (actionStamp == "RR")
        return PreflopActionFacing.TwoRaises;

      return PreflopActionFacing.Other;
    }
  }
}
