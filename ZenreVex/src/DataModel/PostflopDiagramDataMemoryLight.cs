using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// One hand in a postflop chart: the filter group it hit, with the board group and bet sizing it was seen with.
    /// </summary>
    [ProtoContract]
    public struct PostflopCellHandData
    {
        [ProtoMember(1)]
        public int HandId;
        [ProtoMember(2)]
        public ushort FilterGroupId;
        [ProtoMember(3)]
        public ushort BoardGroupId;
        [ProtoMember(4)]
        public byte BetSizingId;
        [ProtoMember(5)]
        public bool VsHero;
        [ProtoMember(6)]
        public ushort DatePlayed;
        [ProtoMember(7)]
        public float ActionProfit;
    }

    /// <summary>
    /// The hands of a postflop filter by the filter groups they hit, as the preflop chart keeps them by cell.
    /// </summary>
    [ProtoContract]
    public class PostflopDiagramDataMemoryLight
    {
        [ProtoMember(1)]
        public List<PostflopCellHandData> HandsIds;

        private readonly object _lock = new object();

        public bool IsEmpty() => HandsIds == null || HandsIds.Count == 0;

        /// <summary>
        /// One entry per hit group and board group (board group 0 when none was hit).
        /// </summary>
        public void AddHand(int handId, List<ushort> hitedGroups, bool insert, bool isVsHero, List<ushort> hitedBoardGroups, ushort datePlayed, int betSizingId, double actionProfit)
        {
            var boardGroups = hitedBoardGroups != null && hitedBoardGroups.Count > 0 ? hitedBoardGroups : new List<ushort> { 0 };
            lock (_lock)
            {
                if (HandsIds == null)
                    HandsIds = new List<PostflopCellHandData>();
                foreach (var group in hitedGroups)
                    foreach (var boardGroup in boardGroups)
                        HandsIds.AddOrInsert(new PostflopCellHandData
                        {
                            HandId = handId, FilterGroupId = group, BoardGroupId = boardGroup, BetSizingId = (byte)betSizingId,
                            VsHero = isVsHero, DatePlayed = datePlayed, ActionProfit = (float)actionProfit
                        }, insert);
            }
        }

        public PostflopDiagramDataMemoryLight AddData(PostflopDiagramDataMemoryLight data)
        {
            lock (_lock)
                if (data.HandsIds != null)
                {
                    if (HandsIds == null) HandsIds = data.HandsIds.ToList();
                    else HandsIds.AddRange(data.HandsIds);
                }
            return this;
        }

        public PostflopDiagramDataMemoryLight Clone() => new PostflopDiagramDataMemoryLight().AddData(this);

        /// <summary>
        /// A cell per filter group (long ids), each hand counted once per cell, newest first unless toSort is false.
        /// </summary>
        public PostflopDiagramDataProxy GetDataForGroups(List<int> groupsIds, Func<PostflopCellHandData, bool> handFilter = null, bool toSort = true)
        {
            List<PostflopCellHandData> hands;
            lock (_lock)
                hands = (HandsIds ?? new List<PostflopCellHandData>()).Where(handFilter ?? (x => true)).ToList();
            if (toSort)
                hands = hands.OrderByDescending(x => x.DatePlayed).ToList();

            var proxy = new PostflopDiagramDataProxy { ListCellDataProxies = new List<PostflopDiagramCellDataProxy>() };
            foreach (var groupId in groupsIds)
            {
                var shortId = groupId.GetFilterGroupShortId();
                var cellHands = hands.Where(x => x.FilterGroupId == shortId).GroupBy(x => x.HandId).Select(x => x.First()).ToList();
                proxy.ListCellDataProxies.Add(new PostflopDiagramCellDataProxy
                {
                    FilterGroupId = groupId,
                    FilterGroup = groupId.GetEntity<FilterGroup>(),
                    HitedHandsCount = cellHands.Count,
                    ListHitedHandsIds = cellHands.Select(x => x.HandId).ToList(),
                    ActionProfitsInHands = cellHands.Select(x => (double)x.ActionProfit).ToList(),
                    ActionProfit = cellHands.Sum(x => (double)x.ActionProfit)
                });
            }

            proxy.TotalHands = proxy.ListCellDataProxies.SelectMany(x => x.ListHitedHandsIds).Distinct().Count();
            return proxy;
        }
    }
}
