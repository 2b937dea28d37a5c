/*
 * Orders winnings report rows by their Title, converted with Cast to Positions, so a sort can run
 * in the direction held in SortDirection.
 */
using System.Collections;
using System.ComponentModel;

using Common;
using ZenreVex.Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class PositionsReportSorter : ICustomSorter, IComparer
    {
        public int Compare(object x, object y)
        {
            var finalX = x.Cast<WinningsReportRow>().Title.Cast<Positions>();
            var finalY = y.Cast<WinningsReportRow>().Title.Cast<Positions>();

            if (finalX == finalY)
                return 0;

            // Equal positions give 0. Ascending returns 1 when x is greater, and descending flips
            // the sign, so the same pair swaps places.
            if (SortDirection == ListSortDirection.Ascending)
                return finalX > finalY ? 1 : -1;

            return finalX > finalY ? -1 : 1;
        }

        public ListSortDirection SortDirection { get; set; }
    }
}
