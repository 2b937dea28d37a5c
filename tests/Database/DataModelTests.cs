using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using ZenreVex.Database;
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
        public void MergingPlayersIntoAnEmptyTotalLeavesEachPlayersOwnWinnings()
        {
            PlayerHandsData Player(int hands) => new PlayerHandsData { WinningsSummary = new PlayerWinningsSummary { CashWinData = { HandsCount = hands } } };
            var first = Player(3);

            var total = new PlayerHandsData().Add(first).Add(Player(4));

            Assert.Equal(7, total.HandsCount);
            Assert.Equal(3, first.HandsCount);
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

        [Fact]
        public void MergingStatDataPoolsTheActionProfitMeanAndDeviation()
        {
            var a = new StatData { Cases = 2, Opportunities = 4, ActionProfitAverage = 10 };

            a.AddData(new StatData { Cases = 3, Opportunities = 5, ActionProfitAverage = 20 });

            Assert.Equal((5, 9), (a.Cases, a.Opportunities));
            Assert.Equal(16, a.ActionProfitAverage, 4);
            Assert.Equal(System.Math.Sqrt(24), a.ActionProfitDispersion, 4);
        }

        [Fact]
        public void MergingStatDataWithoutCasesKeepsTheActionProfitMean()
        {
            var a = new StatData { Opportunities = 4 };

            a.AddData(new StatData { Opportunities = 5 });
            a.AddData(new StatData { Cases = 2, Opportunities = 2, ActionProfitAverage = 10 });

            Assert.Equal(10, a.ActionProfitAverage, 4);
            Assert.Equal(0, a.ActionProfitDispersion, 4);
        }

        [Fact]
        public void MergingTournamentDataWeightsRoiByTournamentsAndCountsFreerolls()
        {
            var a = new TournamentsWinData { HandsCount = 10 };
            a.OnFinishedTournament(15, 10);
            a.OnFinishedTournament(15, 10);
            var b = new TournamentsWinData { HandsCount = 5 };
            b.OnFinishedTournament(30, 10);
            var freeroll = new TournamentsWinData();
            freeroll.OnFinishedTournament(100, 0);

            a.Add(b);
            a.Add(freeroll);

            Assert.Equal(1.0, a.Roi, 6);
            Assert.Equal((4, 15), (a.CompletedTournamentsCount, a.HandsCount));
            Assert.Equal(30, a.NetWon, 6);
        }

        [Fact]
        public void AHandWithARebuyButNoFinishedTournamentLeavesTheMergedRoi()
        {
            // As the import folds each hand's summary into the player's, a rebuy hand after or
            // before a finished tournament.
            var finished = new TournamentsWinData();
            finished.OnFinishedTournament(15, 10);
            var rebuy = new TournamentsWinData();
            rebuy.OnDidRebuy(10);
            var after = new TournamentsWinData();
            var before = new TournamentsWinData();

            after.Add(finished);
            after.Add(rebuy);
            before.Add(rebuy);
            before.Add(finished);

            Assert.Equal((0.5, -5), (after.Roi, after.NetWon));
            Assert.Equal(0.5, before.Roi, 6);
        }

        [Fact]
        public void PdiMapReadsBackTheStatsOfTheAskedGameTypeAndFilters()
        {
            var psd = new PlayersStatisticsData();
            psd.GameTypeDatas[5] = new GameTypeStatData { FiltersData = new Dictionary<ushort, StatData> { [9] = new StatData { Cases = 1, Opportunities = 2 }, [3] = new StatData { Cases = 4, Opportunities = 7, WonHandCases = 1 } } };
            psd.GameTypeDatas[6] = new GameTypeStatData { FiltersData = new Dictionary<ushort, StatData> { [3] = new StatData { Cases = 8 } } };
            var bytes = PsdStatMapHelper.GetMapBytes(psd);

            var map = PsdStatMapHelper.ReadMap(new MemoryStream(bytes), 5, new List<ushort> { 3, 4, 9 });

            Assert.Equal(new ushort[] { 3, 9 }, map.Keys.OrderBy(x => x));
            Assert.Equal((4, 7, 1), (map[3].Cases, map[3].Opportunities, map[3].WonHandCases));
            Assert.Equal(8, PsdStatMapHelper.ReadMap(new MemoryStream(bytes), 6, new List<ushort> { 3 })[3].Cases);
            Assert.Null(PsdStatMapHelper.ReadMap(new MemoryStream(bytes), 7, new List<ushort> { 3 }));
        }
    }
}
