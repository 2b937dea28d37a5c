using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Common;
using Npgsql;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace Tests.Database
{
    /// <summary>
    /// A database of its own on the server named by ZENREVEX_PG, built from the schema and made the current one.
    /// With modules, the database and import modules register their services as at start (the model module's are those it loaded
    /// at the start of the run, see RegHelperSetup); the hands keep the reg helper of the tests. Without, it registers nothing.
    /// </summary>
    public sealed class TestDatabase : IConnectionProvider, IDisposable
    {
        public ServerConnection ServerConnection { get; }
        public string DatabaseName { get; } = "zv_test_" + Guid.NewGuid().ToString("N").Substring(0, 12);

        private readonly bool withModules;

        public TestDatabase(bool withModules = false)
        {
            var cs = new NpgsqlConnectionStringBuilder(Environment.GetEnvironmentVariable("ZENREVEX_PG"));
            ServerConnection = new ServerConnection { Host = cs.Host, Port = cs.Port, User = cs.Username, Password = cs.Password, PoolSize = 10 };
            DatabaseService.CreateDatabase(ServerConnection, DatabaseName);
            ConnectionProvider.IConnectionProvider = this;
            this.withModules = withModules;
            if (withModules)
            {
                new DatabaseModule().Initialize();
                new ImportModule().Initialize();
                Workflow.Get<PlayersRepository>().WaitUntilLoaded();
                Workflow.Get<PlayersBaseStatsRepository>().WaitLoadingPlayers();
                Workflow.Get<TournamentInfoRepository>().WaitUntilLoadedAsync().Wait();
                // Auto import starts with the module; it is stopped before the database is dropped.
                SpinWait.SpinUntil(() => AutoImportWorker.IsStarted, 30000);
            }
        }

        public long Count(string table) => $"select count(*) from {table}".ExecuteInt();

        public void Dispose()
        {
            if (withModules)
            {
                Workflow.Get<AutoImportWorker>().Stop();
                Workflow.RegisterInstance<IRegHelper>(new ZenreVex.DataView.RegHelper_EveryoneFish());
            }
            // A read the test started in the background (as the program's loads run) may connect after the other sessions were ended; they are ended again.
            try { PgDatabaseHelper.DropDatabase(ServerConnection, DatabaseName); }
            catch (PostgresException e) when (e.SqlState == PostgresErrorCodes.ObjectInUse) { PgDatabaseHelper.DropDatabase(ServerConnection, DatabaseName); }
        }
    }

    [Collection("PostgreSQL")]
    public class DatabaseTests : IDisposable
    {
        private readonly TestDatabase db = new TestDatabase(true);
        private readonly string folder = Directory.CreateTempSubdirectory("zv-hh").FullName;

        public void Dispose()
        {
            db.Dispose();
            Directory.Delete(folder, true);
        }

        private static string StarsHand(long number) => Tests.Poker.ParserTests.StarsCash.Replace("118257024210", number.ToString());

        [Fact]
        public void CreatedDatabaseIsBuiltAndUpdateKeepsIt()
        {
            Assert.True(PgDatabaseHelper.DatabaseExists(db.DatabaseName, db.ServerConnection));
            Assert.True(DatabaseService.IsBuilt(db.ServerConnection, db.DatabaseName));
            DatabaseService.UpdateDatabase();
            using (var conn = db.ServerConnection.Open(db.DatabaseName))
                Assert.True(DatabaseService.IsCalsaLia3Database(conn));
            Assert.True(DatabaseService.IsDatabaseEmpty());
        }

        [Fact]
        public void CopyInWritesTheColumnsInOrder()
        {
            var hand = new HandLightParseResult(Rooms.PokerStars, new StringBuilder("line one\r\nline\ttwo")) { GameNumber = 42, DatePlayed = new DateTime(2020, 5, 6, 7, 8, 9) };
            using (var copy = new SaveHandLightServiceCopyIn(7))
                copy.Write(hand);

            var row = "select room_id, gamenumber, hh, date_played, last_import_nmb from handhistory"
                .ExecuteQuery(dr => (Room: dr.GetInt16(0), Number: dr.GetInt64(1), Hh: dr.GetString(2), Date: dr.GetDateTime(3), Import: dr.GetInt32(4))).Single();
            Assert.Equal(((short)Rooms.PokerStars, 42L, "line one\nlinetwo", new DateTime(2020, 5, 6, 7, 8, 9), 7), row);
        }

        [Fact]
        public void AFailedFlushKeepsItsHandsForTheNextFlush()
        {
            var saver = new SaveHandLightService();
            saver.AddHandToCache(new HandLightParseResult(Rooms.PokerStars, new StringBuilder("hand")) { GameNumber = 42 });
            "alter table handhistory rename to handhistory_away".ExecuteNonQuery();
            saver.FlushCache();
            "alter table handhistory_away rename to handhistory".ExecuteNonQuery();
            saver.FlushCache();

            Assert.Equal(1, db.Count("handhistory"));
            Assert.Equal(1, "select value from key_value where key = 'hh_count'".ExecuteInt());
        }

        [Fact]
        public void ImportSkipsDuplicatesAndMalformedHandsAndMarksTheFile()
        {
            var file = Path.Combine(folder, "stars.txt");
            File.WriteAllText(file, string.Join("\r\n\r\n\r\n", StarsHand(1001), StarsHand(1002), StarsHand(1001), "PokerStars Hand #garbage"));
            var winamax = Path.Combine(folder, "winamax.txt");
            File.WriteAllText(winamax, Tests.Poker.ParserTests.WinamaxCash);
            var observer = new LightImportObserver();

            var imported = ImportHelper.ImportLightFromFiles(new[] { file, winamax }, CancellationToken.None, observer, DateTime.MinValue);

            Assert.Equal(3, imported);
            Assert.Equal(1, observer.DuplicatesCount);
            Assert.Equal(3, db.Count("handhistory"));
            Assert.Equal(2, Workflow.Get<PlayersBaseStatsRepository>().Get("zestor311", Rooms.PokerStars).Hands);
            Assert.Equal(0, ImportHelper.ImportLightFromFiles(new[] { file }, CancellationToken.None, new LightImportObserver(), DateTime.MinValue));
        }

        [Fact]
        public void ImportCancelledWithinAFileLeavesItsRestToTheNextImport()
        {
            var file = Path.Combine(folder, "stars.txt");
            File.WriteAllText(file, string.Join("\r\n\r\n\r\n", Enumerable.Range(1, 2000).Select(n => StarsHand(5000 + n))));
            var cts = new CancellationTokenSource();
            var observer = new LightImportObserver();
            System.Threading.Tasks.Task.Run(() => { SpinWait.SpinUntil(() => observer.ImportedCount > 0); cts.Cancel(); });

            var first = ImportHelper.ImportLightFromFiles(new[] { file }, cts.Token, observer, DateTime.MinValue);
            var second = ImportHelper.ImportLightFromFiles(new[] { file }, CancellationToken.None, new LightImportObserver(), DateTime.MinValue);

            Assert.Equal(2000, first + second);
        }

        [Fact]
        public void BuildStatsThenClearStatistics()
        {
            var file = Path.Combine(folder, "stars.txt");
            File.WriteAllText(file, StarsHand(2001) + "\r\n\r\n" + StarsHand(2002));
            ImportHelper.ImportLightFromFiles(new[] { file }, CancellationToken.None, new LightImportObserver(), DateTime.MinValue);
            var provider = Workflow.Get<IUnbuiltHandsProvider>();
            Assert.Equal(2, provider.GetUnbuiltHandsCount());

            ImportHelper.BuildStats(provider.GetUnbuiltHands(), CancellationToken.None, new BuildStatsWorkerObserver());

            Assert.False(provider.HasUnbuiltHands());
            Assert.Equal(2, DatabaseService.GetBuiltHandsCount());
            var psd = new PsdCache().GetPsd("zestor311".ToNicknameRoom(Rooms.PokerStars));
            Assert.Equal(2, psd.TotalHandsCount);
            Assert.Equal(2, psd.WinnningsSummary.CashWinData.HandsCount);

            UnbuiltHandsProvider.ClearAllStatistics();
            Assert.Equal(0, db.Count("player_pdi"));
            Assert.Equal(2, provider.GetUnbuiltHandsCount());
        }

        [Fact]
        public void BuildStatsCountsEachFilterForEveryPlayer()
        {
            var filter = new Filter { Id = 7001 }.SetActions(Streets.Preflop, new ActionInFilter { Type = ActionTypes.Raise, IsPlayersAction = true });
            Workflow.Get<Repository<Filter>>().AddObject(filter);
            var file = Path.Combine(folder, "stars.txt");
            File.WriteAllText(file, StarsHand(6001) + "\r\n\r\n" + StarsHand(6002));
            ImportHelper.ImportLightFromFiles(new[] { file }, CancellationToken.None, new LightImportObserver(), DateTime.MinValue);

            ImportHelper.BuildStats(Workflow.Get<IUnbuiltHandsProvider>().GetUnbuiltHands(), CancellationToken.None, new BuildStatsWorkerObserver());

            (int, int) Stat(string nickname)
            {
                var psd = new PsdCache().GetPsd(nickname.ToNicknameRoom(Rooms.PokerStars));
                var stat = psd.GetStatDataFull(filter.Id, psd.GetMajorGameTypeId());
                return (stat.Cases, stat.Opportunities);
            }
            Assert.Equal((2, 2), Stat("maybe?Tilt?"));
            Assert.Equal((0, 2), Stat("jjrunner"));
        }

        [Fact]
        public void AutoImportStoresBuildsAndAnnouncesEachNewHandOnce()
        {
            var announced = 0;
            Workflow.EventAggregator.GetEvent<HandAutoImported>().Subscribe(_ => announced++, true);

            var imported = new AutoImportHelper().ImportNewHands(new[] { StarsHand(3001), StarsHand(3001) });

            Assert.Equal(1, imported);
            Assert.Equal(1, announced);
            Assert.Equal(1, db.Count("handhistory"));
            Assert.Equal(1, Workflow.Get<PsdCache>().GetPsd("zestor311".ToNicknameRoom(Rooms.PokerStars)).TotalHandsCount);
            Assert.False(Workflow.Get<IUnbuiltHandsProvider>().HasUnbuiltHands());
        }

        [Fact]
        public void ExportWritesStoredHandsIntoFilesThatImportBack()
        {
            var file = Path.Combine(folder, "stars.txt");
            File.WriteAllText(file, StarsHand(4001) + "\r\n\r\n" + StarsHand(4002));
            ImportHelper.ImportLightFromFiles(new[] { file }, CancellationToken.None, new LightImportObserver(), DateTime.MinValue);
            var exportFolder = Path.Combine(folder, "export");

            var exported = new ExportHandsHelper().Export(DatabaseService.GetHandsWithIdGreaterThan(0), exportFolder, CancellationToken.None);

            Assert.Equal(2, exported);
            var files = Directory.GetFiles(exportFolder);
            Assert.Equal(2, files.SelectMany(HandsFromFilesProvider.GetHandsFromFile).Count());
        }

        [Fact]
        public void AutoImportWorkerImportsAFileWrittenAfterStart()
        {
            // The database module's players and the import module's worker, started again on the folder.
            var worker = Workflow.Get<AutoImportWorker>();
            worker.Stop();
            ConfigAutoImport.I.AutoImportFolders = new() { folder };
            worker.Start();
            try
            {
                File.WriteAllText(Path.Combine(folder, "stars.txt"), StarsHand(5001));
                for (var i = 0; i < 100 && db.Count("handhistory") == 0; i++)
                    Thread.Sleep(100);
                Assert.Equal(1, db.Count("handhistory"));
            }
            finally
            {
                worker.Stop();
                ConfigAutoImport.I.AutoImportFolders = new();
            }
        }

        [Fact]
        public void Pt4ServiceReadsOnlyHandsAddedAfterTheFirstPoll()
        {
            @"create table cash_cache (id int); create table cash_hand_histories (id_hand int, history text); create table tourney_hand_histories (id_hand int, history text);
insert into cash_hand_histories values (1, 'first');".ExecuteNonQuery();
            var service = SideTrackersHelper.GetSideTrackerService(db.ServerConnection, db.DatabaseName);
            Assert.IsType<PT4Service>(service);

            Assert.Empty(service.GetNewHands().ToList());
            "insert into cash_hand_histories values (2, 'second'); insert into tourney_hand_histories values (5, 'tourney')".ExecuteNonQuery();
            Assert.Equal(new[] { "second" }, service.GetNewHands().ToList());
        }
    }
}
