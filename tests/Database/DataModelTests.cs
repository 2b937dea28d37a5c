using Xunit;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace Tests.Database
{
    public class DataModelTests
    {
        [Fact]
        public void MergingStatisticsAddsTotalsAndAdoptsTournamentSummaries()
        {
            var psd = new PlayersStatisticsData { Player = "a".ToNicknameRoom(Rooms.PokerStars), TotalHandsCount = 3 };
            psd.WinnningsSummary.CashWinData.HandsCount = 3;
            var other = new PlayersStatisticsData { Player = psd.Player, TotalHandsCount = 4 };
            other.WinnningsSummary.CashWinData.HandsCount = 4;
            other.TournamentSummaries.IncrementRebuys(7, 2);

            psd.AddData(other);

            Assert.Equal(7, psd.TotalHandsCount);
            Assert.Equal(7, psd.WinnningsSummary.TotalHandsCount);
            Assert.Same(other.TournamentSummaries, psd.TournamentSummaries);
        }

        [Fact]
        public void TournamentRoiIsTheMeanOfTheTournamentsRois()
        {
            var data = new TournamentsWinData();
            data.OnFinishedTournament(15, 10);
            data.OnFinishedTournament(15, 10);
            data.OnFinishedTournament(30, 10);

            Assert.Equal(1.0, data.Roi, 6);
            Assert.Equal(30, data.NetWon, 6);
            Assert.Equal(3, data.CompletedTournamentsCount);
        }
    }
}
