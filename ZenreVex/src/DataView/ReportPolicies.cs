/*
 * Supplies grouping keys and a row sorter for reports. Each group policy maps one ReportHandData
 * to an object key: fish count, position, big-blind amount, or a merged position bucket.
 * PositionsReportPolicy first remaps the MP1 and MP2 seats at six-handed tables, then folds
 * positions matching the early or middle masks into UTG or MP. Any other position passes through
 * unchanged. The sorter orders report rows by reading their titles as integers.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ZenreVex.DataView
{
    public class FishCountReportPolicy : IReportGroupPolicy
    {
        public object GetGroup(ReportHandData reportHandData)
        {
            return reportHandData.FishCount;
        }
    }

    public class FishCountReportSorter : ICustomSorter, System.Collections.IComparer
    {
		public ListSortDirection SortDirection { get; set; }

		/// <summary>
		/// Both arguments are cast to WinningsReportRow, and each Title is cast to int. Any
		/// direction other than Ascending sorts descending. For example, titles 2 and 5 give a
		/// negative result when ascending and a positive one when descending.
		/// </summary>
		public int Compare(object x, object y)
        {
            var xRow = x.Cast<WinningsReportRow>();
            var yRow = y.Cast<WinningsReportRow>();

			int xInt = xRow.Title.Cast<int>();
			int yInt = yRow.Title.Cast<int>();

			if (SortDirection == ListSortDirection.Ascending)
				return xInt.CompareTo(yInt);

			return yInt.CompareTo(xInt);
		}
    }

    public class PositionsFullRingReportPolicy : IReportGroupPolicy
    {
        public object GetGroup(ReportHandData reportHandData)
        {
            return reportHandData.Position;
        }
    }

    public class BbAmountReportPolicy : IReportGroupPolicy
    {
        public object GetGroup(ReportHandData reportHandData)
        {
            return reportHandData.BbAmountInDollarsOrChips;
        }
    }

    public class PositionsReportPolicy : IReportGroupPolicy
    {
        /// <summary>
        /// 896 is 128+256+512, so it selects bits 7 to 9 of the Positions value; 112 is 16+32+64,
        /// selecting bits 4 to 6.
        /// </summary>
        private const int EarlyPositionsMask = 896;
        private const int MiddlePositionsMask = 112;

        public object GetGroup(ReportHandData reportHandData)
        {
            // This runs before the masks, so at six-handed tables MP1 and MP2 map to UTG and MP
            // without reaching the mask tests.
            if (reportHandData.TableSize == 6)
            {
                if (reportHandData.Position == Positions.MP1)
                    return Positions.UTG;
                if (reportHandData.Position == Positions.MP2)
                    return Positions.MP;
            }
            // The early mask is tested first, so a value with bits in both masks groups as UTG.
            if (((int)reportHandData.Position & EarlyPositionsMask) > 0)
                return Positions.UTG;
            if (((int)reportHandData.Position & MiddlePositionsMask) > 0)
                return Positions.MP;
            return reportHandData.Position;
        }
    }
}
