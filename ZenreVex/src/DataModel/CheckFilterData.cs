/*
 * A mutable set of hand, player, action and filter fields, plus BetSizingCheckData records for
 * bet-size options. Clone makes a shallow copy, so a caller can change scalar fields on the copy
 * while the lists and referenced objects stay shared with the original.
 */
using System.Collections.Generic;
using ZenreVex.ParseAndProcess;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    public class CheckFilterData
    {
        public HitCaseOpp HitCaseOpp;
        public List<ushort> HitedGroups;
        public List<ushort> HitedBoardGroups;
        public bool IsVsHero;
        public ActionTypes? NextHerosActionType;
        public ActionTypes? NextVillainsActionType;

        public ActionInHand NextHerosAction;
        public ActionInHand NextVillainsAction;
        public ActionTypes HitedActionType;
        public ActionInHand HitedAction;
        public bool IsPreflopFilter;
        public Hand Hand;
        public PlayerInHand PlayerInHand;

        public int DaysToKeepExtraStat;
        public ActionTypes? LastHerosActionTypeInFilter;
        public List<PlayerInHand> PlayersInHand;
        public double ActionProfit;
        public Filter Filter;
        public List<BetSizingCheckData> BetSizingData;

        /// <summary>
        /// Only references are copied. HitedGroups, PlayersInHand, BetSizingData, Hand and Filter
        /// are the same instances as in the source, so adding to a list on the clone also changes
        /// the original.
        /// </summary>
        public CheckFilterData Clone()
        {
            return new CheckFilterData
            {
                HitCaseOpp = HitCaseOpp,
                HitedGroups = HitedGroups,
                HitedBoardGroups = HitedBoardGroups,
                IsVsHero = IsVsHero,
                NextHerosActionType = NextHerosActionType,
                NextVillainsActionType = NextVillainsActionType,
                NextHerosAction = NextHerosAction,
                NextVillainsAction = NextVillainsAction,
                HitedActionType = HitedActionType,
                HitedAction = HitedAction,
                IsPreflopFilter = IsPreflopFilter,
                Hand = Hand,
                PlayerInHand = PlayerInHand,
                DaysToKeepExtraStat = DaysToKeepExtraStat,
                LastHerosActionTypeInFilter = LastHerosActionTypeInFilter,
                PlayersInHand = PlayersInHand,
                Filter = Filter,
                BetSizingData = BetSizingData
            };
        }
    }

    /// <summary>
    /// One entry in BetSizingData, tying the Case and Opp flags to a single bet-sizing option and
    /// its Id.
    /// </summary>
    public class BetSizingCheckData
    {
        public int Id;
        public bool Case;
        public bool Opp;
        public BetSizingOption BetSizingOption;
    }
}
