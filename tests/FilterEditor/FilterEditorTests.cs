using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Common;
using Tests.Database;
using Xunit;
using Range = ZenreVex.Common.Range;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.FilterEditor;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace Tests.FilterEditor
{
    public class FilterEditorTests
    {
        [Fact]
        public void BetSizingTabWritesItsOptionsIntoTheFilter()
        {
            var filter = new Filter();
            filter.BetSizing.BetSizingOptions.Add(new BetSizingOption { IdShort = 5, AmountRange = Range.ZeroToInf, StacksizeToXRange = Range.ZeroToInf });
            var tab = new BetSizingTabViewModel(filter, new UndoRedoManager());

            var item = tab.BetSizingOptions.Items.Single();
            item.ActionType = ActionTypes.Raise;
            item.HandStage = HandStage.Postflop;
            item.AmountToXRange.Left = 2;
            item.AmountToXRange.Right = 3;
            var option = tab.GetModel(new Filter()).BetSizing.BetSizingOptions.Single();

            Assert.Equal((5, ActionTypes.Raise, HandStage.Postflop, 2d, 3d), (option.IdShort, option.ActionType, option.HandStage, option.AmountRange.Left, option.AmountRange.Right));
            tab.BetSizingOptions.RemoveItemCommand.Execute(item);
            Assert.True(tab.IsDefault);
            Assert.Empty(tab.GetModel(new Filter()).BetSizing.BetSizingOptions);
        }

        [Fact]
        public void PreflopTabWritesRangePositionAndPlayersCount()
        {
            var tab = new PreflopTabViewModel(new Filter());

            tab.PreflopRange.GetCell(0, 0).IsSelected = false;
            tab.HandDetails.Position.SetModel(Positions.BTN);
            tab.HandDetails.PlayersInHand.Left = 3;
            var filter = tab.GetModel(new Filter());

            Assert.False(filter.HandStregth.IsFullPreflopRange);
            Assert.Equal(168, filter.HandStregth.PreflopRange.Count(x => x));
            Assert.Equal((int)Positions.BTN, filter.HandOptions[HandOptionParameters.PlayersPosition]);
            Assert.Equal(3, filter.HandOptions[HandOptionParameters.PlayersInHandLeft]);
            Assert.False(filter.HandOptions.ContainsKey(HandOptionParameters.PlayersInHandRight));
        }
    }

    [Collection("PostgreSQL")]
    public class FilterTestOverDatabaseTests : IDisposable
    {
        private readonly TestDatabase db = new TestDatabase();
        private readonly string folder = Directory.CreateTempSubdirectory("zv-hh").FullName;

        public void Dispose()
        {
            db.Dispose();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void TestingAFilterOverStoredHandsFindsTheMatchingPlayers()
        {
            var file = Path.Combine(folder, "stars.txt");
            File.WriteAllText(file, string.Join("\r\n\r\n", new[] { 5001, 5002 }.Select(n => Tests.Poker.ParserTests.StarsCash.Replace("118257024210", n.ToString()))));
            ImportHelper.ImportLightFromFiles(new[] { file }, CancellationToken.None, new LightImportObserver(), DateTime.MinValue);
            var filter = new Filter().SetActions(Streets.Preflop, new ActionInFilter { Type = ActionTypes.Raise, IsPlayersAction = true });
            var cases = new List<(long, string)>();
            var observer = new Observer((hand, player) => { lock (cases) cases.Add((hand.GameNumber, player)); });

            FilterCheckHelper.CheckHands(new FilterCheckProxyConverter().Convert(filter), DatabaseService.GetHandsWithIdGreaterThan(0), observer, CancellationToken.None, new RegHelper_EveryoneFish());

            Assert.Equal(new[] { (5001L, "maybe?Tilt?"), (5002L, "maybe?Tilt?") }, cases.OrderBy(x => x.Item1));
            Assert.Equal(2, observer.HandsProcessed);
        }

        private class Observer : IFilterCheckObserver
        {
            private readonly Action<Hand, string> onCase;
            public int HandsProcessed;
            public Observer(Action<Hand, string> onCase) => this.onCase = onCase;
            public void OnHandProcessed(Hand hand) => Interlocked.Increment(ref HandsProcessed);
            public void OnCaseFound(Hand hand, string hitedPlayer) => onCase(hand, hitedPlayer);
            public void OnOpportunitiyFound(Hand hand, string hitedPlayer) { }
        }
    }
}
