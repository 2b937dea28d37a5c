/*
 * Orders report rows by tournament type. The type comes from a winnings row's Title or from a
 * last-tournaments row's Type, so both row kinds can be sorted by one comparer. The types are then
 * compared with TournamentType's own CompareTo.
 */
using System.ComponentModel;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    public class TournamentTypeSorter : ICustomSorter
    {
        #region Methods

        public int Compare(object x, object y)
        {
            TournamentType tournamentTypeX;

            if (x is TournamentWinningsRow)
            {
                tournamentTypeX = ((x as TournamentWinningsRow).Title).Cast<TournamentType>();
            }
            else
            {
                // Anything other than a TournamentWinningsRow is read as a
                // LastTournamentsReportRow.
                tournamentTypeX = (x as LastTournamentsReportRow).Type;
            }

            TournamentType tournamentTypeY;
            if (y is TournamentWinningsRow)
            {
                tournamentTypeY = ((y as TournamentWinningsRow).Title).Cast<TournamentType>();
            }
            else
            {
                tournamentTypeY = (y as LastTournamentsReportRow).Type;
            }

            // Descending swaps the operands, reversing the order TournamentType.CompareTo gives.
            if (SortDirection == ListSortDirection.Ascending)
            {
                return tournamentTypeX.CompareTo(tournamentTypeY);
            }
            else
            {
                return tournamentTypeY.CompareTo(tournamentTypeX);
            }
        }

        #endregion

        #region Properties

        public ListSortDirection SortDirection { get; set; }
        #endregion
    }
}
