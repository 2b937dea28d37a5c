/*
 * Groups report hand data by its Room value, so each room becomes one report group.
 */
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	public class RoomsReportPolicy : IReportGroupPolicy
	{
		public object GetGroup(ReportHandData reportHandData)
		{
			return reportHandData.Room;
		}
	}
}
