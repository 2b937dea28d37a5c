/*
 * Formats a Range row title as a stack-size label in big blinds. Left 20 and Right 40 give "20-40
 * bb", and an infinite Right with Left 100 gives "100+ bb". CanConvert checks the type that
 * Convert casts to.
 */
using ZenreVex.Common;
using Range = ZenreVex.Common.Range;
using System;

namespace ZenreVex.DataView
{
	public class StacksizeReportRowTitleConverter : IReportRowTitleConverter
	{
		public string Convert(object rowTitle)
		{
			Range range = (Range)rowTitle;

			return $"{range.Left}{(double.IsPositiveInfinity(range.Right) ? "+" : $"-{range.Right}")} bb";
		}

		public bool CanConvert(object rowTitle)
		{
			return rowTitle is Range;
		}
	}
}
