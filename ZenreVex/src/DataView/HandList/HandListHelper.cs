/*
 * Picks how the hands behind a postflop diagram are passed to a list, each paired with its filter
 * group, choosing the grouping from the total hand count.
 */
using System.Collections.Generic;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView.HandList
{
    public class HandGrouped
    {
        public Hand Hand;
        public Model.FilterGroup Group;

        public HandGrouped(Hand hand, Model.FilterGroup group)
        {
            Hand = hand;
            Group = group;
        }
    }

    public class HandListHelper
    {
        public static IEnumerable<HandGrouped> GetHandsGrouped(PostflopDiagramDataProxy data)
        {
            if (data == null)
                return null;
            // Small samples get every hand, while too many hands yield null, just as null data
            // does.
            if (ConfigPopupsOnStats.I.MinHandsCountToGroup > data.TotalHands)
                return data.GetAllHandsGrouped();
            if (data.TotalHands > ConfigPopupsOnStats.I.MaxHandsCountToGroup)
                return null;
            return data.GetHandsGrouped(ConfigPopupsOnStats.I.HandsPerGroup);
        }
    }
}
