using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    public interface ILastHandsProvider
    {
        IEnumerable<Hand> GetLastHands(NicknameRoom player, int count);
        IEnumerable<Hand> GetLastHandsKnownCards(NicknameRoom player, int count);
    }

    /// <summary>
    /// A player's latest stored hands, newest first, found through the report rows of the player's statistics.
    /// </summary>
    public class LastHandsProvider : ILastHandsProvider
    {
        public IEnumerable<Hand> GetLastHands(NicknameRoom player, int count) => GetLastHands(player, count, x => true);

        /// <summary>
        /// Only hands that went to showdown, where the player's cards were shown.
        /// </summary>
        public IEnumerable<Hand> GetLastHandsKnownCards(NicknameRoom player, int count) => GetLastHands(player, count, x => x.WentToSd);

        private static IEnumerable<Hand> GetLastHands(NicknameRoom player, int count, System.Func<ReportHandData, bool> condition)
        {
            var reportData = Workflow.Get<PsdCache>().GetPsd(player)?.ReportData;
            if (reportData == null)
                return Enumerable.Empty<Hand>();

            return reportData.CashDatas.Concat(reportData.TourneysDatas).Where(condition).OrderByDescending(x => x.Date)
                .Select(x => x.HandId).Distinct().Take(count).ToHandsFromDatabase(true);
        }
    }

    /// <summary>
    /// Filter checks prepared for building statistics, by filter id; emptied before each build so edited filters are prepared again.
    /// </summary>
    public class PreparedFiltersRepository : KeyValueCache<int, FilterCheckProxy>
    {
        /// <summary>One filter at a time, once: preparing sorts the filter's streets in place.</summary>
        public override FilterCheckProxy LoadItem(int key)
        {
            lock (CachedItems)
                return CachedItems.TryGetValue(key, out var proxy) ? proxy : new FilterCheckProxyConverter().Convert(Workflow.Get<Repository<Filter>>().GetById(key));
        }
    }
}
