using System.Collections.Generic;
using System.Linq;
using Common;
using Npgsql;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Stored hands by their database ids, parsed as read.
    /// </summary>
    public static class HandsFromDatabaseProvider
    {
        public static Hand GetHand(int idInDatabase) => new[] { idInDatabase }.ToHandsFromDatabase().FirstOrDefault();

        /// <param name="sort">keeps the order of the given ids; otherwise rows come in the database's order</param>
        public static IEnumerable<Hand> ToHandsFromDatabase(this IEnumerable<int> handsIds, bool sort = false, bool checkFavorite = false)
        {
            var ids = handsIds.ToList();
            if (ids.Count == 0)
                yield break;

            var hands = sort ? QueryHelper.GetHandsQueryString(ids).ExecuteQuery(ReadHand)
                : "select hh_id, room_id, hh from handhistory where hh_id = any(@ids)".ExecuteQuery(ReadHand, null, new NpgsqlParameter("ids", ids.ToArray()));
            foreach (var hand in hands)
                if (hand != null)
                    yield return hand;
        }

        /// <summary>A row of hh_id, room_id, hh.</summary>
        internal static Hand ReadHand(NpgsqlDataReader dr) => Hand.FromDatabaseHh(dr.GetInt32(0), (Rooms)dr.GetInt16(1), dr.GetString(2));
    }
}
