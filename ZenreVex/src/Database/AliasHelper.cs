/*
 * Merges the cached statistics of several nicknames into one combined alias statistics object. The
 * async wrapper runs the synchronous merge as a separate task. The merge takes each player's data
 * from the PsdCache held by Workflow and seeds the result from the first non-null entry. It then
 * folds every later entry into that result and gathers their cash and tournament report rows into
 * two lists, which are added and sorted at the end.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using JetBrains.Annotations;

namespace ZenreVex.Database
{
    /// <summary>
    /// Хэлпер для Алиасов
    /// </summary>
    public class AliasHelper
    {
        [NotNull]
        public static async Task<PlayersStatisticsData> GetPlayersPsdAsync([NotNull] List<NicknameRoom> players)
        {
            // The list is read inside the started task, so callers should leave it unchanged until
            // the await completes.
            return await Task<PlayersStatisticsData>.Factory.StartNew(() => GetPlayersPsd(players));
        }

        /// <summary>
        /// Сложить несолько статистик игроков в одну единую
        /// </summary>
        /// <param name="players">Массив игроков</param>
        [CanBeNull]
        public static PlayersStatisticsData GetPlayersPsd([NotNull] List<NicknameRoom> players)
        {
            PlayersStatisticsData res = null;

            List<ReportHandData> cashDatasTotal = new List<ReportHandData>();
            List<ReportHandData> tourneyDatasTotal = new List<ReportHandData>();

            // With exactly one player nothing is merged: the cached object is returned as it is,
            // so it keeps its own Player and IsAlias is not set on it.
            if (players.Count == 1)
            {
                return Workflow.Get<PsdCache>().GetPsd(players[0]);
            }

            foreach (NicknameRoom player in players)
            {
                PlayersStatisticsData psd = Workflow.Get<PsdCache>().GetPsd(player);

                if (psd != null)
                {
                    if (res == null)
                    {
                        // The first non-null statistics are cloned to become the base, and the
                        // empty NicknameRoom plus IsAlias mark the clone as belonging to no single
                        // player.
                        res = psd.CloneByProto();
                        res.Player = new NicknameRoom();
                        res.IsAlias = true;
                    }
                    else
                    {
                        res.AddData(psd);

                        if (psd.ReportData != null)
                        {
                            if (psd.ReportData.CashDatas.Count > 0)
                            {
                                cashDatasTotal.AddRange(psd.ReportData.CashDatas);
                            }

                            if (psd.ReportData.TourneysDatas.Count > 0)
                            {
                                tourneyDatasTotal.AddRange(psd.ReportData.TourneysDatas);
                            }
                        }
                    }
                }
            }

            // When every cache lookup returned null, res is still null here, which is why the
            // calls below are null-conditional.
            if (cashDatasTotal.Count > 0 || tourneyDatasTotal.Count > 0)
            {
                res?.AddReportData(cashDatasTotal, tourneyDatasTotal);
                // The reports read the merged data in date order, as a single player's.
                res?.ReportData.CashDatas.Sort();
                res?.ReportData.TourneysDatas.Sort();
            }

            // Null for an empty list, or when no player had cached statistics.
            return res;
        }
    }
}
