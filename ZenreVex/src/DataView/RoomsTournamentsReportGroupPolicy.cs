/*
 * Groups tournament summaries by their tournament's room, ignoring the summary itself.
 */
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class RoomsTournamentsReportGroupPolicy : ITournamentSummaryGroupPolicy
    {
        #region Methods

        public object GetGroup(PlayerTournamentSummary summary, TournamentInfo tournamentInfo)
        {
            return tournamentInfo.Room;
        }

        #endregion
    }
}
