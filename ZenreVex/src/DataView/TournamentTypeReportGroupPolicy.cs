/*
 * Groups tournament summaries by a TournamentType built from the tournament info, not from the
 * summary.
 */
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class TournamentTypeReportGroupPolicy : ITournamentSummaryGroupPolicy
    {
        #region Methods

        public object GetGroup(PlayerTournamentSummary summary, TournamentInfo tournamentInfo)
        {
            return TournamentType.FromTournamentInfo(tournamentInfo);
        }

        #endregion
    }
}
