/*
 * Turns a Filter into a FilterCheckProxy, a flattened form used when checking a hand against the
 * filter. Convert fills most fields in one object initializer. That includes the per-street case
 * and opportunity action rows. Only when the hand-strength card has conditions does it then build
 * a HandStrengthProxy. ToProxy and ToExpression walk the card's items recursively into an infix
 * boolean string over generated cell keys, recording each key's cell in a shared dictionary.
 */
using System.Linq;
using ZenreVex.Model;
using ZenreVex.Poker;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using static Common.LinqExtensions;

namespace ZenreVex
{
    /// <summary>
    /// Filter settings held in the form used when checking a hand against a filter.
    /// </summary>
    public class FilterCheckProxy
    {
		public Filter BaseFilter;

		public int FilterGroupId;
		public FilterGroup FilterGroup;
		public ushort FilterGroupShortId;
		public List<ushort> FilterGroupsShortIds;
		/// <summary>
		/// Convert leaves both short id lists empty and does not set the FilterGroup fields.
		/// </summary>
		public List<ushort> BoardGroupsShortIds;

		public List<StreetInFilter> StreetActions;
		public ActionTypes? LastHerosActionTypeInFilter;

		public List<BetSizingOption> BetSizingOptions;

		public Positions PlayersPosition;

		public Streets? LastActionStreet;
		/// <summary>
		/// Null when the filter has no hand-strength card.
		/// </summary>
		public Streets? LastHandSrengthStreet;
		/// <summary>
		/// Without a hand-strength card this is the last action street; otherwise it comes from
		/// filter.GetLastStreet().
		/// </summary>
		public Streets? LastStreet;

		/// <summary>
		/// Set by Convert when the preflop range is not full, or when the hand-strength proxy
		/// reports it needs known cards.
		/// </summary>
		public bool RequireKnownHand;
		public bool VsHeroFilter;
		public bool IsEmptyPreflopRange;
		/// <summary>
		/// True only for a full range whose hand-strength card is null or empty.
		/// </summary>
		public bool IsJustFullPreflopRange;
		public bool IsFullPreflopRange;
		public BitArray PreflopRangeMask;
		public HandStrengthFilter HandStregthInFilter;
		/// <summary>
		/// Null unless HasHandStrengthConditions is true.
		/// </summary>
		public HandStrengthProxy HandStrengthProxy;
		public bool HasHandStrengthConditions;

		/// <summary>
		/// A null LastActionStreet counts as not preflop.
		/// </summary>
		public bool IsPreflopFilter { get => LastActionStreet != null && LastActionStreet == Streets.Preflop; }
		public bool UsesPlayersIds;

	}
}

namespace ZenreVex
{
    public class FilterCheckProxyConverter
    {
        public FilterCheckProxy Convert(Filter filter)
        {
            var lastActionStreet = filter.GetLastActionsStreet();
            var hs = filter.HandStregth;
            var proxy = new FilterCheckProxy
            {
                BaseFilter = filter,
                LastActionStreet = lastActionStreet,
                LastHandSrengthStreet = hs.Card?.LastStreet(),
                LastStreet = hs.Card != null ? filter.GetLastStreet() : lastActionStreet,
                LastHerosActionTypeInFilter = filter.GetLastHerosActionInFilter(),
                PlayersPosition = filter.HandOptions.TryGetValue(HandOptionParameters.PlayersPosition, out var pos) ? (Positions)(int)pos : Positions.None,
                VsHeroFilter = filter.IsVsHeroFilter(),
                UsesPlayersIds = filter.GetAllActions().Any(x => x.PlayerId > 0),
                HandStregthInFilter = hs,
                IsFullPreflopRange = hs.IsFullPreflopRange,
                IsJustFullPreflopRange = hs.IsFullPreflopRange && (hs.Card == null || hs.Card.IsEmpty),
                IsEmptyPreflopRange = hs.PreflopRange.All(x => !x),
                PreflopRangeMask = new BitArray(hs.PreflopRange),
                HasHandStrengthConditions = hs.Card != null && !hs.Card.IsEmpty,
                FilterGroupsShortIds = new List<ushort>(),
                BoardGroupsShortIds = new List<ushort>(),
                StreetActions = filter.StreetsSorted().Where(x => !x.IsDefault()).Select(x =>
                {
                    // Rows without actions are dropped; LastPlayersActionIndex is -1 when no
                    // action in the row is the player's.
                    var rows = x.ActionRows.Where(r => r.Actions.Count > 0)
                        .Select(r => new ActionInFilterRow { Actions = r.Actions, LastPlayersActionIndex = r.Actions.FindLastIndex(a => a.IsPlayersAction) }).ToList();
                    // For a row of actions [a, P, b] with the player's action P at index 1, the
                    // opportunity row is [a, P]. CheckOppsIsNotRequired is also true when the
                    // street has no rows at all.
                    return new StreetInFilter
                    {
                        Street = x.Street,
                        IsLastStreet = x.Street == lastActionStreet,
                        HasAction = x.HasAction(),
                        StreetDetails = x.StreetDetails,
                        ActionsCase = rows,
                        // A row's opportunity ends at the player's last action; a row without one gives it only with its case.
                        ActionsOpp = rows.Select(r => r.LastPlayersActionIndex < 0 ? r
                            : new ActionInFilterRow { Actions = r.Actions.Take(r.LastPlayersActionIndex + 1).ToList(), LastPlayersActionIndex = r.LastPlayersActionIndex }).ToList(),
                        CheckOppsIsNotRequired = rows.All(r => r.LastPlayersActionIndex < 0)
                    };
                }).ToList()
            };
            if (proxy.HasHandStrengthConditions)
            {
                proxy.HandStrengthProxy = ToProxy(hs.Card);
                proxy.RequireKnownHand = proxy.HandStrengthProxy.RequiresKnowCards;
            }
            // The OR keeps a true value from the hand-strength proxy, and a non-full range forces
            // it true either way.
            proxy.RequireKnownHand |= !hs.IsFullPreflopRange;
            return proxy;
        }

        /// <summary>The card as an expression over cell keys ("K0K"...) with &&, ||, ! operators.</summary>
        public static HandStrengthProxy ToProxy(HandStrengthCard card)
        {
            var proxy = new HandStrengthProxy { Cells = new Dictionary<string, HandStrengthCardCell>() };
            proxy.Exression = ToExpression(card, proxy.Cells);
            // True for a bare "K0K", but false for a negated single cell such as "!K0K".
            proxy.IsSingleCellExpression = proxy.Cells.Count == 1 && proxy.Exression == proxy.Cells.Keys.First();
            return proxy;
        }

        /// <summary>
        /// The cells dictionary is shared across the recursion, so keys stay unique across nested
        /// cards. Keys are numbered by insertion order: K0K, K1K and so on.
        /// </summary>
        private static string ToExpression(HandStrengthCard card, Dictionary<string, HandStrengthCardCell> cells)
        {
            var parts = new List<string>();
            var operandBefore = false;
            foreach (var item in card.Items)
            {
                if (item is HandStrengthCardOperator op)
                {
                    // Any other operator value becomes a negation: "&& !" after an operand, or "!"
                    // at the start.
                    parts.Add(op.Operator switch
                    {
                        HandStrengthOperators.And => "&&",
                        HandStrengthOperators.Or => "||",
                        HandStrengthOperators.AndNot => "&& !",
                        HandStrengthOperators.OrNot => "|| !",
                        _ => operandBefore ? "&& !" : "!"
                    });
                    operandBefore = false;
                    continue;
                }
                // Two operands with no operator between them are joined with "||".
                if (operandBefore)
                    parts.Add("||");
                if (item is HandStrengthCard inner)
                    parts.Add("(" + ToExpression(inner, cells) + ")");
                else
                {
                    var key = "K" + cells.Count + "K";
                    cells[key] = (HandStrengthCardCell)item;
                    parts.Add(key);
                }
                operandBefore = true;
            }
            // Attaches each negation to its operand: cell, AndNot, cell gives "K0K && ! K1K"
            // before the Replace and "K0K && !K1K" after it.
            return string.Join(" ", parts).Replace("! ", "!");
        }
    }
}
