/*
 * Gathers the report data of the given players into a new PlayerReportData, taking each player's
 * statistics from the PsdCache held by Workflow. Players without cached statistics or without
 * report data are skipped, and an empty list yields an empty result.
 */
using System.Collections.Generic;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    public class PlayerReportDataHelper
    {
        /// <summary>
        /// Грузим репортные данные игроков
        /// </summary>
        public static PlayerReportData LoadReportHandData(List<NicknameRoom> players)
        {
            PsdCache psdCache = Workflow.Get<PsdCache>();
            PlayerReportData res = new PlayerReportData();

            foreach (NicknameRoom player in players)
            {
                PlayersStatisticsData psd = psdCache.GetPsd(player);

                if (psd?.ReportData != null)
                {
                    res.Add(psd.ReportData);
                }
            }

            return res;
        }
    }
}
