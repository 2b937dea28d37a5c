using System.Linq;
using Common;
using Xunit;
using ZenreVex.DataView;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace Tests.Poker
{
    public class HandProcessTests
    {
        private static Hand Process(string hh)
        {
            var hand = new Hand(new ParseHelper().Parse(hh, hh.GetStrokes()), false, false) { GameTypeOption = new GameTypeOption() };
            return hand.Process(new RegHelper_EveryoneFish());
        }

        [Fact]
        public void ACapHandTakesTheCapGameType()
        {
            var hh = ParserTests.StarsCash.Replace("Hold'em No Limit", "Hold'em No Limit Cap ");

            Assert.Equal("Cap 3-10 max", new Hand(new ParseHelper().Parse(hh, hh.GetStrokes()), false, false).GameTypeOption.Name);
        }

        [Fact]
        public void ProcessGivesPositionsPotAndStacks()
        {
            var hand = Process(ParserTests.StarsCash);

            Assert.Equal(new[] { Positions.BTN, Positions.SB, Positions.BB, Positions.MP1, Positions.MP2, Positions.CO },
                hand.Players.Select(x => x.Position));
            Assert.Equal(3, hand.M);
            Assert.Equal("JcQsKc8c8h", hand.Board);
            Assert.Equal(204.62, hand.FinalPotSize);
            Assert.Equal(2.15, hand.Rake, 2);
            var winner = hand.GetPlayer("zestor311");
            Assert.True(winner.IsWinner && winner.WentToSd);
            Assert.Equal(95.59, winner.InvestmentInHand, 2);
            Assert.Equal(230.85 - 95.59 + 204.62, winner.StacksizeOnHandsEnd, 2);
            Assert.Equal(ActionTypes.Raise, hand.GetPlayersFirstAction("maybe?Tilt?").Type);
            Assert.True(hand.GetPlayer("maybe?Tilt?").OpenRaisedPreflop);
        }

        [Fact]
        public void ProcessTakesOffTheUncalledBet()
        {
            var hand = Process(ParserTests.WinamaxCash);

            var bob = hand.GetPlayer("bob");
            Assert.Equal(2.44, bob.UncalledBet, 2);
            Assert.Equal(0.12, bob.PotWonAtSd, 2);
            Assert.Equal(2.56, bob.StacksizeOnHandsEnd, 2);
        }

        [Fact]
        public void BustedPlayerGetsTheNextPlaceAndItsPrize()
        {
            var hh = string.Join("\n", ParserTests.StarsTournament.GetStrokes().Where(x => !x.Contains("tournament")));

            var hand = Process(hh);

            Assert.Equal(51, hand.M);
            var busted = hand.GetPlayer("SeatOnePlayer").TournamentInfo;
            Assert.Equal((2, true), (busted.Place, busted.LeftTournament));
            Assert.Equal(0.35 * 6 * 193.52, busted.Prize, 2);
            Assert.Equal(1, hand.GetPlayer("SeatTwoPlayer").TournamentInfo.Place);
        }

        [Fact]
        public void RaiseIncrementsBecomeRaiseToTotals()
        {
            var hand = Process(OtherRoomsParserTests.Party);

            Assert.Equal(0.15, hand.GetPlayersFirstAction("alice").Amount, 2);
            var carol = hand.GetPlayer("carol");
            Assert.Equal((0.2, 0.3), (carol.UncalledBet, carol.PotWonAtSd));
            Assert.Equal(Positions.SB, hand.GetPlayer("alice").Position);
        }

        [Fact]
        public void ProcessRejectsAHandProcessedTwice()
        {
            var hand = Process(ParserTests.StarsCash);

            Assert.Throws<System.InvalidOperationException>(() => hand.Process(new RegHelper_EveryoneFish()));
        }
    }
}
