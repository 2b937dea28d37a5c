using System.Collections.Generic;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex
{
    /// <summary>
    /// Tells whether a player's stats fall inside a filter's stat ranges.
    /// </summary>
    public interface IActionHitsStatRanges
    {
        bool Hits(string nickname, List<FilterStatRange> statRanges, Rooms room, GameTypeOption gameTypeOption, PlayersStatisticsData psd);
    }
}
