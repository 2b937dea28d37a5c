/*
 * Keeps range report results in a reports table keyed by report id, with header and data stored as
 * separate serialized byte columns, and builds game type totals from each player's stat data read
 * through PsdFromDatabaseProvider. Saving, header and data reads, existence checks and deletion
 * all address the single row of a report id.
 */
using Common;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Poker;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace ZenreVex.RangeResearch
{
    public class RangeResearchDbServiceOnlyPlayers : IRangeResearchDbService
    {
        /// <summary>
        /// Deleting first means saving again replaces the report's row instead of adding a second
        /// one.
        /// </summary>
        public void SaveReport(RangeReportResult result)
        {
            QueryExtensions.ExecuteNonQuery($"DELETE FROM reports WHERE report_id = {result.Header.Report.Id}");
            QueryExtensions.ExecuteNonQuery($"INSERT INTO reports(report_id, header, data) VALUES({result.Header.Report.Id}, :header, :data)",
                new Npgsql.NpgsqlParameter("header", NpgsqlTypes.NpgsqlDbType.Bytea) { Value = result.Header.SerializeToBytes() },
                new Npgsql.NpgsqlParameter("data", NpgsqlTypes.NpgsqlDbType.Bytea) { Value = result.Data.SerializeToBytes() });
        }

        /// <summary>
        /// Returns the default value when no row exists for the id.
        /// </summary>
        public RangeReportResultData GetReportData(int reportId, int gameTypeOptionId, IReportLoadingObserver observer)
        {
            return QueryExtensions.ExecuteQuery($"SELECT data FROM reports WHERE report_id = {reportId}", dr => ProtoHelper.Deserialize<RangeReportResultData>((byte[])dr[0])).FirstOrDefault();
        }

        /// <summary>
        /// Players without stat data, or without data for the game type, add nothing but still
        /// advance the observer; on cancellation the totals gathered so far are returned.
        /// </summary>
        public GameTypeStatData GetReportData(IEnumerable<NicknameRoom> players, IRangeReportBuildObserver observer, int gameTypeOptionId, CancellationToken cancellationToken)
        {
            var gameTypeStatData = new GameTypeStatData();
            var psdProvider = new PsdFromDatabaseProvider();
            foreach (var player in players)
            {
                if (cancellationToken.IsCancellationRequested)
                    break;

                var psd = psdProvider.GetPsd(player);
                if (psd != null)
                {
                    var dt = psd.GetGameTypeDataFull(gameTypeOptionId);
                    if (dt != null)
                        gameTypeStatData.AddData(dt);
                }

                observer?.OnPlayersDataLoaded();
            }

            return gameTypeStatData;
        }

        /// <summary>
        /// The query selects 1 for an existing row, so only that result gives true.
        /// </summary>
        public bool HasData(int reportId)
        {
            return QueryExtensions.ExecuteInt($"SELECT 1 FROM reports WHERE report_id = {reportId}") == 1;
        }

        public void DeleteReport(int reportId)
        {
            QueryExtensions.ExecuteNonQuery($"DELETE FROM reports WHERE report_id = {reportId}");
        }

        /// <summary>
        /// Reads the header column the same way GetReportData reads the data column.
        /// </summary>
        public RangeReportResultHeader GetReportHeader(int reportId)
        {
            return QueryExtensions.ExecuteQuery($"SELECT header FROM reports WHERE report_id = {reportId}", dr => ProtoHelper.Deserialize<RangeReportResultHeader>((byte[])dr[0])).FirstOrDefault();
        }
    }
}
