/*
 * Groups report hands by game type, using ReportGameType.FromReportHandData as the group key.
 */
using ZenreVex.Poker;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public class ResultsReportPolicy : IReportGroupPolicy
    {
        public object GetGroup(ReportHandData reportHandData)
        {
            return ReportGameType.FromReportHandData(reportHandData);
        }
    }
}
