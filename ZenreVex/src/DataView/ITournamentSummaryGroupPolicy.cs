using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public interface ITournamentSummaryGroupPolicy
    {
        object GetGroup(PlayerTournamentSummary summary, TournamentInfo tournamentInfo);
    }
}
