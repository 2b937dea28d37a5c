using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common;
using Xunit;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.Poker;
using Tests.Database;

namespace Tests.DataView
{
    /// <summary>Reports, sessions and diagrams over hands imported and built into a test database.</summary>
    [Collection("PostgreSQL")]
    public class ImportedHandsViewsTests : IDisposable
    {
        private readonly TestDatabase db = new TestDatabase(true);
        private readonly string folder = Directory.CreateTempSubdirectory("zv-views").FullName;
        private readonly NicknameRoom hero = "zestor311".ToNicknameRoom(Rooms.PokerStars);

        public void Dispose()
        {
            db.Dispose();
            Directory.Delete(folder, true);
        }

        /// <summary>Two cash hands of zestor311 and a tournament zestor311 wins, imported and built.</summary>
        private PlayersStatisticsData ImportAndBuild()
        {
            var file = Path.Combine(folder, "hands.txt");
            File.WriteAllText(file, string.Join("\r\n\r\n\r\n", Tests.Poker.ParserTests.StarsCash.Replace("118257024210", "8001"),
                Tests.Poker.ParserTests.StarsCash.Replace("118257024210", "8002"), Tests.Poker.ParserTests.StarsTournament.Replace("SeatTwoPlayer", "zestor311")));
            ImportHelper.ImportLightFromFiles(new[] { file }, CancellationToken.None, new LightImportObserver(), DateTime.MinValue);
            ImportHelper.BuildStats(Workflow.Get<IUnbuiltHandsProvider>().GetUnbuiltHands(), CancellationToken.None, new BuildStatsWorkerObserver());
            return AliasHelper.GetPlayersPsd(new List<NicknameRoom> { hero });
        }

        private static async Task WaitUpdated(ReportViewModel report)
        {
            for (var i = 0; i < 200 && !report.IsUpdated; i++)
                await Task.Delay(50);
        }

        [Fact]
        public async Task ReportsTotalImportedCashAndTournamentHands()
        {
            var psd = ImportAndBuild();
            var cash = new GraphReportViewModel(false, psd);
            var tourneys = new TournamentsGraphReportViewModel(psd);

            cash.Update();
            tourneys.Update();
            await WaitUpdated(cash);
            await WaitUpdated(tourneys);

            var cashSummary = (WinGraphSummary)cash.WinGraph.SummaryDetails;
            Assert.Equal(2, cashSummary.HandsCount);
            // 109.03 won in each hand, at 2 a big blind.
            Assert.Equal(109.03, cashSummary.NetWon, 2);
            var tourneySummary = tourneys.Graph.SummaryDetails;
            Assert.Equal(1, tourneySummary.TournamentsCount);
            Assert.Equal(350, tourneySummary.WinData.Prizes, 2);
            // The tournament report's places, as its rows count them.
            var places = new TournamentsPlacesData().AddPlace(psd.TournamentSummaries.GetAllSummaries().Single().Place);
            Assert.Equal(100, places.Places1st);
        }

        [Fact]
        public void AnAliasOfPlayersInTwoRoomsHandsItsReportsTheHandsInDateOrder()
        {
            // carol's PartyPoker hand of 2011, listed after zestor311's PokerStars hands of 2014: out of order, the multi-table report
            // would count the two tables as played together.
            var file = Path.Combine(folder, "party.txt");
            File.WriteAllText(file, Tests.Poker.OtherRoomsParserTests.Party);
            ImportHelper.ImportLightFromFiles(new[] { file }, CancellationToken.None, new LightImportObserver(), DateTime.MinValue);
            ImportAndBuild();

            var dates = AliasHelper.GetPlayersPsd(new List<NicknameRoom> { hero, "carol".ToNicknameRoom(Rooms.PartyPoker) }).ReportData.CashDatas.Select(x => x.Date).ToList();

            Assert.Equal(3, dates.Count);
            Assert.Equal(dates.OrderBy(x => x), dates);
        }

        [Fact]
        public void SessionsListImportedCashAndTournamentHands()
        {
            var psd = ImportAndBuild();
            var window = new SessionsWindowViewModel();

            // As the cash and tournament session lists load them.
            var range = window.CashSessions.ReportDateRange;
            var cash = SessionsHelper.GetSessions(psd.ReportData.CashDatas.Where(x => range.Hits(x.Date)).OrderBy(x => x.Date).ToList(), out var cashSummary);
            var repository = Workflow.Get<TournamentInfoRepository>();
            var tourneys = SessionsHelper.GetTournamentSessions(psd.TournamentSummaries.GetAllSummaries().Where(x => range.Intersects(x.DateStart, x.DateEnd))
                .Select(x => Tuple.Create(x, repository.Get(x.TournamentId))).Where(x => x.Item2 != null).ToList(), out var tourneysSummary);

            Assert.Single(cash);
            Assert.Equal(2, cashSummary.WinningsData.HandsCount);
            Assert.Single(tourneys);
            Assert.Equal(350, tourneysSummary.WinData.Prizes, 2);
        }

        [Fact]
        public void TournamentReportWithARebuysRangeStillAppliesTheHandFilter()
        {
            var psd = ImportAndBuild();
            var filter = new ReportFilter { RebuysRange = new ZenreVex.Common.Range(0, 5) };
            filter.ReportHandDataFilter.Room = Rooms.PartyPoker;
            var helper = new ReportFilterHelper(filter, true, psd);

            // As the tournament graph report filters its hands.
            Assert.NotEmpty(psd.ReportData.TourneysDatas);
            Assert.DoesNotContain(psd.ReportData.TourneysDatas, helper.ProcessReportHandData);
        }

        [Fact]
        public void PostflopDiagramCellHoldsTheHandsOfTheGroupTheyHit()
        {
            ActionInFilter Action(ActionTypes type, bool isPlayers) => new ActionInFilter { Type = type, IsPlayersAction = isPlayers };
            var filters = Workflow.Get<Repository<Filter>>();
            var groups = Workflow.Get<Repository<FilterGroup>>();
            // The groups' filters are found through the program's filter lookup.
            MultyEntityExtensions.FiltersRep.Value.AddObject(new Filter { Id = 9001, Name = "checks flop" }.SetActions(Streets.Flop, Action(ActionTypes.Check, true)));
            MultyEntityExtensions.FiltersRep.Value.AddObject(new Filter { Id = 9002, Name = "bets flop" }.SetActions(Streets.Flop, Action(ActionTypes.Bet, true)));
            groups.AddObject(new FilterGroup { Id = 9101, FilterId = 9001 });
            groups.AddObject(new FilterGroup { Id = 9102, FilterId = 9002 });
            // Check, a villain bets, call: zestor311's flop, with the two groups on the diagram.
            var filter = new Filter { Id = 9003, Name = "check call flop", GroupsIds = new List<int> { 9101, 9102 } }
                .SetActions(Streets.Flop, Action(ActionTypes.Check, true), Action(ActionTypes.Bet, false), Action(ActionTypes.Call, true));
            filters.AddObject(filter);

            var psd = ImportAndBuild();

            var cells = psd.GetStatDataFull(filter.Id, psd.GetMajorGameTypeId()).GetPostlopDiagramDataProxy(filter).ListCellDataProxies;
            Assert.Equal(new[] { 2, 0 }, cells.Select(x => x.HitedHandsCount).ToArray());
            // Won 109.03 after putting 4.20 in before the call, at 2 a big blind, in each hand.
            Assert.Equal(2 * (109.03 + 4.2) / 2, cells[0].ActionProfit, 1);
        }
    }
}
