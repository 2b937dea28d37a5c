/*
 * Groups a player's winnings by how many tables were active when each hand was played. Tourney or
 * cash hands that fall inside the date range are walked in list order. Each table is keyed by
 * TableNameMask and remembered with the date of its latest hand. Tables whose last hand is older
 * than HandsFlowHelper.MaxHandInterval are dropped. The number of tables left becomes the row key
 * and title, and every counted hand is also added to the summary.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public class MultiTableReportViewModel : WinningsReportViewModel
    {
        public MultiTableReportViewModel(bool isTourney, IPlayersProvider players)
            : base(ReportTypes.MultiTable, null, null, isTourney, players, null, null) { }

        protected override List<WinningsReportRow> GetRows(PlayerReportData playerReportData,
            CancellationToken cancellationToken, ReportDateRange dateRange, IReportGroupPolicy reportGroupPolicy, out WinningsData summary)
        {
            // Maps each table key to the date of its most recent hand seen so far.
            var activeTables = new Dictionary<int, System.DateTime>();

            summary = new WinningsData(IsTourney);
            var rows = new Dictionary<int, WinningsReportRow>();
            foreach (var reportHandData in (IsTourney ? playerReportData.TourneysDatas : playerReportData.CashDatas)
                .Where(x => dateRange.Hits(x.Date)))
            {
                if (CancellationTokenSource.IsCancellationRequested)
                {
                    // On cancellation it returns null instead of partial rows, and the summary is
                    // left partly filled.
                    return null;
                }

                // The current hand's table is stamped before the timeout sweep, so that table is
                // never dropped and the key is at least 1.
                activeTables.AddOrSet(reportHandData.TableNameMask, reportHandData.Date);
                var timeouted = new List<int>();
                foreach (var kvp in activeTables)
                {
                    if (reportHandData.Date - kvp.Value > HandsFlowHelper.MaxHandInterval)
                    {
                        timeouted.Add(kvp.Key);
                    }
                }

                timeouted.ForEach(x => activeTables.Remove(x));

                // Example: with an interval of 5 minutes, tables A and B last seen 1 and 10
                // minutes before a hand on C leave A and C active, so the hand goes to row 2.
                var key = activeTables.Count;
                if (rows.TryGetValue(key, out var row))
                {
                    row.WinningsData.Add(reportHandData);
                    row.ReportHandDatas.Add(reportHandData);
                }
                else
                {
                    rows.Add(key, new WinningsReportRow
                    {
                        Title = key,
                        ReportHandDatas = new List<ReportHandData> { reportHandData },
                        WinningsData = new WinningsData(reportHandData),
                    });
                }

                summary.Add(reportHandData);
            }

            // Rows come out in dictionary order and are not sorted by table count.
            return rows.Values.ToList();
        }
    }
}
