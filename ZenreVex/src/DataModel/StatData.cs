/*
 * Accumulates a poker statistic as case and opportunity counters, plus a running mean and spread
 * of action profit and optional breakdowns by preflop and postflop diagram, board group, next
 * action, bet sizing and date bucket, all serialized with protobuf-net. Update folds the result of
 * one filter check into the counters and breakdowns. AddData merges another instance, cloning each
 * nested set the first time this side lacks it. The Get… helpers create nested containers on first
 * use so Update can write into them. The StatValue properties and StatValueDouble turn pairs of
 * counters into ratios.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// ProtoMember numbers are the wire tags for stored data, so an existing number must keep its
    /// meaning and must not be reused for another field.
    /// </summary>
    [ProtoContract]
    public class StatData
    {
        /// <summary>
        /// Numerator of StatValue and the denominator of the won-hand and showdown ratios. Update
        /// also uses it as the count of earlier samples when it updates the profit mean.
        /// </summary>
        [ProtoMember(1)]
        public int Cases;

        /// <summary>
        /// Denominator of StatValue; it is incremented only when the check reports an opportunity.
        /// </summary>
        [ProtoMember(2)]
        public int Opportunities;

        [ProtoMember(3)]
        public PreflopDiagramDataMemoryLight PreflopDiagramData;

        [ProtoMember(4)]
        public PostflopDiagramDataMemoryLight PostflopDiagramData;

        /// <summary>
        /// Counted only for checks flagged IsVsHero and read by VsHeroStatValue.
        /// </summary>
        [ProtoMember(5)]
        public int VsHeroCases;

        [ProtoMember(6)]
        public int VsHeroOpps;

        /// <summary>
        /// Date buckets, each spanning StartDate..EndDate as date hashes. They are created and
        /// pruned by IncrementStatByPeriod, and AddData matches them by StartDate.
        /// </summary>
        [ProtoMember(7)]
        public List<StatDataPeriodical> StatDatasByPreriod;

        /// <summary>
        /// One entry per board group; AddData and Update match entries by BoardGroupId.
        /// </summary>
        [ProtoMember(8)]
        public List<BoardGroupStatData> BoardStatDatas;

        [ProtoMember(9)]
        public NextActionStatDataSet NextActionsStatDatas;

        [ProtoMember(10)]
        public int WonHandCases;

        [ProtoMember(11)]
        public int WentToSdCases;

        [ProtoMember(12)]
        public int WonHandAtSdCases;

        [ProtoMember(13)]
        public BetSizingDataSet BetSizingDataSet;

        /// <summary>
        /// Plain sum of per-case profit. It is added even when the action type is None, unlike the
        /// mean and spread below.
        /// </summary>
        [ProtoMember(14)]
        public float ActionProfit;

        [ProtoMember(15)]
        public float ActionProfitAverage;

        /// <summary>
        /// Holds the square root of the pooled variance, i.e. the population standard deviation of
        /// per-case profit, kept in step with ActionProfitAverage.
        /// </summary>
        [ProtoMember(16)]
        public float ActionProfitDispersion;

        /// <summary>
        /// Merges another instance into this one and returns this. The argument is only read;
        /// nested data taken from it is cloned, never shared.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatData AddData(StatData statData)
        {
            // These two counters are added before the profit block, but they do not take part in
            // it, so where they sit does not matter.
            WentToSdCases += statData.WentToSdCases;
            WonHandAtSdCases += statData.WonHandAtSdCases;

            if (statData.PreflopDiagramData != null)
            {
                // Cloning keeps later AddData calls on this side from changing the source
                // instance's nested data.
                if (PreflopDiagramData == null)
                    PreflopDiagramData = statData.PreflopDiagramData.Clone();
                else
                    PreflopDiagramData.AddData(statData.PreflopDiagramData);
            }

            if (statData.PostflopDiagramData != null)
            {
                if (PostflopDiagramData == null)
                    PostflopDiagramData = statData.PostflopDiagramData.Clone();
                else
                    PostflopDiagramData.AddData(statData.PostflopDiagramData);
            }

            if (statData.BoardStatDatas != null)
            {
                if(BoardStatDatas == null)
                    BoardStatDatas = statData.BoardStatDatas.Select(x => x.Clone()).ToList();
                else
                {
                    foreach (BoardGroupStatData otherBoardStatData in statData.BoardStatDatas)
                    {
                        // The first entry with the same BoardGroupId takes the merge; an id this
                        // side does not have yet is appended as a clone.
                        BoardGroupStatData boardStatData = BoardStatDatas.FirstOrDefault(x => x.BoardGroupId == otherBoardStatData.BoardGroupId);

                        if (boardStatData == null)
                            BoardStatDatas.Add(otherBoardStatData.Clone());
                        else
                            boardStatData.AddData(otherBoardStatData);
                    }
                }
            }

            if (statData.NextActionsStatDatas != null)
            {
                if (NextActionsStatDatas == null)
                    NextActionsStatDatas = statData.NextActionsStatDatas.Clone();
                else
                    NextActionsStatDatas.AddData(statData.NextActionsStatDatas);
            }

            if (statData.BetSizingDataSet != null)
            {
                if (BetSizingDataSet == null)
                    BetSizingDataSet = statData.BetSizingDataSet.Clone();
                else
                    BetSizingDataSet.AddData(statData.BetSizingDataSet);
            }

            if (statData.StatDatasByPreriod != null)
            {
                if(StatDatasByPreriod == null)
                    StatDatasByPreriod = statData.StatDatasByPreriod.Select(x => x.Clone()).ToList();
                else
                {
                    foreach (StatDataPeriodical otherStatDataByPeriod in statData.StatDatasByPreriod)
                    {
                        // Buckets are matched only by exact StartDate. A source bucket whose range
                        // overlaps but starts on another day is appended as a separate bucket.
                        StatDataPeriodical statDataByPeriodical = StatDatasByPreriod.FirstOrDefault(x => x.StartDate == otherStatDataByPeriod.StartDate);

                        if (statDataByPeriodical == null)
                            StatDatasByPreriod.Add(otherStatDataByPeriod.Clone());
                        else
                            statDataByPeriodical.AddData(otherStatDataByPeriod);
                    }
                }
            }

            // Pooled mean of both sides weighted by their case counts, e.g. 2 cases at 10 and 3
            // cases at 20 give (20+60)/5 = 16. When both Cases are zero the average and spread
            // are left as they are.
            if (statData.Cases + Cases > 0)
            {
                double actionProfitItem = (statData.ActionProfitAverage * statData.Cases + ActionProfitAverage * Cases) / (statData.Cases + Cases);
                // Must run before ActionProfitAverage and Cases are overwritten, because the
                // pooled formula needs both sides' old means and counts.
                ActionProfitDispersion = GetDispersion(ActionProfitDispersion, ActionProfitAverage, Cases,
                                                       statData.ActionProfitDispersion, statData.ActionProfitAverage, statData.Cases,
                                                       actionProfitItem);

                ActionProfitAverage = (float) actionProfitItem;
            }

            // Counters are summed only after the profit block, which needs the pre-merge Cases as
            // weights.
            Cases += statData.Cases;
            Opportunities += statData.Opportunities;
            VsHeroCases += statData.VsHeroCases;
            VsHeroOpps += statData.VsHeroOpps;
            WonHandCases += statData.WonHandCases;

            ActionProfit += statData.ActionProfit;

            return this;
        }

        /// <summary>
        /// Adds only the scalar counters. It leaves nested data, ActionProfit and the profit mean
        /// and spread untouched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatData IncrementExpressionsVariables(StatData statData)
        {
            Cases += statData.Cases;
            Opportunities += statData.Opportunities;
            VsHeroCases += statData.VsHeroCases;
            VsHeroOpps += statData.VsHeroOpps;
            WonHandCases += statData.WonHandCases;
            WentToSdCases += statData.WentToSdCases;
            WonHandAtSdCases += statData.WonHandAtSdCases;

            return this;
        }

#pragma warning disable 675

        /// <summary>
        /// Folds one filter check into the statistic. A check without an opportunity changes
        /// nothing, not even the date buckets. When HitedAction is null, only the date buckets, the
        /// won/showdown counters and Cases/Opportunities are updated. Cases is incremented last, so
        /// within this call it still counts only earlier cases.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatData Update(CheckFilterData checkData, bool insert = true)
        {
            if (!checkData.HitCaseOpp.Opp)
                return this;

            if (checkData.HitedAction != null)
            {
                if (checkData.HitCaseOpp.Case)
                {
                    ActionProfit += (float)checkData.ActionProfit;

                    if (checkData.HitedAction.Type != ActionTypes.None)
                    {
                        // First counted case: the mean starts from the accumulated ActionProfit.
                        if (Cases == 0)
                        {
                            ActionProfitAverage = ActionProfit;
                            //We set initial dispersion to 0
                            ActionProfitDispersion = 0;
                        }
                        else
                        {
                            // Incremental update with Cases as the earlier sample count. E.g. mean
                            // 10, spread 0 over 1 case, then profit 20 gives mean 15 and spread 5.
                            ActionProfitDispersion = GetDispersion(ActionProfitDispersion, Cases, checkData.ActionProfit, ActionProfitAverage, out float newActionProfitAverage);
                            ActionProfitAverage = newActionProfitAverage;
                        }
                    }
                }

                if (checkData.IsPreflopFilter && checkData.PlayerInHand.IsCardsKnown && checkData.HitedActionType != ActionTypes.None)
                {
                    // A hit case is always recorded. A non-case is recorded only when the filter
                    // builds a second diagram and hero's last action in the filter is known and
                    // differs from the hit action type.
                    if ((checkData.HitCaseOpp.Case || (checkData.LastHerosActionTypeInFilter.HasValue && checkData.LastHerosActionTypeInFilter != checkData.HitedActionType)) &&
                        (checkData.HitCaseOpp.Case || checkData.Filter.BuildSecondDiagram))
                    {
                        // Keeps sizings that were hit as a case, plus those with option type None
                        // or Call.
                        IEnumerable<int> betSizingIds = checkData.BetSizingData.Where(x => x.Case || x.BetSizingOption.ActionType == ActionTypes.None || x.BetSizingOption.ActionType == ActionTypes.Call).Select(x => x.Id);
                        Action<int> preflopIncrementAction = (id) => GetPreflopDiagramData().AddHand(checkData.PlayerInHand.PocketCards, checkData.Hand.IdInDatabase, insert,
                            checkData.IsVsHero, checkData.Hand.DatePlayed.ToDateHash(), checkData.HitedActionType == ActionTypes.Raise, id, checkData.ActionProfit);

                        // With no matching sizing the hand is still added once, under sizing id 0.
                        // Otherwise it is added once per id, so one hand can appear under several
                        // sizings.
                        if (!betSizingIds.Any())
                        {
                            preflopIncrementAction(0);
                        }
                        else
                        {
                            foreach (int id in betSizingIds)
                            {
                                preflopIncrementAction(id);
                            }
                        }
                    }
                }
                else
                {
                    // This branch also runs for a preflop filter with unknown cards or action type
                    // None; the check skips postflop recording in that case.
                    if (!checkData.IsPreflopFilter)
                    {
                        if (checkData.HitedGroups != null && checkData.HitCaseOpp.Hit)
                        {
                            // Postflop keeps only the sizings hit as a case, with the same
                            // fallback to id 0.
                            IEnumerable<int> postflopBetSizingIds = checkData.BetSizingData.Where(x => x.Case).Select(x => x.Id);
                            Action<int> postflopIncrementAction = (id) =>
                                GetPostflopDiagramData().AddHand(checkData.Hand.IdInDatabase, checkData.HitedGroups, insert,
                                    checkData.IsVsHero, checkData.HitedBoardGroups, checkData.Hand.DatePlayed.ToDateHash(), id, checkData.ActionProfit);

                            if (!postflopBetSizingIds.Any())
                            {
                                postflopIncrementAction(0);
                            }
                            else
                            {
                                foreach (int id in postflopBetSizingIds)
                                {
                                    postflopIncrementAction(id);
                                }
                            }
                        }
                    }
                }

                if (checkData.IsPreflopFilter)
                {
                    // These run for every preflop check with an opportunity, case or not. The
                    // raise stat counts only when a raise was possible or made.
                    if (checkData.HitedAction.IsRaisePossible || checkData.HitedAction.Type == ActionTypes.Raise)
                        GetPreflopDiagramData().IncrementRaiseStat(checkData.HitedAction.Type == ActionTypes.Raise, true);
                    GetPreflopDiagramData().IncrementCallStat(checkData.HitedAction.Type == ActionTypes.Call, true);
                }

                if (checkData.HitedBoardGroups != null)
                {
                    foreach (ushort hitedBoardGroup in checkData.HitedBoardGroups)
                    {
                        // Each hit board group gets its own entry, created on first sight, and all
                        // of them receive the same increments.
                        BoardGroupStatData boardStatData = GetBoardStatDatas().GetOrCreate(x => x.BoardGroupId == hitedBoardGroup, hitedBoardGroup);

                        boardStatData.Cases += checkData.HitCaseOpp.Case ? 1 : 0;
                        boardStatData.Opportunites += checkData.HitCaseOpp.Opp ? 1 : 0;


                        NextHerosActionsStatData nextActionData = boardStatData.GetNextHerosActionsStatData();

                        if (checkData.HitCaseOpp.Case)
                        {
                            boardStatData.ActionProfit += checkData.ActionProfit;
                        }

                        if (checkData.NextHerosActionType.HasValue && checkData.HitCaseOpp.Case)
                        {
                            // The actual next hero action is counted with its first flag true.
                            // Each analog type is counted with that flag false, and Raise is
                            // skipped when the next hero action allowed no raise.
                            nextActionData.Increment(checkData.NextHerosActionType.Value, true, true);
                            checkData.NextHerosActionType.Value.GetAnalogActionTypes().ForEach(x =>
                            {
                                if (x != ActionTypes.Raise || checkData.NextHerosAction.IsRaisePossible)
                                    nextActionData.Increment(x, false, true);
                            });
                        }
                    }
                }

                if (checkData.HitCaseOpp.Case && checkData.HitedActionType != ActionTypes.None)
                {
                    NextActionStatDataSet nextActionData = GetNextActionStatDatas();

                    if (checkData.NextHerosActionType.HasValue)
                    {
                        // The first argument picks the side: true for hero's next action, false
                        // for the villain's.
                        nextActionData.Increment(true, checkData.NextHerosActionType.Value, true, true);
                        checkData.NextHerosActionType.Value.GetAnalogActionTypes().ForEach(x =>
                        {
                            if (x != ActionTypes.Raise || checkData.NextHerosAction.IsRaisePossible)
                                nextActionData.Increment(true, x, false, true);
                        });
                    }

                    //Complicated algorithm. Not sure it is precise
                    if (checkData.NextVillainsActionType.HasValue)
                    {
                        // After hero raised or bet, a villain check or bet is counted as a Fold,
                        // with Call and Raise counted as the non-actual alternatives.
                        if ((checkData.HitedAction.Type == ActionTypes.Raise || checkData.HitedAction.Type == ActionTypes.Bet) &&
                            (checkData.NextVillainsActionType.Value == ActionTypes.Check ||
                             checkData.NextVillainsActionType.Value == ActionTypes.Bet))
                        {
                            nextActionData.Increment(false, ActionTypes.Fold, true, true);
                            nextActionData.Increment(false, ActionTypes.Call, false, true);
                            nextActionData.Increment(false, ActionTypes.Raise, false, true);
                        }
                        else
                        {
                            nextActionData.Increment(false, checkData.NextVillainsActionType.Value, true, true);
                            checkData.NextVillainsActionType.Value.GetAnalogActionTypes().ForEach(x =>
                            {
                                if (x != ActionTypes.Raise || checkData.NextVillainsAction.IsRaisePossible)
                                    nextActionData.Increment(false, x, false, true);
                            });
                        }
                    }
                    else
                    {
                        if (checkData.HitedAction.Type == ActionTypes.Call && checkData.HitedAction.IsAlmostAllin)
                        {
                            //We suppose method wont reach this point, but let it remain in code just in case
                        }
                        else
                        {
                            // No villain action follows, so this is counted like a fold. The one
                            // exception is a hero call that was almost all-in.
                            nextActionData.Increment(false, ActionTypes.Fold, true, true);
                            nextActionData.Increment(false, ActionTypes.Call, false, true);
                            nextActionData.Increment(false, ActionTypes.Raise, false, true);
                        }
                    }
                }

                if (checkData.BetSizingData.Count > 0)
                {
                    // Each sizing entry is incremented with its own Case and Opp flags, next to
                    // the check's action type, next hero action and profit.
                    foreach (BetSizingCheckData betSizingCheckData in checkData.BetSizingData)
                    {
                        GetOrCreateBetSizingDataSet().Increment(betSizingCheckData.Id, betSizingCheckData.Case, betSizingCheckData.Opp,
                            checkData.HitedActionType, checkData.NextHerosAction, checkData.ActionProfit);
                    }
                }

                if (checkData.IsVsHero)
                    IncrementVsHeroCases(checkData.HitCaseOpp.Case, checkData.HitCaseOpp.Opp);
            }

            // Date buckets are kept only when the check asks for a positive retention in days.
            if (checkData.DaysToKeepExtraStat > 0)
                IncrementStatByPeriod(checkData.Hand.DatePlayed, checkData.DaysToKeepExtraStat, checkData.HitCaseOpp.Case, checkData.HitCaseOpp.Opp);

            if (checkData.HitCaseOpp.Case)
            {
                // Showdown counters move only on a case, so they stay bounded by Cases.
                WonHandCases += (ushort)(checkData.PlayerInHand.IsWinner ? 1 : 0);
                WentToSdCases += (ushort)(checkData.PlayerInHand.WentToSd ? 1 : 0);
                WonHandAtSdCases += (ushort)(checkData.PlayerInHand.IsWinner && checkData.PlayerInHand.WentToSd ? 1 : 0);
            }

            IncrementCasesAndOpp(checkData.HitCaseOpp.Case, checkData.HitCaseOpp.Opp);

            return this;
        }

#pragma warning restore 675

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static float GetDispersion(double vByPrevItem, int prevItemCount, double vByCurItem, double vPrevSum, out float avarageV)
        {
            avarageV = (float)(1.0 / (prevItemCount + 1) * (vPrevSum * prevItemCount + vByCurItem)); //V item avarage
            double preDispersion = avarageV - vPrevSum;

            float dispersionReult = (float)Math.Sqrt(1.0 / (prevItemCount + 1) *
                                                (prevItemCount * (vByPrevItem * vByPrevItem + preDispersion * preDispersion) + Math.Pow(vByCurItem - avarageV, 2)));

            return dispersionReult;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static float GetDispersion(double aByPrevItem, double bByPrevItem, int prevItemCount, double aByCurItem, double bByCurItem, int itemCount,
            double vPrevSum)
        {
            float dispersionResult = (float)Math.Sqrt(1.0 / (prevItemCount + itemCount) *
                                                       (Math.Pow(aByPrevItem, 2) * prevItemCount +
                                                        Math.Pow(bByPrevItem, 2) * prevItemCount +
                                                        Math.Pow(aByCurItem, 2) * itemCount +
                                                        Math.Pow(bByCurItem, 2) * itemCount -
                                                        2 * vPrevSum * (prevItemCount * bByPrevItem + itemCount * bByCurItem) +
                                                        (prevItemCount + itemCount) * Math.Pow(vPrevSum, 2)));

                return dispersionResult;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void IncrementStatByPeriod(DateTime datePlayed, int daysToKeep, bool isCase, bool isOpp)
        {
            // Hands played more than daysToKeep days before now are ignored.
            TimeSpan ts = DateTime.Now - datePlayed;

            if (ts.TotalDays > daysToKeep)
                return;

            ushort dateMask = datePlayed.ToDateHash();
            // Looks for the bucket whose StartDate..EndDate range contains the hand's date hash.
            StatDataPeriodical item = FindItemByPeriod(dateMask);

            if (item == null)
            {
                // A new bucket starts on the hand's date and ends 2 days later when retention is 7
                // days or less, otherwise 5 days later. Stale buckets are pruned only when a
                // bucket is created.
                GetStatDatasByPeriod().Add(new StatDataPeriodical {Cases = (ushort) (isCase ? 1 : 0), Opps = (ushort) (isOpp ? 1 : 0), StartDate = dateMask, EndDate = dateMask.IncrementDays((ushort) (daysToKeep <= 7 ? 2 : 5))});
                RemoveOldPeriodicalStatDatas(daysToKeep);
            }
            else
            {
                item.Cases += (ushort) (isCase ? 1 : 0);
                item.Opps += (ushort) (isOpp ? 1 : 0);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveOldPeriodicalStatDatas(int daysToKeep)
        {
            DateTime now = DateTime.Now;

            // A bucket is dropped once its EndDate is more than daysToKeep days before the single
            // 'now' taken above.
            GetStatDatasByPeriod().RemoveAll(x =>
            {
                TimeSpan ts = now - x.EndDate.ToDateTime();

                if (ts.TotalDays <= daysToKeep)
                    return false;
                return true;
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private StatDataPeriodical FindItemByPeriod(int datePlayedMask)
        {
            // Returns the first bucket whose range covers the mask, or null.
            return GetStatDatasByPeriod().FirstOrDefault(x => datePlayedMask.IsInRange(x.StartDate, x.EndDate));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void IncrementBoardStatData(byte boardGroupId, int cases, int oppurtunites)
        {
            // Creates the board-group entry on first use even when the cap below then skips the
            // increment.
            BoardGroupStatData item = GetBoardStatDatas().GetOrCreate(x => x.BoardGroupId == boardGroupId, boardGroupId);

            //Should be via gui/settings
            if (item.Opportunites + oppurtunites >= short.MaxValue)
                return;

            item.Cases += (ushort)cases;
            item.Opportunites += (ushort)oppurtunites;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void IncrementCasesAndOpp(bool isCase, bool isOpp)
        {
            Cases += isCase ? 1 : 0;
            Opportunities += isOpp ? 1 : 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void IncrementVsHeroCases(bool isVsHeroCase, bool isVsHeroOpp)
        {
            VsHeroCases += (ushort) (isVsHeroCase ? 1 : 0);
            VsHeroOpps += (ushort) (isVsHeroOpp ? 1 : 0);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsEmpty()
        {
            // True only when both counters are zero. Nested data and profit are not consulted.
            return Cases == 0 && Opportunities == 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsDiagramDataEmpty()
        {
            // Preflop data with content makes it non-empty. Otherwise the postflop data decides,
            // and when both are null it counts as empty.
            if (PreflopDiagramData != null && !PreflopDiagramData.IsEmpty())
                return false;
            if (PostflopDiagramData != null)
                return PostflopDiagramData.IsEmpty();
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<int> GetUngroupedHands()
        {
            return new List<int>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PreflopDiagramDataMemoryLight GetPreflopDiagramData()
        {
            // Creates the container on first use, so the field stays null until something is
            // recorded.
            if (PreflopDiagramData == null)
                PreflopDiagramData = new PreflopDiagramDataMemoryLight();
            return PreflopDiagramData;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PostflopDiagramDataMemoryLight GetPostflopDiagramData()
        {
            if (PostflopDiagramData == null)
                PostflopDiagramData = new PostflopDiagramDataMemoryLight();
            return PostflopDiagramData;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public double? StatValueDouble()
        {
            // Percentage of cases over opportunities, e.g. 3 of 12 gives 25.0; null when there are
            // no opportunities.
            return Opportunities > 0 ? (double) Cases / Opportunities * 100.0 : (double?) null;
        }

        public StatValue StatValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue(Cases, Opportunities); }
        }

        public StatValue WonHandStatValue
        {
            // Winning rate measured against cases, not opportunities.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue(WonHandCases, Cases); }
        }

        public StatValue WentToSdStatValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue(WentToSdCases, Cases); }
        }

        public StatValue WonAtSdStatValue
        {
            // Showdown win rate, measured against hands that went to showdown.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue(WonHandAtSdCases, WentToSdCases); }
        }

        public StatValue VsHeroStatValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return StatValueHelper.GetStatValue(VsHeroCases, VsHeroOpps); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int AvailableHandsCount()
        {
            return 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<StatDataPeriodical> GetStatDatasByPeriod()
        {
            // Lazily creates the bucket list that IncrementStatByPeriod and FindItemByPeriod write
            // to and read.
            if (StatDatasByPreriod == null)
                StatDatasByPreriod = new List<StatDataPeriodical>();

            return StatDatasByPreriod;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<BoardGroupStatData> GetBoardStatDatas()
        {
            if (BoardStatDatas == null)
                BoardStatDatas = new List<BoardGroupStatData>();
            return BoardStatDatas;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NextActionStatDataSet GetNextActionStatDatas()
        {
            if (NextActionsStatDatas == null)
                NextActionsStatDatas = new NextActionStatDataSet();
            return NextActionsStatDatas;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatDatePreiodicalResult GetPeriodicalStatData()
        {
            // Without buckets it returns an all-zero result.
            if (StatDatasByPreriod == null)
                return new StatDatePreiodicalResult();

            StatDatePreiodicalResult result = new StatDatePreiodicalResult();

            foreach (StatDataPeriodical statDataPeriodical in StatDatasByPreriod)
            {
                result.Cases += statDataPeriodical.Cases;
                result.Opps += statDataPeriodical.Opps;
                // Adds each bucket's span in whole days, End minus Start, so a 2-day bucket adds
                // 2.
                result.Days += (int)(statDataPeriodical.EndDate.ToDateTime() - statDataPeriodical.StartDate.ToDateTime()).TotalDays;

                // The first StartDate is taken, then replaced only by a smaller one. With starts
                // 30, 20, 25 it ends at 20.
                if (result.LatestDateMask <= statDataPeriodical.StartDate && result.LatestDateMask != 0)
                    continue;

                result.LatestDateMask = statDataPeriodical.StartDate;
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BoardGroupStatData GetBoardGroupStatData(int boardGroupId)
        {
            // Lookup only: unlike GetBoardStatDatas it creates nothing and returns null when the
            // list or entry is missing.
            if (BoardStatDatas != null)
                return BoardStatDatas.FirstOrDefault(x => x.BoardGroupId == boardGroupId);
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BetSizingDataSet GetOrCreateBetSizingDataSet()
        {
            if (BetSizingDataSet == null)
                BetSizingDataSet = new BetSizingDataSet();
            return BetSizingDataSet;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PostflopDiagramDataProxy GetPostlopDiagramDataProxy(Filter filter, Func<PostflopCellHandData, bool> handFilter = null, bool toSort = true)
        {
            // Returns null when there is no postflop data or the filter selects no postflop
            // groups. Otherwise it builds a proxy for those groups that points back to this
            // instance.
            if(PostflopDiagramData != null && filter.GetPostflopGroupsIds().Count > 0)
            {
                PostflopDiagramDataProxy proxy = PostflopDiagramData.GetDataForGroups(filter.GetPostflopGroupsIds(), handFilter, toSort);
                proxy.StatData = this;
                return proxy;
            }

            return null;
        }

        #region Nested type: StatDatePreiodicalResult

        /// <summary>
        /// Totals built by GetPeriodicalStatData from the date buckets.
        /// </summary>
        public struct StatDatePreiodicalResult
        {
            /// <summary>
            /// Sum of bucket spans in days, not distinct calendar days.
            /// </summary>
            public int Days;
            public int Cases;
            public int Opps;
            /// <summary>
            /// Date hash of the lowest bucket StartDate, or 0 when there are no buckets.
            /// </summary>
            public ushort LatestDateMask;
        }

        #endregion
    }
}
