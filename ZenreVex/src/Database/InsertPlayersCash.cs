using System.Collections.Generic;
using System.Linq;
using Common;
using Npgsql;
using NpgsqlTypes;
using ZenreVex.DataModel;

namespace ZenreVex.Database
{
    /// <summary>
    /// Collects new players and writes their base stats into the players table with one INSERT on Execute.
    /// </summary>
    public class InsertPlayersCash
    {
        private readonly List<Player> players = new List<Player>();
        private readonly List<object[]> bulk = new List<object[]>();

        public virtual void Add(Player player) => players.Add(player);

        /// <summary>
        /// Adds the player's current values to the rows of the query.
        /// </summary>
        public virtual void GetBulkStr(Player player) => bulk.Add(new object[]
        {
            (int)player.Room, player.Nickname, player.BaseStats.VpipCases, player.BaseStats.PfrCases, player.BaseStats.VpipOpps,
            player.BaseStats.LimpCases, player.BaseStats.LimpOpps, player.BaseStats.Hands
        });

        public virtual string GetQuery()
        {
            bulk.Clear();
            players.ForEach(GetBulkStr);
            return @"INSERT INTO players (room_id, nickname, vpip_cases, pfr_cases, vpip_opps, limp_cases, limp_opps, hands)
SELECT * FROM unnest(@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)";
        }

        public virtual void Execute()
        {
            if (players.Count > 0)
            {
                var query = GetQuery();
                query.ExecuteNonQuery(bulk.Count == 0 ? new NpgsqlParameter[0] : Enumerable.Range(0, 8)
                    .Select(i => new NpgsqlParameter("p" + i, NpgsqlDbType.Array | (i == 1 ? NpgsqlDbType.Text : NpgsqlDbType.Integer))
                    {
                        Value = i == 1 ? bulk.Select(x => (string)x[1]).ToArray() : (object)bulk.Select(x => (int)x[i]).ToArray()
                    }).ToArray());
            }

            players.Clear();
            bulk.Clear();
        }
    }
}
