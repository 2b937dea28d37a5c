/*
 * Decides whether a player's statistics fall inside every given stat range. It uses the statistics
 * passed in, or loads them from the PsdCache by nickname and room when none are given.
 */
using System.Collections.Generic;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;
using Common;

namespace ZenreVex
{
    public class ActionHitsRanges : IActionHitsStatRanges
    {
        public bool Hits(string nickname, List<FilterStatRange> statRanges, Rooms room, GameTypeOption gameTypeOption, PlayersStatisticsData psd)
        {
            // No ranges means no condition, so any player hits, even one without statistics.
            if (statRanges.Count == 0)
                return true;

            if (psd == null)
                psd = Workflow.Get<PsdCache>().GetPsd(new NicknameRoom { Nickname = nickname, Room = room });

            if (psd == null)
                return false;

            foreach (var range in statRanges)
            {
                var statData = psd.GetStatDataFull(range.FilterId, gameTypeOption.Id);
                // A stat missing for the range's filter in this game type counts as a miss, just
                // like a value outside the range.
                if (statData == null || !StatRangesHelper.HitsStatsRange(range, statData.StatValue))
                    return false;
            }

            return true;
        }
    }
}
