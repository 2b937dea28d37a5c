using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Poker
{
  /// <summary>
  /// A player's preflop action sequence; names are the action stamps (F, X, C, R). Packed in 5 bits.
  /// </summary>
  public enum PreflopActionRows
  {
    None = 0, F, X, C, CF, CC, CR, CRF, CRC, R, RF, RC, RR, RRF, RRC, XR, XRF, XRC, Other
  }

  /// <summary>
  /// A player's action sequence on one postflop street; names are the action stamps (F, X, C, B, R). Packed in 6 bits.
  /// </summary>
  public enum PostflopActionRows
  {
    None = 0, F, X, C, B, R, XF, XC, XR, XRF, XRC, XRR, XCF, XCC, XCR, BF, BC, BR, BRF, BRC, CF, CC, CR, RF, RC, RR, Other
  }

  public static class ActionRowsHelper
  {
    public static readonly List<PreflopActionRows> AvailablePreflopRowsExceptNone = Enum.GetValues(typeof(PreflopActionRows)).Cast<PreflopActionRows>().Where(x => x != PreflopActionRows.None).ToList();

    public static readonly List<PostflopActionRows> AvailablePostflopRowsExceptNone = Enum.GetValues(typeof(PostflopActionRows)).Cast<PostflopActionRows>().Where(x => x != PostflopActionRows.None).ToList();

    /// <summary>
    /// No stamp gives None; a sequence without its own row gives Other.
    /// </summary>
    public static PreflopActionRows ToPreflopActionRow(string actionStamp) => ToRow(actionStamp, PreflopActionRows.None, PreflopActionRows.Other);

    public static PostflopActionRows ToPostflopActionRow(string actionStamp) => ToRow(actionStamp, PostflopActionRows.None, PostflopActionRows.Other);

    private static T ToRow<T>(string actionStamp, T none, T other) where T : struct
    {
      if (string.IsNullOrEmpty(actionStamp))
        return none;
      return actionStamp.All(char.IsUpper) && Enum.TryParse(actionStamp, out T row) && !row.Equals(none) ? row : other;
    }

    /// <summary>
    /// "RC" gives "Raise-Call"; a name that is no stamp (None, Other) is returned as it is.
    /// </summary>
    public static string ActionStampToFullActionsString(this string actionStamp)
    {
      var actions = new List<string>();
      foreach (var c in actionStamp)
      {
        switch (c)
        {
          case 'F': actions.Add(ActionTypes.Fold.ToLongAbbr()); break;
          case 'X': actions.Add(ActionTypes.Check.ToLongAbbr()); break;
          case 'C': actions.Add(ActionTypes.Call.ToLongAbbr()); break;
          case 'B': actions.Add(ActionTypes.Bet.ToLongAbbr()); break;
          case 'R': actions.Add(ActionTypes.Raise.ToLongAbbr()); break;
          default: return actionStamp;
        }
      }
      return string.Join("-", actions);
    }
  }
}
