using System.Collections.Generic;
using System.Linq;
using Common;
using Npgsql;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    public interface IPlayerStatisticsDataProvider
    {
        PlayersStatisticsData GetPsd(NicknameRoom player);
    }

    /// <summary>
    /// A player's full statistics read from the database each time, merging all of the player's player_pdi rows.
    /// </summary>
    public class PsdFromDatabaseProvider : IPlayerStatisticsDataProvider
    {
        public PlayersStatisticsData GetPsd(NicknameRoom player)
        {
            var result = new PlayersStatisticsData { Player = player };
            foreach (var psd in "select psd from player_pdi where room_id = @room and nickname = @nickname".ExecuteQuery(dr => ProtoHelper.Deserialize<PlayersStatisticsData>((byte[])dr[0]), null,
                         new NpgsqlParameter("room", (int)player.Room), new NpgsqlParameter("nickname", player.Nickname)))
                result.AddData(psd).AddReportData(psd.ReportData?.CashDatas, psd.ReportData?.TourneysDatas);
            result.ReportData?.CashDatas.Sort();
            result.ReportData?.TourneysDatas.Sort();
            return result;
        }
    }

    /// <summary>
    /// Holds a reader and its command; disposing it cancels the query first, so rows left unread after a break are not all
    /// read through.
    /// </summary>
    public sealed class CancelableDataReaderProxy : System.IDisposable
    {
        private readonly NpgsqlCommand command;

        public NpgsqlDataReader Dr { get; }

        public CancelableDataReaderProxy(NpgsqlDataReader dr, NpgsqlCommand command)
        {
            Dr = dr;
            this.command = command;
        }

        public void Dispose()
        {
            if (!Dr.IsClosed)
                command.Cancel();
            try
            {
                Dr.Dispose();
            }
            catch (PostgresException e) when (e.SqlState == PostgresErrorCodes.QueryCanceled)
            {
            }
        }
    }

    /// <summary>
    /// Players' full statistics, loaded on demand by merging all of a player's player_pdi rows (each flush adds one row).
    /// </summary>
    public class PsdCache : KeyValueCache<NicknameRoom, PlayersStatisticsData>, IPlayerStatisticsDataProvider
    {
        public PlayersStatisticsData GetPsd(NicknameRoom player) => GetItem(player);

        public override PlayersStatisticsData LoadItem(NicknameRoom player) => new PsdFromDatabaseProvider().GetPsd(player);

        public bool IsEmpty
        {
            get { lock (CachedItems) return CachedItems.Count == 0; }
        }

        /// <summary>
        /// Saves what is held in memory and not yet in the database.
        /// </summary>
        public virtual void FlushAllItems() => FlushChangedByAutoImport();

        public bool HasChangedAfterAutoImport()
        {
            lock (CachedItems)
                return CachedItems.Values.Any(x => x.IsChangedByAutoImport);
        }

        /// <summary>
        /// Writes what auto import added to cached players since the last flush as new player_pdi rows, then drops those players from the cache so they are read back whole.
        /// </summary>
        public void FlushChangedByAutoImport()
        {
            List<PlayersStatisticsData> changed;
            lock (CachedItems)
            {
                changed = CachedItems.Values.Where(x => x.IsChangedByAutoImport).ToList();
                changed.ForEach(x => CachedItems.Remove(x.Player));
            }

            if (changed.Count == 0)
                return;

            using var conn = ConnectionProvider.GetOpened();
            using var transaction = conn.BeginTransaction();
            foreach (var psd in changed)
                lock (psd)
                {
                    using var command = new NpgsqlCommand(@"delete from player_pdi where room_id = @room and nickname = @nickname;
insert into player_pdi (nickname, room_id, psd, pdi_map, winnings_summary, hands_count) values (@nickname, @room, @psd, @map, @summary, @hands)", conn, transaction);
                    command.Parameters.AddWithValue("room", (int)psd.Player.Room);
                    command.Parameters.AddWithValue("nickname", psd.Player.Nickname);
                    command.Parameters.AddWithValue("psd", ProtoHelper.SerializeToBytes(psd));
                    command.Parameters.AddWithValue("map", (object)PsdStatMapHelper.GetMapBytes(psd) ?? System.DBNull.Value);
                    command.Parameters.AddWithValue("summary", ProtoHelper.SerializeToBytes(psd.WinnningsSummary));
                    command.Parameters.AddWithValue("hands", psd.WinnningsSummary.TotalHandsCount);
                    command.ExecuteNonQuery();
                    psd.IsChangedByAutoImport = false;
                }
            transaction.Commit();
        }
    }
}
