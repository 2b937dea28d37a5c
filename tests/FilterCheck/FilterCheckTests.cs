using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Xunit;
using ZenreVex;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using Tests.Poker;

namespace Tests.FilterCheck
{
    public class FilterCheckTests
    {
        private static Hand StarsHand() =>
            new Hand(new ParseHelper().Parse(ParserTests.StarsCash, global::Common.StringExtensions.GetStrokes(ParserTests.StarsCash)), false, false)
                { GameTypeOption = new GameTypeOption() }.Process(new ZenreVex.DataView.RegHelper_EveryoneFish());

        private static FilterCheckProxy Preflop(params ActionInFilter[] actions) =>
            new FilterCheckProxyConverter().Convert(new Filter().SetActions(Streets.Preflop, actions));

        [Fact]
        public void APreflopActionFilterHitsOnlyThePlayerWhoActedSo()
        {
            var analyzer = new HandAnalyzer(StarsHand(), null);

            Assert.Equal(new List<string> { "maybe?Tilt?" }, analyzer.CheckCases(Preflop(new ActionInFilter { Type = ActionTypes.Raise, IsPlayersAction = true })));
            Assert.Null(analyzer.CheckCases(Preflop(new ActionInFilter { Type = ActionTypes.Check, IsPlayersAction = true })));
        }

        [Fact]
        public void PlayersFacingARaiseHaveTheOpportunityToThreeBetButNoCase()
        {
            var observer = new Observer();
            var proxy = Preflop(new ActionInFilter { Type = ActionTypes.Raise }, new ActionInFilter { Type = ActionTypes.Raise, IsPlayersAction = true });

            FilterCheckHelper.CheckHands(proxy, new[] { StarsHand() }, observer, CancellationToken.None, null);

            Assert.Empty(observer.Cases);
            Assert.Equal(new[] { "Grey Falcon", "Rilo42", "jjrunner", "quibly", "zestor311" }, observer.Opps.OrderBy(x => x, StringComparer.Ordinal));
            Assert.Equal(1, observer.HandsProcessed);
        }

        [Fact]
        public void AVillainsActionRowHoldsOnlyForThePlayersWhoSawItsStreet()
        {
            var proxy = new FilterCheckProxyConverter().Convert(new Filter().SetActions(Streets.Flop, new ActionInFilter { Type = ActionTypes.Bet }));

            // maybe?Tilt? bet the flop; Rilo42, Grey Falcon and quibly folded preflop.
            Assert.Equal(new[] { "jjrunner", "zestor311" }, new HandAnalyzer(StarsHand(), null).CheckCases(proxy).OrderBy(x => x, StringComparer.Ordinal));
        }

        [Fact]
        public void AHandStrengthFilterHitsThePlayersWithAMadeFlushOnTheRiver()
        {
            var filter = new Filter();
            filter.HandStregth.Card = new HandStrengthCard { Items = { new HandStrengthCardCell { RiverHandValueMask = HandValues.FlushMade } } };

            var nicknames = new HandAnalyzer(StarsHand(), null).CheckCases(new FilterCheckProxyConverter().Convert(filter));

            Assert.Equal(new[] { "jjrunner", "zestor311" }, nicknames.OrderBy(x => x, StringComparer.Ordinal));
        }

        [Fact]
        public void HandStrengthGroupsBecomeAnExpressionWithAndOrNot()
        {
            HandStrengthCardCell Cell(HandValues river, HandValues flop = 0) => new HandStrengthCardCell { RiverHandValueMask = river, FlopHandValueMask = flop };
            HandStrengthCardOperator Op(HandStrengthOperators op) => new HandStrengthCardOperator { Operator = op };
            var filter = new Filter();
            filter.HandStregth.Card = new HandStrengthCard { Items = {
                new HandStrengthCard { Items = { Cell(HandValues.FlushMade), Op(HandStrengthOperators.Or), Cell(HandValues.FullHouseOrQuads) } },
                Op(HandStrengthOperators.And), Op(HandStrengthOperators.Not), Cell(0, HandValues.StraightMade) } };

            var proxy = new FilterCheckProxyConverter().Convert(filter);

            Assert.Equal("(K0K || K1K) && !K2K", proxy.HandStrengthProxy.Exression);
            Assert.Equal(new[] { "zestor311" }, new HandAnalyzer(StarsHand(), null).CheckCases(proxy));
        }

        private class Observer : IFilterCheckObserver
        {
            public readonly List<string> Cases = new List<string>(), Opps = new List<string>();
            public int HandsProcessed;
            public void OnHandProcessed(Hand hand) => HandsProcessed++;
            public void OnCaseFound(Hand hand, string hitedPlayer) { lock (Cases) Cases.Add(hitedPlayer); }
            public void OnOpportunitiyFound(Hand hand, string hitedPlayer) { lock (Opps) Opps.Add(hitedPlayer); }
        }
    }
}
