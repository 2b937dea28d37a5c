/*
 * Orders tournament winnings rows by the total buy-in (buy-in plus rake) of the BuyinRake in each
 * row's Title. A missing total sorts as 0.
 */
using System.ComponentModel;
using Common;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    public class BuyinReportSorter : ICustomSorter
    {
        #region Methods

        public int Compare(object x, object y)
        {
            var buyinRakeX = (((TournamentWinningsRow)x).Title).Cast<BuyinRake>();
            var amountX = buyinRakeX.BuyInTotal;

            var buyinRakeY = (((TournamentWinningsRow)y).Title).Cast<BuyinRake>();
            var amountY = buyinRakeY.BuyInTotal;

            // Descending multiplies by -1. Example: totals 11 and null compare as 11 against 0,
            // giving 1 ascending and -1 descending.
            return (amountX ?? 0).CompareTo(amountY ?? 0) * (SortDirection == ListSortDirection.Ascending ? 1 : -1);
        }

        #endregion

        #region Properties

        public ListSortDirection SortDirection { get; set; }
        #endregion
    }
}
