/*
 * Hosts the hands tab window and three comparers that order HandInTabsData rows by EV-adjusted net
 * won, net won or date played. Each comparer reads the direction from its SortDirection property,
 * and the grid is expected to pass it HandInTabsData items, since anything else fails the cast.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Properties;

namespace ZenreVex.DataView
{
	public partial class HandsTabsWindow : MaterialDalronexDesign.MaterialWindow
	{
		public HandsTabsWindow()
		{
			InitializeComponent();
		}
	}

	public class HandsInTabEvNetWonSorter : ICustomSorter, System.Collections.IComparer
	{
		public System.ComponentModel.ListSortDirection SortDirection { get; set; }
		public int Compare(object x, object y)
		{
			var hand1 = (HandInTabsData)x;
			var hand2 = (HandInTabsData)y;
			// With Descending, x is compared against y. For example, EV results of -5 and 3 give a
			// negative result, placing -5 first. Any other direction swaps the operands and
			// reverses that order.
			if (SortDirection == System.ComponentModel.ListSortDirection.Descending)
				return hand1.EvNetWon.CompareTo(hand2.EvNetWon);
			else
				return hand2.EvNetWon.CompareTo(hand1.EvNetWon);
		}
	}

	public class HandsInTabNetWonSorter : ICustomSorter, System.Collections.IComparer
	{
		public System.ComponentModel.ListSortDirection SortDirection { get; set; }
		public int Compare(object x, object y)
		{
			var hand1 = (HandInTabsData)x;
			var hand2 = (HandInTabsData)y;
			// Follows the same operand order as the EV sorter, but compares the hero's result
			// without the all-in EV difference.
			if (SortDirection == System.ComponentModel.ListSortDirection.Descending)
				return hand1.NetWon.CompareTo(hand2.NetWon);
			else
				return hand2.NetWon.CompareTo(hand1.NetWon);
		}
	}

	public class HandsInTabDatePlayerSorter : ICustomSorter, System.Collections.IComparer
	{
		public System.ComponentModel.ListSortDirection SortDirection { get; set; }
		public int Compare(object x, object y)
		{
			var hand1 = (HandInTabsData)x;
			var hand2 = (HandInTabsData)y;
			// Uses the hand's DatePlayed, so rows are ordered by time played, with the same
			// direction handling as the other two sorters.
			if (SortDirection == System.ComponentModel.ListSortDirection.Descending)
				return hand1.Hand.DatePlayed.CompareTo(hand2.Hand.DatePlayed);
			else
				return hand2.Hand.DatePlayed.CompareTo(hand1.Hand.DatePlayed);
		}
	}
}
