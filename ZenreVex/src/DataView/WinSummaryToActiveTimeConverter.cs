/*
 * Formats a win-graph summary's played time as active hours and minutes. Hours are TotalHours
 * truncated, so 1 day, 3 hours and 5 minutes shows as 27 hours and 5 minutes.
 */
using System;
using System.Globalization;
using Common;
using ZenreVex.Properties;

namespace ZenreVex.DataView
{
	public class WinSummaryToActiveTimeConverter : MarkupConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			var winGraphSummary = (WinGraphSummary)value;
			return string.Format("{0} {1}{2} {3}{4}", Properties.Common.Active, (int)winGraphSummary.TimePlayed.TotalHours, Properties.Common.HoursAbbreviation, winGraphSummary.TimePlayed.Minutes, Properties.Common.MinutesAbbreviation);
		}
	}
}
