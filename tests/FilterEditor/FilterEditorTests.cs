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

        [Fact]
        public void AnEmptyFilterLeavesTheActionTabDefaultSoOkStaysDisabled()
        {
            // FilterEditorViewModel.OnOkCanExecute allows OK once the action tab is not default.
            Assert.True(new FilterActionTabViewModel(new Filter(), new UndoRedoManager(), true, null).IsDefault);
        }
    }

    [Collection("PostgreSQL")]
    public class FilterTestOverDatabaseTests : IDisposable
    {
        private readonly TestDatabase db = new TestDatabase(true);
        private readonly string folder = Directory.CreateTempSubdirectory("zv-hh").FullName;

        public void Dispose()
        {
            db.Dispose();
            Directory.Delete(folder, true);
        }

        private static string Stars(long number) => Tests.Poker.ParserTests.StarsCash.Replace("118257024210", number.ToString());

        /// <summary>Imports the hands and checks the filter over the stored hands as the filter editor's test view does (TestFilterViewModel.FindMoreHandsCommand).</summary>
        private Observer Test(Filter filter, params string[] hands)
        {
            var file = Path.Combine(folder, "hands.txt");
            File.WriteAllText(file, string.Join("\r\n\r\n", hands));
            ImportHelper.ImportLightFromFiles(new[] { file }, CancellationToken.None, new LightImportObserver(), DateTime.MinValue);
            var observer = new Observer();
            FilterCheckHelper.CheckHands(new FilterCheckProxyConverter().Convert(filter), DatabaseService.GetHandsWithIdGreaterThan(0), observer, CancellationToken.None, new RegHelper_EveryoneFish());
            return observer;
        }

        [Fact]
        public void TestingAFilterOverStoredHandsFindsTheMatchingPlayers()
        {
            var observer = Test(new Filter().SetActions(Streets.Preflop, new ActionInFilter { Type = ActionTypes.Raise, IsPlayersAction = true }), Stars(5001), Stars(5002));

            Assert.Equal(new[] { (5001L, "maybe?Tilt?"), (5002L, "maybe?Tilt?") }, observer.Cases.OrderBy(x => x.Item1));
            Assert.Equal(2, observer.HandsProcessed);
        }

        [Theory]
        [InlineData(ActionParameters.PlayersStackSizeMax, 70)]
        [InlineData(ActionParameters.PlayersStackSizeMin, 120)]
        [InlineData(ActionParameters.PlayerStackSizeMaxBB, 50)]
        [InlineData(ActionParameters.PlayerStackSizeMinBB, 80)]
        [InlineData(ActionParameters.VpipStackMax, 70)]
        [InlineData(ActionParameters.VpipStackMin, 110)]
        [InlineData(ActionParameters.VpipStackMaxBB, 50)]
        [InlineData(ActionParameters.VpipStackMinBB, 70)]
        public void AnEffectiveStackBoundExcludesCallsOutsideIt(ActionParameters key, double bound)
        {
            // The two callers' effective stacks are 80 and 102.3 bb (53.3 and 68.2 M), among all and among the players who put money in.
            var call = new ActionInFilter { Type = ActionTypes.Call, IsPlayersAction = true };
            call.Pars[key] = bound;

            Assert.Empty(Test(new Filter().SetActions(Streets.Preflop, new ActionInFilter { Type = ActionTypes.Raise }, call), Stars(5001)).Cases);
        }

        [Theory]
        [InlineData(HandOptionParameters.Max_Blind_Size, 100, 5001L)]
        [InlineData(HandOptionParameters.BuyInHiddenRight, 100, 5001L)]
        [InlineData(HandOptionParameters.BBHiddenRight, 1, 111013460695L)]
        [InlineData(HandOptionParameters.Max_Big_Blind_Size, 1, 111013460695L)]
        public void ABuyInLimitLeavesOutTournamentHandsAndABlindLimitCashHandsAboveIt(HandOptionParameters key, double limit, long kept)
        {
            var filter = new Filter();
            filter.HandOptions[key] = limit;

            // The cash hand's big blind is 2, the tournament's 30 chips with a buy-in of 200.
            var observer = Test(filter, Stars(5001), Tests.Poker.ParserTests.StarsTournament);

            Assert.Equal(new[] { kept }, observer.Cases.Select(x => x.Item1).Distinct());
        }

        [Fact]
        public void ABoardTextureHitsOnlyThePlayersWhoSawThatStreet()
        {
            var filter = new Filter();
            filter.HandStregth.Card = new HandStrengthCard { Items = { new HandStrengthCardCell { FlopBoardMask = FlopBoard.HighCardK } } };

            var observer = Test(filter, Stars(5001));

            Assert.Equal(new[] { "jjrunner", "maybe?Tilt?", "zestor311" }, observer.Cases.Select(x => x.Item2).OrderBy(x => x, StringComparer.Ordinal));
            Assert.Empty(observer.Opps);
        }

        [Fact]
        public void OnlyAPlayerWhoCouldBetHasTheOpportunityToBet()
        {
            var observer = Test(new Filter().SetActions(Streets.Flop, new ActionInFilter { Type = ActionTypes.Bet, IsPlayersAction = true }), Stars(5001));

            Assert.Equal(new[] { (5001L, "maybe?Tilt?") }, observer.Cases);
            // jjrunner faced the bet and could only call, raise or fold.
            Assert.Equal(new[] { (5001L, "zestor311") }, observer.Opps);
        }

        private class Observer : IFilterCheckObserver
        {
            public readonly List<(long, string)> Cases = new List<(long, string)>(), Opps = new List<(long, string)>();
            public int HandsProcessed;
            public void OnHandProcessed(Hand hand) => Interlocked.Increment(ref HandsProcessed);
            public void OnCaseFound(Hand hand, string hitedPlayer) { lock (Cases) Cases.Add((hand.GameNumber, hitedPlayer)); }
            public void OnOpportunitiyFound(Hand hand, string hitedPlayer) { lock (Opps) Opps.Add((hand.GameNumber, hitedPlayer)); }
        }
    }
}
