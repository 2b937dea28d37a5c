/*
 * Sorts stack-size rows by the Left bound of each Range title. A descending sort swaps the
 * operands instead of negating the result. Ranges with equal Left compare as equal whatever their
 * Right bound.
 */
using System.Collections;
using System.ComponentModel;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
	public class StacksizeReportSorter : ICustomSorter, IComparer
	{
		public ListSortDirection SortDirection { get; set; }

		public int Compare(object x, object y)
		{
			Range rx = x.Cast<WinningsReportRow>().Title.Cast<Range>();
			Range ry = y.Cast<WinningsReportRow>().Title.Cast<Range>();
			double value;
			if (SortDirection == ListSortDirection.Ascending)
			{
				value = rx.Left;
				return value.CompareTo(ry.Left);
			}

			value = ry.Left;
			return value.CompareTo(rx.Left);
		}
	}
}
