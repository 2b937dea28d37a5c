/*
 * Keeps preflop statistics for one spot. It holds raise and call hand totals, case and opportunity
 * counters for the raise and call stats, and a protobuf-serialized list of per-hand cell entries.
 * AddHand appends entries and guards against duplicates. The query methods read that list to build
 * hand id lists, a diagram proxy, and action profit tallies keyed by range group or bet sizing id.
 * The entry list is read and written under a private lock object, while the integer counters
 * change without it; AddData merges another instance into this one, and Clone merges this one into
 * a fresh instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.Poker;
using ProtoBuf;
using Common;
using ZenreVex.DataView;
using ZenreVex.Model;
using static ZenreVex.DataModel.ActionProfitHandCount;

namespace ZenreVex.DataModel
{
    [ProtoContract]
    public class PreflopDiagramDataMemoryLight
    {
        /// <summary>
        /// Serialized data is matched by these protobuf tag numbers, so they must stay unchanged;
        /// the entry list uses tag 3, placed between the totals and the counters.
        /// </summary>
        [ProtoMember(1)]
        public int TotalHandsRaise;
        [ProtoMember(2)]
        public int TotalHandsCall;
        [ProtoMember(4)]
        public int RaiseCases;
        [ProtoMember(5)]
        public int RaiseOpps;
        [ProtoMember(6)]
        public int CallCases;
        [ProtoMember(7)]
        public int CallOpps;
        [ProtoMember(3)]
        public List<PreflopCellHandData> PreflopCellDatas;
        /// <summary>
        /// This field is not serialized, and it guards reads and writes of PreflopCellDatas.
        /// </summary>
        readonly object _lockPreflopCellDatas = new object();

        /// <summary>
        /// Recomputed from the raise counters on every read.
        /// </summary>
        public StatValue RaiseStatValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => StatValueHelper.GetStatValue(RaiseCases, RaiseOpps);
        }

        public StatValue CallStatValue
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => StatValueHelper.GetStatValue(CallCases, CallOpps);
        }

        /// <summary>
        /// Only the hand totals are checked, so an instance with nonzero case or opportunity
        /// counters but no added hands still counts as empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsEmpty()
        {
            return TotalHandsCall == 0 && TotalHandsRaise == 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddHand(PocketCards cards, int handId, bool insert, bool isVsHeroHand, int datePlayed, bool isRaise, int betSizingId, double actionProfit)
        {
            // The hand's cell number is stored as a byte and later used as an index into preflop
            // range arrays.
            var nmb = (byte)cards.GetPreflopCellNmb();
            bool handAlreadyThere = false;
            lock (_lockPreflopCellDatas)
            {
                // The list is created lazily, so a new instance, or one deserialized with no
                // entries, can take its first hand.
                if (PreflopCellDatas == null) PreflopCellDatas = new List<PreflopCellHandData>();
                // One hand may own several entries that differ by bet sizing id. For example, hand
                // 42 with sizing 3 is stored and counted. Hand 42 with sizing 5 is then stored but
                // not counted again. Hand 42 with sizing 3 a second time throws before anything is
                // added.
                foreach (var data in PreflopCellDatas)
                {
                    if (data.HandId == handId && data.BetSizingId == betSizingId)
                    {
                        //ошибка
                        throw new InvalidOperationException("trying to add duplicate into preflop data:handId = " + handId);
                    }

                    if (data.HandId == handId)
                    {
                        handAlreadyThere = true;
                    }
                }
                // The insert flag is passed through to AddOrInsert together with the new entry.
                PreflopCellDatas.AddOrInsert(new PreflopCellHandData(nmb, handId, isVsHeroHand, datePlayed, isRaise, betSizingId, actionProfit), insert);
            }
            // Totals count distinct hands, so only the first entry for a hand id adds to a total;
            // that entry's isRaise decides whether the raise or the call total grows.
            if (handAlreadyThere) return;
            TotalHandsRaise += isRaise ? 1 : 0;
            TotalHandsCall += isRaise ? 0 : 1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void IncrementRaiseStat(bool hitCase, bool hitOpp)
        {
            // The case and opportunity flags are applied independently, so one call can raise
            // either counter alone or both.
            if (hitCase)
            {
                RaiseCases++;
            }
            if (hitOpp)
            {
                RaiseOpps++;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void IncrementCallStat(bool hitCase, bool hitOpp)
        {
            if (hitCase)
            {
                CallCases++;
            }
            if (hitOpp)
            {
                CallOpps++;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<int> GetHandsIdsAll(bool raisedAction, bool isBigDb)
        {
            if (PreflopCellDatas == null) return new List<int>();
            lock (_lockPreflopCellDatas)
            {
                // The filtered list is copied under the lock. Ids are deduplicated afterwards
                // because one hand id can appear in several entries.
                var hands = PreflopCellDatas.Where(x => x.StoresRaisedHand == raisedAction).ToList();
                // For a big database the sort keyed on negated DatePlayed is skipped, and list
                // order is kept.
                return (isBigDb ? hands : hands.SortBy(x => -x.DatePlayed)).Select(x => x.HandId).Distinct();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<int> GetHandsIdsAll(bool isBigDb = false)
        {
            if (PreflopCellDatas == null) return new List<int>();
            lock (_lockPreflopCellDatas)
            {
                // A big database (range research) skips the date sort, as GetDataProxy does with toSort false.
                return (isBigDb ? PreflopCellDatas.ToList() : PreflopCellDatas.SortBy(x => -x.DatePlayed)).Select(x => x.HandId).Distinct();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PreflopDiagramDataProxy GetDataProxy(bool vsHero = false, int betSizingId = default(int), bool toSort = true, bool[] preflopRange = null)
        {
            var data = new PreflopDiagramDataProxy();
            // Entries are compared by HandId only, so Distinct keeps the first entry it meets for
            // each hand.
            var comparer = new ComparerLamda<PreflopCellHandData>(o => o.HandId, o => o.HandId.GetHashCode(), true);
            if (PreflopCellDatas != null)
            {
                lock (_lockPreflopCellDatas)
                {
                    IEnumerable<PreflopCellHandData> bHands;
                    if (vsHero)
                    {
                        // In this branch deduplication runs before sorting, so the entry kept per
                        // hand follows list order. In the other branches sorting runs first when
                        // toSort is true.
                        bHands = PreflopCellDatas.Where(x => x.IsVsHero).Distinct(comparer).ToList().SortBy(x => -x.DatePlayed);
                    }
                    else if (betSizingId != 0)
                    {
                        // A nonzero betSizingId keeps only entries with that sizing, while zero,
                        // the default, applies no sizing filter.
                        bHands = toSort
                            ? PreflopCellDatas.Where(x => x.BetSizingId == betSizingId).ToList().SortBy(x => -x.DatePlayed).Distinct(comparer)
                            : PreflopCellDatas.Where(x => x.BetSizingId == betSizingId).Distinct(comparer);
                    }
                    else
                    {
                        bHands = toSort
                            ? PreflopCellDatas.SortBy(x => -x.DatePlayed).Distinct(comparer)
                            : PreflopCellDatas.Distinct(comparer);
                    }

                    // preflopRange is indexed by CellNmb, so it must be long enough for every
                    // stored cell number. Only hands whose cell is marked true reach the proxy.
                    if (preflopRange != null)
                    {
                        foreach (var data2 in bHands.Where(x => preflopRange[x.CellNmb]))
                        {
                            data.AddHand(data2.StoresRaisedHand, data2.CellNmb, data2.HandId);
                        }
                    }
                    else
                    {
                        foreach (var data2 in bHands)
                        {
                            data.AddHand(data2.StoresRaisedHand, data2.CellNmb, data2.HandId);
                        }
                    }
                }
            }
            return data;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Dictionary<PreflopRangeGroup, ActionProfitHandCount> GetActionProfitGroupData(List<PreflopRangeGroup> groups, bool isRaiseFilter)
        {
            var result = new Dictionary<PreflopRangeGroup, ActionProfitHandCount>();
            lock (_lockPreflopCellDatas)
            {
                if (PreflopCellDatas != null)
                {
                    // Each matching entry is counted once for every group whose range includes its
                    // cell, so overlapping groups both receive it. A group with no matching entry
                    // gets no key in the result.
                    foreach (var data in PreflopCellDatas.Where(x => x.StoresRaisedHand == isRaiseFilter))
                    {
                        foreach (var group in groups)
                        {
                            if (group.PreflopRange[data.CellNmb])
                            {
                                if (result.TryGetValue(group, out var value))
                                {
                                    value.Increment(data.ActionProfit);
                                }
                                else
                                {
                                    // Increment's return value is stored as the first count for a
                                    // new group.
                                    result.Add(group, new ActionProfitHandCount().Increment(data.ActionProfit));
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Dictionary<int, ActionProfitHandCount> GetBetSizingActionProfitData()
        {
            var result = new Dictionary<int, ActionProfitHandCount>();
            lock (_lockPreflopCellDatas)
            {
                if (PreflopCellDatas != null)
                {
                    foreach (var data in PreflopCellDatas)
                    {
                        // Entries with sizing id 0 carry no sizing and are left out of the result.
                        if (data.BetSizingId != 0)
                        {
                            if (result.TryGetValue(data.BetSizingId, out var value))
                            {
                                value.Increment(data.ActionProfit);
                            }
                            else
                            {
                                result.Add(data.BetSizingId, new ActionProfitHandCount().Increment(data.ActionProfit));
                            }
                        }
                    }
                }
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PreflopDiagramDataMemoryLight AddData(PreflopDiagramDataMemoryLight data)
        {
            // Counters are summed first. Entries from data are then appended without the duplicate
            // check AddHand performs, so merging the same source twice doubles both its entries
            // and its totals.
            TotalHandsRaise += data.TotalHandsRaise;
            TotalHandsCall += data.TotalHandsCall;
            RaiseCases += data.RaiseCases;
            RaiseOpps += data.RaiseOpps;
            CallCases += data.CallCases;
            CallOpps += data.CallOpps;
            lock (_lockPreflopCellDatas)
            {
                if (data.PreflopCellDatas != null)
                {
                    // When this list is null, a new list is built with ToList, so later appends
                    // here leave the source's list unchanged.
                    if (PreflopCellDatas == null) PreflopCellDatas = data.PreflopCellDatas.ToList();
                    else PreflopCellDatas.AddRange(data.PreflopCellDatas);
                }
            }
            return this;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PreflopDiagramDataMemoryLight Clone()
        {
            // The clone gets copied counters and its own entry list, so later AddHand or AddData
            // calls on it leave this instance's list alone.
            return new PreflopDiagramDataMemoryLight().AddData(this);
        }
    }
}
