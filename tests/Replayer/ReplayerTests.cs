using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Common;
using Npgsql;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.RangeResearch;
using ZenreVex.Replayer;
using Range = ZenreVex.Common.Range;

namespace Tests.Replayer
{
    public class ReplayerTests
    {
        public const string AllinHand = @"PokerStars Hand #200000000001:  Hold'em No Limit ($0.50/$1 USD) - 2020/01/01 12:00:00 ET
Table 'Test' 6-max Seat #1 is the button
Seat 1: alice ($100 in chips) 
Seat 2: bob ($50 in chips) 
Seat 3: carol ($100 in chips) 
bob: posts small blind $0.50
carol: posts big blind $1
*** HOLE CARDS ***
alice: raises $2 to $3
bob: raises $47 to $50 and is all-in
carol: folds 
alice: calls $47
*** FLOP *** [2c 7d 9h]
*** TURN *** [2c 7d 9h] [Ts]
*** RIVER *** [2c 7d 9h Ts] [Kd]
*** SHOW DOWN ***
bob: shows [Ah Ad] (a pair of Aces)
alice: shows [Qs Qc] (a pair of Queens)
bob collected $101 from pot
*** SUMMARY ***
Total pot $101 | Rake $0 
Board [2c 7d 9h Ts Kd]
Seat 1: alice (button) showed [Qs Qc] and lost with a pair of Queens
Seat 2: bob (small blind) showed [Ah Ad] and won ($101) with a pair of Aces
Seat 3: carol (big blind) folded before Flop";

        private static Hand Process(string hh) =>
            new Hand(new ParseHelper().Parse(hh, hh.GetStrokes()), false, false) { GameTypeOption = new GameTypeOption() }.Process(new RegHelper_EveryoneFish());

        [Fact]
        public void GetStatesReplaysAllinToShowdown()
        {
            var states = ReplayHandStatesHelper.GetStates(Process(AllinHand), null);

            // first, raise, all-in, call (the BB's fold is folded into the call), three board deals, showdown
            Assert.Equal(8, states.Count);
            Assert.Equal(Enumerable.Range(0, 8), states.Select(x => x.StateIndex));
            var first = states[0];
            Assert.True(first.IsFirstState && first.GetSeatState("alice").IsActive);
            Assert.Equal((0.5, 49.5), (first.GetSeatState("bob").BetAmount, first.GetSeatState("bob").Stacksize));
            Assert.Equal(1, first.GetSeatState("carol").BetAmount);

            var call = states[3];
            Assert.Equal(ActionTypes.Call, call.LastActionInHand.Type);
            Assert.Equal((50.0, 50.0), (call.GetSeatState("alice").BetAmount, call.GetSeatState("alice").Stacksize));
            Assert.Equal(0, call.GetSeatState("bob").Stacksize);
            Assert.True(call.GetSeatState("carol").IsFolded);

            var deals = states.Where(x => x.IsBoardDealingState).ToList();
            Assert.Equal(new[] { 3, 4, 5 }, deals.Select(x => x.BoardCards.Count));
            Assert.All(deals, x => Assert.Equal(101, x.Pot, 2));
            Assert.All(deals.SelectMany(x => x.Seats), x => Assert.Equal(0, x.BetAmount));

            var end = states.Last();
            Assert.True(end.IsFinalState);
            Assert.Equal(101, end.GetSeatState("bob").BetAmount, 2);
            Assert.Equal(0, end.GetSeatState("alice").BetAmount);
            Assert.True(end.GetSeatState("alice").IsCardsVisible && end.GetSeatState("bob").IsCardsVisible);
        }

        [Fact]
        public void PastedHandHistoryIsReplayed()
        {
            bool success = false;
            var dialog = new HandHistoryDialogViewModel();
            dialog.DialogSuccess += () => success = true;

            dialog.HandHistory = AllinHand;
            dialog.OkCommand.Execute(null);
            Assert.True(success);
            Assert.Equal(AllinHand, dialog.DialogResult);
            Assert.Equal(8, ReplayHandStatesHelper.GetStates(Hand.FromHandHistory(dialog.DialogResult, null, null, null, false), null).Count);
        }
    }

    [Collection("PostgreSQL")]
    public class RangeResearchTests : IDisposable
    {
        private readonly Tests.Database.TestDatabase db = new Tests.Database.TestDatabase(true);

        // The build helper keeps the base stats repository it first finds; each test database registers its own.
        public RangeResearchTests() => typeof(RangeReportBuildHelper).GetField("_baseStatsRepository", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, PlayersBaseStatsRepository.I);

        public void Dispose() => db.Dispose();

        private static void AddPlayer(string nickname, int vpip, int pfr)
        {
            "insert into players(room_id, nickname, vpip_cases, pfr_cases, vpip_opps, hands) values(:room, :nick, :vpip, :pfr, 100, 100)".ExecuteNonQuery(
                new NpgsqlParameter("room", (object)(int)Rooms.PokerStars), new NpgsqlParameter("nick", nickname), new NpgsqlParameter("vpip", vpip), new NpgsqlParameter("pfr", pfr));
            "insert into player_pdi(nickname, room_id, psd, winnings_summary, hands_count) values(:nick, :room, :psd, :ws, 100)".ExecuteNonQuery(
                new NpgsqlParameter("nick", nickname), new NpgsqlParameter("room", (object)(int)Rooms.PokerStars),
                new NpgsqlParameter("psd", ProtoHelper.SerializeToBytes(new PlayersStatisticsData { Player = nickname.ToNicknameRoom(Rooms.PokerStars) })),
                new NpgsqlParameter("ws", ProtoHelper.SerializeToBytes(new PlayerWinningsSummary())));
        }

        [Fact]
        public void ReportSelectsPlayersInRangesAndIsSavedAndLoaded()
        {
            AddPlayer("alice", 30, 20);
            AddPlayer("bob", 60, 5);
            AddPlayer("carol", 25, 22);
            PlayersBaseStatsRepository.I.Load();
            var players = Workflow.Get<PlayersRepository>();
            players.Load();
            new RangeResearchModule().Init();
            var report = new RangeReport
            {
                Id = 7,
                GameTypeOptionId = ConfigGameTypes.I.FirstGameType.Id,
                BaseStatsRange = new BaseStatsRange { VpipRange = new Range(20, 40), PfrRange = new Range(15, 100) }
            };
            var observer = new RangeReportBuildObserver(players.PlayersCount);

            var data = new RangeReportBuilder(observer).BuildReportAsync(report, CancellationToken.None).Result;

            Assert.Equal(new[] { "alice", "carol" }, data.FoundPlayers.Select(x => x.Nickname).OrderBy(x => x));
            Assert.Equal(3, observer.PlayersProcessedWhileFinding);
            var service = Workflow.Get<IRangeResearchDbService>();
            service.SaveReport(new RangeReportResult { Header = new RangeReportResultHeader(report, data.PlayersFound, observer.PlayersProcessedWhileFinding, observer.LoadedPlayers), Data = data });
            Assert.True(service.HasData(7));
            Assert.Equal((2, 3), (service.GetReportHeader(7).PlayersFound, service.GetReportHeader(7).PlayersProcessed));
            Assert.Equal(new[] { "alice", "carol" }, service.GetReportData(7, report.GameTypeOptionId, null).FoundPlayers.Select(x => x.Nickname).OrderBy(x => x));
            service.DeleteReport(7);
            Assert.False(service.HasData(7));
        }

        [Fact]
        public void PlayerWhoseLastRowHasNoDataForTheGameTypeIsStillTested()
        {
            var gameTypeId = ConfigGameTypes.I.FirstGameType.Id;
            var psd = new PlayersStatisticsData { Player = "alice".ToNicknameRoom(Rooms.PokerStars) };
            psd.GameTypeDatas[gameTypeId] = new GameTypeStatData { FiltersData = new System.Collections.Generic.Dictionary<ushort, StatData> { [3] = new StatData { Cases = 5, Opportunities = 10 } } };
            // Two rows of 50 hands; only the first has stats for the report's game type.
            foreach (var rowPsd in new[] { psd, new PlayersStatisticsData { Player = psd.Player } })
                "insert into player_pdi(nickname, room_id, psd, pdi_map, winnings_summary, hands_count) values('alice', :room, :psd, :map, :ws, 50)".ExecuteNonQuery(
                    new NpgsqlParameter("room", (object)(int)Rooms.PokerStars), new NpgsqlParameter("psd", ProtoHelper.SerializeToBytes(rowPsd)),
                    new NpgsqlParameter("map", PsdStatMapHelper.GetMapBytes(rowPsd)),
                    new NpgsqlParameter("ws", ProtoHelper.SerializeToBytes(new PlayerWinningsSummary { CashWinData = new PlayerStatisticsWinData { HandsCount = 50 } })));
            var players = Workflow.Get<PlayersRepository>();
            players.Load();
            new RangeResearchModule().Init();
            var report = new RangeReport { GameTypeOptionId = gameTypeId, Expression = new StatisticalExpression { Value = "3 > 10", FiltersIds = { 3 } } };
            var observer = new RangeReportBuildObserver(players.PlayersCount);

            var data = new RangeReportBuilder(observer).BuildReportAsync(report, CancellationToken.None).Result;

            Assert.Equal("alice", Assert.Single(data.FoundPlayers).Nickname);
            Assert.Equal(1, observer.PlayersProcessedWhileFinding);
        }

        [Fact]
        public void CancelledBuildFindsNoPlayer()
        {
            AddPlayer("alice", 30, 20);
            var players = Workflow.Get<PlayersRepository>();
            players.Load();
            new RangeResearchModule().Init();
            var report = new RangeReport { GameTypeOptionId = ConfigGameTypes.I.FirstGameType.Id };

            var data = new RangeReportBuilder(new RangeReportBuildObserver(players.PlayersCount)).BuildReportAsync(report, new CancellationToken(true)).Result;

            Assert.Empty(data.FoundPlayers);
        }

        [Fact]
        public void ReportBuiltTwiceOverImportedHandsIsRenamedAndDeletedWithItsRow()
        {
            var file = Path.Combine(Directory.CreateTempSubdirectory("zv-range").FullName, "stars.txt");
            File.WriteAllText(file, Tests.Poker.ParserTests.StarsCash.Replace("118257024210", "8001") + "\r\n\r\n" + Tests.Poker.ParserTests.StarsCash.Replace("118257024210", "8002"));
            ImportHelper.ImportLightFromFiles(new[] { file }, CancellationToken.None, new LightImportObserver(), DateTime.MinValue);
            ImportHelper.BuildStats(Workflow.Get<IUnbuiltHandsProvider>().GetUnbuiltHands(), CancellationToken.None, new BuildStatsWorkerObserver());
            var players = Workflow.Get<PlayersRepository>();
            players.Load();
            new RangeResearchModule().Init();
            var window = new RangeResearchWindowViewModel();

            window.ReportsTree.CreateEntityCommand.Execute(null);
            var report = window.EntitiesPool.SelectedItem;
            Assert.True(report.IsNameInEditMode);
            report.Name = "Everyone";
            Assert.Equal("Everyone", Workflow.Get<Repository<RangeReport>>().GetById(report.Model.Id).Name);
            Assert.Equal("Everyone", window.ReportsTree.GetTreeItem(report.Model).Name);

            var service = Workflow.Get<IRangeResearchDbService>();
            for (var i = 0; i < 2; i++)
            {
                var observer = new RangeReportBuildObserver(players.PlayersCount);
                var data = new RangeReportBuilder(observer).BuildReportAsync(report.GetModel(), CancellationToken.None).Result;
                service.SaveReport(new RangeReportResult { Header = new RangeReportResultHeader(report.Model, data.PlayersFound, observer.PlayersProcessedWhileFinding, observer.LoadedPlayers), Data = data });
                Assert.Equal((players.PlayersCount, players.PlayersCount), (service.GetReportHeader(report.Model.Id).PlayersFound, service.GetReportHeader(report.Model.Id).PlayersLoaded));
            }

            window.ReportsTree.IsExpanded = true;
            window.ReportsTree.DeleteSelectionCommand.Execute(null);
            Assert.Null(Workflow.Get<Repository<RangeReport>>().GetById(report.Model.Id));
            Assert.False(service.HasData(report.Model.Id));
            // The panel no longer shows it, so no option ticked there saves it again.
            Assert.Null(window.EntitiesPool.SelectedItem);
        }
    }
}
