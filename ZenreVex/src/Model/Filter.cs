/*
 * Holds one hand filter: per-street action rows, a hand strength condition, numeric hand options,
 * hand and board group ids and bet sizing, stored as protobuf members 1 to 9. Most queries first
 * find the latest street whose options have actions, then derive other answers from it. When the
 * group or bet sizing lists are empty, defaults for that street come from the config singletons.
 * Street options are changed only by replacing a whole street through SetStreetOptions, which
 * keeps at most one entry per street. GetDescriptionView turns the same data into a WPF panel that
 * summarises the filter.
 */
using Common;
using HandEvaluator;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.Model.Interfaces;
using ZenreVex.Poker;
using ZenreVex.Properties;
using Newtonsoft.Json;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ZenreVex.Model
{
	[Serializable]
	[ProtoContract]
	public class Filter : MultiEntity, ICopyable<Filter>, IHasFiltersToImport
    {

	    [ProtoMember(1)]
		public List<StreetFilterOptions> Streets;

        [ProtoMember(2)]
		public List<int> GroupsIds;

        [ProtoMember(3)]
		public HandStrengthFilter HandStregth;

        [ProtoMember(4)]
		public Dictionary<HandOptionParameters, double> HandOptions;

        [ProtoMember(5)]
        public List<int> BoardGroupsIds;

        /// <summary>
        /// IsRequired makes protobuf-net write this flag even when it is false, instead of skipping
        /// it as a default value.
        /// </summary>
        [ProtoMember(6, IsRequired = true)]
		public bool BuildSecondDiagram;

        [ProtoMember(7)]
		public ConfigBetSizing BetSizing;

        [ProtoMember(8)]
        public bool IsStreetsOR;

        [ProtoMember(9)]
        public bool IsAutoDescriptionHidden;

        /// <summary>
        /// Taken from Workflow when the filter is built; when none is registered, ShortId stays 0.
        /// </summary>
        private FilterIdRepository _idRepo;
        /// <summary>
        /// A cached 0 counts as not yet fetched, so a repository that answers 0 is asked again on
        /// each read.
        /// </summary>
        private ushort _shortId;

        public Filter()
        {
            // Every collection and option object starts empty rather than null, so the query
            // methods below can be called on a fresh filter.
            Streets = new List<StreetFilterOptions>();
            GroupsIds = new List<int>();
            BoardGroupsIds = new List<int>();
            HandStregth = new HandStrengthFilter();
            HandOptions = new Dictionary<HandOptionParameters, double>();
            BetSizing = new ConfigBetSizing();
            _idRepo = Workflow.Get<FilterIdRepository>();
        }

        public ushort ShortId
        {
            get
            {
                if (_idRepo == null) return 0;
                if (_shortId == 0)
                    _shortId = _idRepo.GetShort(this.Id);
                return _shortId;
            }
        }

        public List<StreetFilterOptions> StreetsSorted()
        {
            // Streets keeps the order in which options were added, and SetStreetOptions appends at
            // the end, so callers that need street order use this sorted copy.
            return Streets.SortBy(x=>x.Street);
        }

        public bool IsPreflopFilter()
        {
            // True only when preflop is the latest street with actions, meaning no postflop street
            // has any.
            var lastActionsStreet = GetLastActionsStreet();
            return lastActionsStreet!=null && lastActionsStreet == ZenreVex.Poker.Streets.Preflop;
        }

	    public bool IsVsHeroFilter()
	    {
	        // Checks every action on every street; a single action carrying either hero key is
	        // enough.
	        return GetAllActions()
                .Any(x=>x.Pars.ContainsKey(ActionParameters.IsHeroByNickname) ||
                        x.Pars.ContainsKey(ActionParameters.IsHeroLeftInHand));
	    }

	    public bool IsLastPlayersActionRaise()
		{
			var lastActionsStreet = GetLastHerosActionInFilter();
			return lastActionsStreet != null && lastActionsStreet == ActionTypes.Raise;
		}

		public Streets? GetLastActionsStreet()
		{
            // Returns null when no street has actions. Otherwise returns the highest such street
            // by enum order, e.g. Preflop and Turn with actions gives Turn.
            if (!Streets.Contains(s => s.HasAction()))
            {
                return null;
            }

            return Streets.Where(s => s.HasAction()).Max(s => s.Street);
        }

	    public Streets? GetLastHandStrengthStreet()
	    {
	        // Null when the hand strength filter has no card condition.
	        return HandStregth.Card?.LastStreet();
	    }

		public Streets? GetLastStreet()
	    {
	        var lastAction = GetLastActionsStreet();
	        var lastCart = GetLastHandStrengthStreet();

	        if (!lastCart.HasValue && !lastAction.HasValue) return null;

            if (lastCart.HasValue && !lastAction.HasValue) return lastCart.Value;
	        if (!lastCart.HasValue) return lastAction.Value;

	        // Takes the later of the two streets, and the action street on a tie. For example,
	        // actions up to Turn and hand strength up to Flop give Turn.
	        return lastAction.Value >= lastCart.Value ? lastAction : lastCart;
	    }
		
		public StreetFilterOptions GetStreetOptions(Streets street)
		{
			// SingleOrDefault throws if two options share a street. SetStreetOptions prevents this
			// by removing before adding.
			return Streets.SingleOrDefault(x => x.Street == street);
		}

        public StreetFilterOptions GetOrCreateStreetOptions(Streets street)
        {
            StreetFilterOptions streetOptions = GetStreetOptions(street);
            if (streetOptions == null)
                SetStreetOptions(streetOptions = new StreetFilterOptions(street));

            return streetOptions;
        }

        public StreetFilterOptions SetStreetOptions(StreetFilterOptions streetOptions)
        {
            // Any existing options for this street are dropped first, so this replaces rather than
            // merges.
            Streets.Remove(x => x.Street == streetOptions.Street);
            Streets.Add(streetOptions);
            return streetOptions;
        }

		public IEnumerable<ActionInFilter> GetAllActions()
		{
			// Flattens street, then row, then action, in the stored street order rather than by
			// street.
			return Streets.Select(x1 => x1.ActionRows).SelectMany(streetActions => streetActions.Select(x1 =>x1.Actions).SelectMany(actions => actions));
		}

	    public IEnumerable<ActionInFilter> GetAllActions(Streets street)
	    {
            return Streets.Where(x=>x.Street == street).Select(x1 => x1.ActionRows).SelectMany(streetActions => streetActions.Select(x1 => x1.Actions).SelectMany(actions => actions));
        }

	    public IEnumerable<ActionInFilter> GetAllPostflopActions()
	    {
            // Same flattening as GetAllActions, with preflop left out.
            return Streets.Where(x => x.Street != ZenreVex.Poker.Streets.Preflop)
                .Select(x1 => x1.ActionRows)
                .SelectMany(streetActions =>
                    streetActions.Select(x1 => x1.Actions)
                        .SelectMany(actions => actions));
        }

        public void CopyFrom(Filter filter)
		{
			Name = filter.Name;
			Description = filter.Description;
			// Copies the lists and options, not their items: the two filters still share their
			// street options, hand strength and bet sizing objects afterwards.
			Streets = filter.Streets?.ToList();
			GroupsIds = filter.GroupsIds?.ToList();
			BoardGroupsIds = filter.BoardGroupsIds?.ToList();
			HandStregth = filter.HandStregth;
			HandOptions = filter.HandOptions?.ToDictionary(x => x.Key, x => x.Value);
            BetSizing = filter.BetSizing;
            BuildSecondDiagram = filter.BuildSecondDiagram;
            IsStreetsOR = filter.IsStreetsOR;
		}

	    public string GetHandOptionsDescription()
	    {
            return null;
	    }

		/// <summary>
		/// Only looks at the latest street with actions. Every action row there must end its player
		/// actions with the same type. For example, rows ending Raise and Raise give Raise, while
		/// Raise and Call give null. A row with no player action also gives null.
		/// </summary>
		public ActionTypes? GetLastHerosActionInFilter()
		{
			ActionTypes? actionType = null;

			Streets? street = GetLastActionsStreet();
			if (street != null)
				foreach (var actionRow in GetStreetOptions(street.Value).ActionRows.Select(x => x.Actions))
				{
                    // Scans from the end of the row, so later actions by other players do not hide
                    // the player's own last action.
                    var lastOrDefault = actionRow.LastOrDefault(x=>x.IsPlayersAction);
                    if (lastOrDefault == null)
						return null;

                    if (actionType != null && actionType.Value != lastOrDefault.Type)
					{
						return null;
					}

					actionType = lastOrDefault.Type;
				}

		    return actionType;
		}
		
		public bool IsHandOptionsDefault()
		{
			// The two hidden keys are ignored here, matching GetDescriptionView, which also leaves
			// them out of the hand details text.
			return HandOptions.Count==0 || HandOptions.Keys.All(
                x => x == HandOptionParameters.BBHiddenRight || x == HandOptionParameters.BuyInHiddenRight);
		}

	    public List<int> GetPostflopGroupsIds()
	    {
            // Explicit ids win. Otherwise a postflop last street, e.g. Flop, picks the configured
            // postflop groups for Flop, and preflop or no actions gives an empty list.
            if (GroupsIds?.Count > 0)
	            return GroupsIds;

	        var lastActionsStreet = GetLastActionsStreet();
            if (lastActionsStreet !=null && lastActionsStreet != ZenreVex.Poker.Streets.Preflop)
                return ConfigPostflopDiagram.I.GetPostflopGroups(lastActionsStreet.Value);

	        return new List<int>();
        }

	    public List<BetSizingOption> GetBetSizingOptions()
	    {
            if (BetSizing.BetSizingOptions.Count > 0)
	            return BetSizing.BetSizingOptions;

	        // A non-null result implies a street with actions was found, so the .Value on the
	        // street below cannot be reached with null.
	        var lastHerosActionInFilter = GetLastHerosActionInFilter();
	        if (lastHerosActionInFilter != null)
            {
	            var lastActionsStreet = GetLastActionsStreet();
	           return ConfigBetSizing.I.GetOptions(lastHerosActionInFilter.Value,
	                lastActionsStreet.Value.ToHandStage()).ToList();
            }

	        return new List<BetSizingOption>();
	    }

	    public List<int> GetBoardGroupIds()
	    {
            // Same fallback pattern as GetPostflopGroupsIds, using the board group lists of the
            // config for Flop, Turn or River.
            if (BoardGroupsIds.Count > 0)
	            return BoardGroupsIds;

	        var lastActionsStreet = GetLastActionsStreet();
            if (lastActionsStreet == null || lastActionsStreet == ZenreVex.Poker.Streets.Preflop)  return new List<int>();

	        if (lastActionsStreet == ZenreVex.Poker.Streets.Flop) return ConfigBoardGroups.I.FlopGroups;
	        if (lastActionsStreet == ZenreVex.Poker.Streets.Turn) return ConfigBoardGroups.I.TurnGroups;
	        if (lastActionsStreet == ZenreVex.Poker.Streets.River) return ConfigBoardGroups.I.RiverGroups;

            return new List<int>();
	    }

	    public IEnumerable<int> GetDependancyFilterIds()
	    {
	        // Collects the ids of filters referenced by stat ranges on any action, dropping null
	        // ranges. An id used by several actions appears several times.
	        return GetAllActions().SelectMany(x=>x.StatRanges).NotNull().Select(x=>x.FilterId);
	    }

	    public Filter SetActions(List<ActionInFilter> actions, Streets street)
	    {
            // Each overload replaces the whole street with new options and returns this, so calls
            // can be chained per street.
            SetStreetOptions(new StreetFilterOptions(street, actions));
	        return this;
	    }

	    public Filter SetActions(Streets street, params List<ActionInFilter>[] actionRows)
	    {
            SetStreetOptions(new StreetFilterOptions(street, actionRows));
            return this;
	    }

	    public Filter SetActions(Streets street, params ActionInFilter[] pars)
	    {
	        return SetActions(pars.ToList(), street);
	    }

	    public StackPanel GetDescriptionView()
		{
            var fonts = ConfigFilterDescription.I;
			var panel = new StackPanel() { Background = "#353535".ToBrush() };
			panel.AddTextBlock($"{Name}{(IsLocked?$" [{PackName}]":null)}")
				.WithFontOptions(fonts.FilterNameFont)
				.WithMargin(0, 0, 0, 10);

            // A locked filter shows only its name and pack when the pack is not purchased or its
            // auto description is hidden.
            if (IsLocked && (!LicenseProvider.IsPackPurchased(PackId) || IsAutoDescriptionHidden))
                return panel;

            // Only non-default streets are listed, in street order. Every street after preflop
            // gets an OR prefix when IsStreetsOR is set.
            foreach (var streetOptions in
				Streets.Where(x => !x.IsDefault()).ToList().SortBy(x => x.Street))
			{
				panel.AddTextBlock($"{(streetOptions.Street != ZenreVex.Poker.Streets.Preflop && IsStreetsOR? Properties.Common.OrCaps+ " ":null)}{streetOptions.Street}")
					.WithFontOptions(fonts.StreetFont);

				if (streetOptions.StreetDetails != null && !streetOptions.StreetDetails.IsDefault())
				{
					panel.AddTextBlock(fonts.Indent + streetOptions.StreetDetails.GetDescription().Replace("\n", "\n" + fonts.Indent))
					   .WithFontOptions(fonts.DetailsFont)
					   .WithMargin(0, fonts.LineGap, 0, 0);
				}

                var debug = panel.AddHorizontalStackPanel();
				foreach (var rows in streetOptions.ActionRows.Where(x=>!x.IsDefault()))
				{
				    // Puts an OR label before every non-default row that is not the first entry in
				    // ActionRows, so rows in one street read as alternatives.
				    if (rows != streetOptions.ActionRows.First())
				    {
                        debug.AddTextBlock(Properties.Common.OrCaps)
                            .WithFontOptions(fonts.OperatorsFont)
                            .WithMargin(20, 0, 20, 0)
                            .AlignToCenter();
                    }

				    var actionPanel = debug.AddChild(new TextBlock() {LineHeight = fonts.LineHeight, LineStackingStrategy = System.Windows.LineStackingStrategy.BlockLineHeight});
                    foreach (var action in rows.Actions)
					{
						// Every description inline gets its own line break, so each one sits on a
						// separate line in the block.
						foreach (var inline in action.GetDescriptionInlines())
						{
							actionPanel.Inlines.Add(inline);
						    actionPanel.Inlines.Add(new LineBreak());
                        }
					}
				}
			}

			if (!HandStregth.IsDefalut())
			{
				panel.AddTextBlock(Properties.Common.HandStrength.ToUpper())
					.WithFontOptions(fonts.TitleFont)
					.WithMargin(0, 2 * fonts.LineGap, 0, 0);

			    panel.AddChild(HandStregth.GetDescriptionView())
			        .WithMargin(0, fonts.LineGap,0,8);
			}
			
			if (!IsHandOptionsDefault())
			{
				panel.AddTextBlock(Properties.FilterEditor.HandDetails.ToUpper())
					 .WithFontOptions(fonts.TitleFont)
					 .WithMargin(0, 2 * fonts.LineGap, 0, 0);
				
				var tb = panel.AddTextBlock(null).WithMargin(0, 0, 0, 0);
                tb.LineStackingStrategy = System.Windows.LineStackingStrategy.BlockLineHeight;
                tb.LineHeight = fonts.LineHeight;

                // The position is stored as a double in HandOptions and is cast through int to the
                // enum. Positions.None suppresses the line.
                var position = (Positions)(int)HandOptions.GetValue(HandOptionParameters.PlayersPosition);
                if (position != Positions.None)
                {
                    tb.Inlines.Add(new Run($"{Properties.FilterEditor.PlayersPosition}: {position.ToStringRepresentation()}").WithFontOptions(fonts.DetailsFont));
                    tb.Inlines.Add(new LineBreak());
                }

                // PlayersPosition is already shown above, and the two hidden keys are never
                // described, so all three are removed before the remaining options are turned into
                // text.
                var description = AutoDescriptionHelper.GetDescription(HandOptions.Where(x => x.Key != HandOptionParameters.PlayersPosition && x.Key != HandOptionParameters.BBHiddenRight && x.Key != HandOptionParameters.BuyInHiddenRight).ToDictionary(x => x.Key, x => x.Value), x => AutoDescriptionHelper.GetDescription(x));
				foreach (var inline in description)
				{
					tb.Inlines.Add(inline);
					tb.Inlines.Add(new LineBreak());
				}
			}


			return panel;
		}

        public IEnumerable<int> GetFiltersToImport(bool includeAssignedPopups = true)
	    {
	        // Yields only this filter's own id, whatever includeAssignedPopups is.
	        yield return Id;
	    }

	    public bool DependsOnBoard()
        {
            // A null hand strength counts as not depending on the board; DependsOnHoleCardsPs
            // below does the same for hole cards.
            return HandStregth != null && HandStregth.DependsOnBoard();
        }
        public bool DependsOnHoleCardsPs()
        {
            return HandStregth != null && HandStregth.DependsOnHoleCardsPS();
        }

        public IEnumerable<ActionInFilter> GetFirstActions(Func<ActionInFilter, bool> filterFunc)
        {
            foreach (var streetData in Streets)
                foreach (var firstAction in streetData.ActionRows.SelectMany(x=>x.Actions).Where(x=>filterFunc(x) && IsFirstAction(x, streetData.Street, filterFunc)))
                    yield return firstAction;
        }

        public bool IsFirstAction(ActionInFilter action, Streets street, Func<ActionInFilter, bool> filterFunc)
        {
            var streetData = GetStreetOptions(street);
            // The street must first agree that the action is its first match. Then any earlier
            // street where every action row contains a match means a match always comes before it.
            // For example, if preflop has two rows and only one contains a matching raise, preflop
            // does not block a flop action.
            if (!streetData.IsFirstAction(action, filterFunc))
                return false;
            var previousStreetDatas = GetPreviousStreetDatas(street);
            if (previousStreetDatas.Any(x=>x.ActionRows.All(y=>y.Actions.Any(filterFunc))))
                return false;
            return true;
        }

        public IEnumerable<StreetFilterOptions> GetPreviousStreetDatas(Streets street)
        {
            // Earlier streets are found by comparing enum values, and preflop has none.
            if (street == ZenreVex.Poker.Streets.Preflop)
                yield break;

            foreach (var s in Streets)
                if (s.Street < street)
                    yield return s;
        }

        public bool HasMultiplePreflopActionRows()
        {
            // With no preflop options the null-conditional gives null, and null > 1 is false.
            return GetStreetOptions(ZenreVex.Poker.Streets.Preflop)?.ActionRows.Count > 1;
        }
    }
}
