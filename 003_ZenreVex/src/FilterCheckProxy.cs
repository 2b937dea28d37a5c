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
		public List<ushort> BoardGroupsShortIds;

		public List<StreetInFilter> StreetActions;
		public ActionTypes? LastHerosActionTypeInFilter;

		public List<BetSizingOption> BetSizingOptions;

		public Positions PlayersPosition;

		public Streets? LastActionStreet;
		public Streets? LastHandSrengthStreet;
		public Streets? LastStreet;

		public bool RequireKnownHand;
		public bool VsHeroFilter;
		public bool IsEmptyPreflopRange;
		public bool IsJustFullPreflopRange;
		public bool IsFullPreflopRange;
		public BitArray PreflopRangeMask;
		public HandStrengthFilter HandStregthInFilter;
		public HandStrengthProxy HandStrengthProxy;
		public bool HasHandStrengthConditions;

		/// <summary>
		/// A null LastActionStreet counts as not preflop.
		/// </summary>
		public bool IsPreflopFilter { get => LastActionStreet != null && LastActionStreet == Streets.Preflop; }
		public bool UsesPlayersIds;

	}
}
