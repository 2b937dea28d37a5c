/*
 * Bulk-loads player statistics into player_pdi through PostgreSQL binary COPY, writing one row per
 * PlayersStatisticsData.
 */
using Common;
using ZenreVex.DataModel;
using ZenreVex.Database;
using Npgsql;

namespace ZenreVex.Import
{
    public class SavePsdCachePartialCopyIn : PgCopyIn<PlayersStatisticsData>
    {
        public SavePsdCachePartialCopyIn()
            : base("COPY player_pdi (nickname, room_id, psd, pdi_map, winnings_summary, hands_count) FROM STDIN (FORMAT BINARY)")
        {
        }

        protected override void WriteIntoStream(PlayersStatisticsData psd, NpgsqlBinaryImporter writer)
        {
            // Binary COPY matches values to columns by position, so these six writes must keep the
            // order and types of the column list in the constructor.
            writer.Write(psd.Player.Nickname, NpgsqlTypes.NpgsqlDbType.Text);
            // The room enum goes in as its integer value for the Integer room_id column.
            writer.Write((int)psd.Player.Room, NpgsqlTypes.NpgsqlDbType.Integer);
            writer.Write(ProtoHelper.SerializeToBytes(psd), NpgsqlTypes.NpgsqlDbType.Bytea);
            writer.Write(PsdStatMapHelper.GetMapBytes(psd), NpgsqlTypes.NpgsqlDbType.Bytea);
            writer.Write(ProtoHelper.SerializeToBytes(psd.WinnningsSummary), NpgsqlTypes.NpgsqlDbType.Bytea);
            writer.Write(psd.WinnningsSummary.TotalHandsCount, NpgsqlTypes.NpgsqlDbType.Integer);
        }
    }
}
