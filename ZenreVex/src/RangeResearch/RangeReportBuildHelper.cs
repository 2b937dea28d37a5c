/*
 * Picks the players that match a range report and returns them lazily as NicknameRoom keys. A
 * static constructor resolves three shared services from Workflow once, and Evaluate filters a
 * player by room, base stats range and color marker. When the report expression has no filters,
 * players from the players repository are tested with Evaluate alone. Otherwise rows of player_pdi
 * are streamed and grouped per player in a dictionary, and their stat maps are merged until the
 * summed row hand counts equal the repository's hand count, when the expression is tested. The
 * observer is told of each processed and each found player.
 */
using Common;
using HandEvaluator;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Poker;
using Npgsql;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

namespace ZenreVex.RangeResearch
{
    public class RangeReportBuildHelper
    {
        private static PlayersBaseStatsRepository _baseStatsRepository;
        private static IColorMarkersProvider _colorMarkersProvider;
        private static IPlayerStatisticsDataProvider _playerStatisticsDataProvider;

        static RangeReportBuildHelper()
        {
            _baseStatsRepository = Workflow.Get<PlayersBaseStatsRepository>();
            _colorMarkersProvider = Workflow.Get<IColorMarkersProvider>();
            _playerStatisticsDataProvider = Workflow.Get<IPlayerStatisticsDataProvider>();
        }

        /// <summary>
        /// Per-player accumulator while that player's rows are read: Psd merges the stat maps of
        /// the rows, ActualHandsCount sums their hands_count, and Evaluated keeps the first row's
        /// filter verdict so later rows of a rejected player are not deserialized.
        /// </summary>
        private class PlayerPsdData
        {
            public PsdStatMap Psd;
            public int HandsCount;
            public int ActualHandsCount;
            public bool Evaluated;
        }

        /// <summary>
        /// Rejects a player when the report fixes another room, when a non-default base stats range
        /// misses the player's base stats or they are absent, or when a marker condition is set and
        /// the player has no marker or the wrong one.
        /// </summary>
        private static bool Evaluate(NicknameRoom nicknameRoom, RangeReport report, bool isReportRangeDefault, GameTypeOption gameTypeOption)
        {
            if (report.Room != null && report.Room != nicknameRoom.Room)
                return false;

            if (!isReportRangeDefault)
            {
                var baseStatsData = _baseStatsRepository.Get(nicknameRoom.Nickname, nicknameRoom.Room);
                if (baseStatsData == null || !report.BaseStatsRange.Hits(baseStatsData))
                    return false;
            }

            if (report.ColorMarkerId != Guid.Empty || report.IsReg || report.IsFish)
            {
                var clk = _colorMarkersProvider.GetMarker(nicknameRoom, gameTypeOption)?.ColorMarker;
                if (clk == null)
                    return false;

                // IsReg needs a reg marker and IsFish a non-reg marker, so with both set no marker
                // passes; a zero ColorMarkerId leaves the marker id unchecked.
                if (!((report.ColorMarkerId == Guid.Empty || report.ColorMarkerId == clk.Id) &&
                    (!report.IsReg || clk.IsReg) &&
                    (!report.IsFish || !clk.IsReg)))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Because this is an iterator, the null check and the loaded check run only when
        /// enumeration starts, not at the call.
        /// </summary>
        public static IEnumerable<NicknameRoom> GetDatas(RangeReport report, CancellationToken cancellationToken, IRangeReportBuildObserver observer)
        {
            if (report == null)
                throw new ArgumentNullException(nameof(report));

            // Fish and reg checks go through color markers, which follow the game type's fish/reg
            // rule over the base stats for players the user did not mark.
            if (!report.BaseStatsRange.IsDefault() || report.IsFish || report.IsReg)
            {
                if (!_baseStatsRepository.IsLoaded)
                    throw new InvalidOperationException("BaseStatsRepository is not loaded");
            }

            LogSessions.RangeResearch.EnterMethod(nameof(GetDatas));

            var gameTypeOption = ConfigGameTypes.I.GetGameTypeOrThrow(report.GameTypeOptionId);
            var isReportRangeDefault = report.BaseStatsRange.IsDefault();
            var playerRepository = Workflow.Get<PlayersRepository>();
            playerRepository.WaitUntilLoaded();
            // With no filters no stat maps are needed, so the database read is skipped and the
            // base filters alone decide.
            if (report.Expression.FiltersIds.Count == 0)
            {
                foreach (var x in playerRepository.GetAllPlayers())
                {
                    if (cancellationToken.IsCancellationRequested)
                        break;

                    observer?.OnFindingPlayerProcessed();
                    if (!Evaluate(x.Player, report, isReportRangeDefault, gameTypeOption))
                        continue;

                    observer?.OnPlayerFound();
                    yield return x.Player;
                }
                LogSessions.RangeResearch.LeaveMethod(nameof(GetDatas));
                yield break;
            }

            var dict = new Dictionary<NicknameRoom, PlayerPsdData>();
            // Converted once so every row's map read gets the same short ids.
            var filtersIds = report.Expression.FiltersIds.Select(x => x.GetFilterShortId()).ToList();

            using (var connection = ConnectionProvider.GetOpened())
            using (var cmd = new NpgsqlCommand("select nickname, room_id, pdi_map, hands_count from player_pdi", connection))
            using (var cdr = new CancelableDataReaderProxy(cmd.ExecuteReader(), cmd))
            {
                while (cdr.Dr.Read())
                {
                    if (cancellationToken.IsCancellationRequested)
                        break;

                    // The key is built from the nickname text and the numeric room id column.
                    var key = cdr.Dr[0].ToString().ToNicknameRoom((Rooms)Convert.ToInt32(cdr.Dr[1]));

                    // The hero's own nickname for the room, matched case-insensitively, is never
                    // reported.
                    if (string.Equals(ConfigRooms.I.GetHeroname(key.Room), key.Nickname, StringComparison.OrdinalIgnoreCase))
                        continue;

                    Dictionary<ushort, StatData> psdMap = null;
                    // Only the first row of a player runs Evaluate and fetches the expected hand
                    // count from the players repository; later rows reuse the entry.
                    if (!dict.TryGetValue(key, out var data))
                    {
                        data = new PlayerPsdData() { Evaluated = Evaluate(key, report, isReportRangeDefault, gameTypeOption) };
                        dict.Add(key, data);
                        data.HandsCount = playerRepository.GetPlayer(key).HandsCount;

                        if (!report.BaseStatsRange.HandsRange.Contains(data.HandsCount))
                            data.Evaluated = false;
                    }

                    // Summed before the Evaluated branch so completion is detected for rejected
                    // players too.
                    data.ActualHandsCount += cdr.Dr[3].ToInt();

                    if (data.Evaluated)
                    {
                        try
                        {
                            using (var ms = new MemoryStream((byte[])cdr.Dr[2]))
                                psdMap = PsdStatMapHelper.ReadMap(ms, report.GameTypeOptionId, filtersIds);
                        }
                        catch (Exception e)
                        {
                            LogSessions.RangeResearch.LogExceptionUnique("in deserializing psd_map", e);
                            // A row that fails to deserialize skips the remaining steps, but its
                            // hands are already counted; if it was the last row, the player is
                            // never tested or yielded.
                            continue;
                        }

                        if (psdMap != null && psdMap.Count > 0)
                        {
                            if (data.Psd == null)
                                data.Psd = new PsdStatMap { Data = psdMap };
                            else
                                data.Psd.Add(psdMap);
                        }

                        // Example: the repository says 300 hands and the rows carry 120 and 180;
                        // after the first row 120 differs from 300 and the loop moves on; after
                        // the second the sum is 300 and the player is tested. If the sums never
                        // meet, the player is never yielded.
                        if (data.HandsCount != data.ActualHandsCount)
                            continue;

                        // Removing the finished entry bounds the dictionary; a later row with the
                        // same key would start a fresh entry.
                        dict.Remove(key);

                        observer?.OnFindingPlayerProcessed();
                        // A player whose rows gave no non-empty map counts as processed but is
                        // never found.
                        if (data.Psd == null || !report.Expression.TryEvaluate(data.Psd))
                            continue;

                        observer?.OnPlayerFound();
                        yield return key;
                    }
                    else
                    {
                        // Rejected players are reported as processed once all their rows are read,
                        // so every player is counted once.
                        if (data.HandsCount == data.ActualHandsCount)
                        {
                            dict.Remove(key);
                            observer?.OnFindingPlayerProcessed();
                        }
                    }
                }
            }

            // Reached after the reader and connection are disposed, also when the loop was
            // cancelled.
            LogSessions.RangeResearch.LeaveMethod(nameof(GetDatas));
        }
    }
}
