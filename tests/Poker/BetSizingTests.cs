using Common;
using Xunit;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace Tests.Poker
{
    public class BetSizingTests
    {
        private static readonly Hand hand = new Hand(new ParseHelper().Parse(ParserTests.StarsCash, ParserTests.StarsCash.GetStrokes()), false, false)
            { GameTypeOption = new GameTypeOption() }.Process(new RegHelper_EveryoneFish());

        private static BetSizingOption Raise(double from, double to) => new BetSizingOption
        {
            ActionType = ActionTypes.Raise, HandStage = HandStage.Preflop, AmountRange = new Range(from, to), InBB = true, StacksizeToXRange = Range.ZeroToInf
        };

        [Fact]
        public void RaiseSizeInBigBlindsIsMatched()
        {
            var openRaise = hand.GetPlayersFirstAction("maybe?Tilt?");

            Assert.True(BetSizingHelper.ActionHitCase(openRaise, Raise(2, 2.5), hand.GetPlayer("maybe?Tilt?")));
            Assert.False(BetSizingHelper.ActionHitCase(openRaise, Raise(3, 4), hand.GetPlayer("maybe?Tilt?")));
        }

        [Fact]
        public void AllinAndNotAllinTogetherNeverMatch()
        {
            var option = Raise(2, 2.5);
            option.IsAllin = true;
            option.NotAllin = true;

            Assert.False(BetSizingHelper.ActionHitCase(hand.GetPlayersFirstAction("maybe?Tilt?"), option, hand.GetPlayer("maybe?Tilt?")));
        }

        [Fact]
        public void RaiseOpportunityNeedsARaisePossible()
        {
            var call = hand.GetPlayersFirstAction("jjrunner");

            Assert.True(call.IsRaisePossible);
            Assert.True(BetSizingHelper.ActionHitOpp(call, Raise(3, 10), hand.GetPlayer("jjrunner"), hand));
            Assert.Throws<System.InvalidOperationException>(() => BetSizingHelper.GetPossibleAmountRange(call, new BetSizingOption { ActionType = ActionTypes.Check, InBB = true }, hand));
        }
    }
}
