using System;
using System.IO;
using System.Linq;
using System.Threading;
using Common;
using Xunit;
using ZenreVex.Database;
using ZenreVex.Import;
using ZenreVex.MarkedHands;

namespace Tests.DataView
{
    [Collection("PostgreSQL")]
    public class MarkedHandsTests : IDisposable
    {
        private readonly Tests.Database.TestDatabase db = new Tests.Database.TestDatabase(true);

        public void Dispose() => db.Dispose();

        [Fact]
        public void HandMarkedTwiceIsListedOnce()
        {
            var file = Path.Combine(Directory.CreateTempSubdirectory("zv-marked").FullName, "stars.txt");
            File.WriteAllText(file, Tests.Poker.ParserTests.StarsCash);
            ImportHelper.ImportLightFromFiles(new[] { file }, CancellationToken.None, new LightImportObserver(), DateTime.MinValue);
            var hand = DatabaseService.GetHandsWithIdGreaterThan(0).Single();
            // as ZenreVexModule.Initialize registers it
            Workflow.RegisterInstance<IMarkedHandsProvider>(new MarkedHandsProvider().Load());
            var window = new MarkedHandsWindowViewModel();

            Workflow.Get<IMarkedHandsProvider>().Mark(hand);
            Workflow.Get<IMarkedHandsProvider>().Mark(hand);

            Assert.Single(window.MarkedHands);
        }
    }
}
