/*
 * Orders winnings rows whose titles are ReportGameType values. Fields are compared in turn: big
 * blind amount, table size, then the no-limit, pot-limit, limit, zoom and cap flags. The first
 * difference decides the order, and SortDirection flips its sign.
 */
using System.Collections;
using System.ComponentModel;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
	public class ResultsReportSorter : ICustomSorter, IComparer
	{
		public ListSortDirection SortDirection { get; set; }

		public int Compare(object x, object y)
		{
			ReportGameType cx = x.Cast<WinningsReportRow>().Title.Cast<ReportGameType>();
			ReportGameType cy = y.Cast<WinningsReportRow>().Title.Cast<ReportGameType>();
			// Example: BBAmount 2 against 1 returns 1 when ascending and -1 when descending.
			int sortDirection = (SortDirection == ListSortDirection.Ascending ? 1 : -1);

			if (cx.BBAmount != cy.BBAmount)
			{
				if (cx.BBAmount > cy.BBAmount)
					return sortDirection;
				else
					return -sortDirection;
			}

			if (cx.TableSize != cy.TableSize)
			{
				if (cx.TableSize > cy.TableSize)
					return sortDirection;
				else
					return -sortDirection;
			}

			// For each flag, the row with the flag set sorts after the other one when ascending.
			if (cx.IsNoLimit != cy.IsNoLimit)
			{
				if (cx.IsNoLimit)
					return sortDirection;
				else
					return -sortDirection;
			}

			if (cx.IsPotLimit != cy.IsPotLimit)
			{
				if (cx.IsPotLimit)
					return sortDirection;
				else
					return -sortDirection;
			}

			if (cx.IsLimit != cy.IsLimit)
			{
				if (cx.IsLimit)
					return sortDirection;
				else
					return -sortDirection;
			}

			if (cx.IsZoom != cy.IsZoom)
			{
				if (cx.IsZoom)
					return sortDirection;
				else
					return -sortDirection;
			}

			if (cx.IsCap != cy.IsCap)
			{
				if (cx.IsCap)
					return sortDirection;
				else
					return -sortDirection;
			}

			// Rows that match on every compared field are equal in either direction.
			return 0;
		}
	}
}
