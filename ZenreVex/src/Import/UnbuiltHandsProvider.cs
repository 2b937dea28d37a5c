using System;
using System.Collections.Generic;
using Common;
using Npgsql;
using ZenreVex.Database;
using ZenreVex.Import.Entities;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    /// <summary>
    /// Hands whose statistics are not built yet: those with an id above the last built one.
    /// </summary>
    public interface IUnbuiltHandsProvider
    {
        IEnumerable<HandHistoryFromDb> GetUnbuiltHands();
        IEnumerable<HandHistoryFromDb> GetUnbuiltHands(DateTime minDatePlayed);
        int GetUnbuiltHandsCount();
        int GetUnbuiltHandsCount(DateTime minDatePlayed);
        bool HasUnbuiltHands();
        bool HasBuiltHands();
    }

    public class UnbuiltHandsProvider : IUnbuiltHandsProvider
    {
        private static int LastBuiltId => (int)DatabaseService.GetValue(DatabaseService.HhIdOfLastBuiltHandKey);

        public IEnumerable<HandHistoryFromDb> GetUnbuiltHands() => GetUnbuiltHands(DateTime.MinValue);

        public IEnumerable<HandHistoryFromDb> GetUnbuiltHands(DateTime minDatePlayed) =>
            "select hh_id, room_id, hh from handhistory where hh_id > @id and (date_played >= @date or date_played is null) order by hh_id"
                .ExecuteQuery(dr => new HandHistoryFromDb { HhDatabaseId = dr.GetInt32(0), Room = (Rooms)dr.GetInt16(1), Hh = dr.GetString(2) }, null, UnbuiltParameters(minDatePlayed));

        public int GetUnbuiltHandsCount() => GetUnbuiltHandsCount(DateTime.MinValue);

        public int GetUnbuiltHandsCount(DateTime minDatePlayed) =>
            "select count(*) from handhistory where hh_id > @id and (date_played >= @date or date_played is null)".ExecuteInt(null, UnbuiltParameters(minDatePlayed));

        private static NpgsqlParameter[] UnbuiltParameters(DateTime minDatePlayed) => new[] { new NpgsqlParameter("id", LastBuiltId), new NpgsqlParameter("date", minDatePlayed) };

        public bool HasUnbuiltHands() => GetUnbuiltHandsCount() > 0;

        public bool HasBuiltHands() => DatabaseService.GetBuiltHandsCount() > 0;

        /// <summary>
        /// Drops every built statistic, so the next build starts again from the first hand.
        /// </summary>
        public static void ClearAllStatistics()
        {
            "delete from player_pdi; delete from tournament_info".ExecuteNonQuery();
            DatabaseService.SetValue(DatabaseService.HhIdOfLastBuiltHandKey, 0);
            DatabaseService.SetValue(DatabaseService.BuiltHandsCountKey, 0);
            Workflow.Get<PsdCache>().Clear();
            Workflow.Get<TournamentInfoRepository>().Clear();
            Workflow.EventAggregator.GetEvent<StatisticsCleared>().Publish(null);
        }
    }
}
