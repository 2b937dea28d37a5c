using System;
using System.IO;
using System.Linq;
using System.Threading;
using Common;
using Xunit;
using ZenreVex.Database;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace Tests.Database
{
    [Collection("PostgreSQL")]
    public class ImportPlayersTests : IDisposable
    {
        private readonly TestDatabase db = new TestDatabase(true);
        private readonly string folder = Directory.CreateTempSubdirectory("zv-hh").FullName;

        public void Dispose()
        {
            db.Dispose();
            Directory.Delete(folder, true);
        }

        private static string StarsHand(long number) => Tests.Poker.ParserTests.StarsCash.Replace("118257024210", number.ToString());

        /// <summary>
        /// ImportViewModel's folder import: the files of the folder, the light import, the build, and the end of the import announced.
        /// </summary>
        [Fact]
        public void FolderImportFillsThePlayersRepository()
        {
            File.WriteAllText(Path.Combine(folder, "a.txt"), StarsHand(7001));
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            File.WriteAllText(Path.Combine(folder, "sub", "b.txt"), StarsHand(7002));
            var players = Workflow.Get<PlayersRepository>();

            Workflow.EventAggregator.GetEvent<ManualImportStarted>().Publish(null);
            ImportHelper.ImportLightFromFiles(HandsFromFilesProvider.GetHhFiles(folder), CancellationToken.None, new LightImportObserver(), DateTime.MinValue);
            Workflow.EventAggregator.GetEvent<ManualImportStarted>().Publish(null);
            var unbuilt = Workflow.Get<IUnbuiltHandsProvider>();
            ImportHelper.BuildStats(unbuilt.GetUnbuiltHands(), CancellationToken.None, new BuildStatsWorkerObserver());
            Workflow.EventAggregator.GetEvent<ManualImportStopped>().Publish(null);

            Assert.Equal(6, players.GetPlayersCount());
            Assert.Equal(2, players.GetPlayer("zestor311".ToNicknameRoom(Rooms.PokerStars)).HandsCount);
            Assert.Equal(12, players.CashHandsCount);
            players.Reload();
            Assert.Equal(12, players.CashHandsCount);
        }

        [Fact]
        public void ANoteLineBetweenHandsLosesNoHand()
        {
            var file = Path.Combine(folder, "notes.txt");
            File.WriteAllText(file, StarsHand(8001) + "\r\n\r\nmy note\r\n\r\n" + StarsHand(8002));

            Assert.Equal(2, ImportHelper.ImportLightFromFiles(new[] { file }, CancellationToken.None, new LightImportObserver(), DateTime.MinValue));
            Assert.Equal(2, db.Count("handhistory"));
        }

        [Fact]
        public void TheMostActivePlayersAreThoseOfTheTimeOfAsking()
        {
            var mostActive = Workflow.Get<PlayersRepository>().GetMostActivePlayers(3);

            new AutoImportHelper().ImportNewHands(new[] { StarsHand(9101) });

            Assert.Empty(mostActive);
        }

        [Fact]
        public void RegOrFishFollowsTheHandsAdded()
        {
            var rule = FishRegOption.Default;
            rule.MinHandsCount = 2;
            var gameType = new GameTypeOption { FishRegOption = rule };
            var regHelper = Workflow.Get<IRegHelper>();
            var import = new AutoImportHelper();

            import.ImportNewHands(new[] { StarsHand(9001) });
            Assert.False(regHelper.IsReg("zestor311", Rooms.PokerStars, gameType));

            import.ImportNewHands(new[] { StarsHand(9002) });
            Assert.True(regHelper.IsReg("zestor311", Rooms.PokerStars, gameType));
        }
    }
}
