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
        public void AFreerollRebuyStaysOutOfTheMoneyResults()
        {
            var hh = ParserTests.StarsTournament.Replace("$193.52+$6.48 USD", "Freeroll ")
                .Replace("SeatOnePlayer finished the tournament in 2nd place", "SeatOnePlayer re-buys and receives 1500 chips for $1.00");
            var hand = Process(hh);
            var rebuyer = hand.GetPlayer("SeatOnePlayer");

            Assert.Equal(Currencies.Points, hand.TournamentInfo.Currency);
            Assert.Equal(1.0, rebuyer.TournamentInfo.RebuyAmount);
            Assert.Equal(0, ZenreVex.DataModel.PlayerWinningsSummary.FromPlayerInHand(rebuyer, hand).TournamentsWinData.BuyIns);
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
        public void ABustThatLeavesTwoGivesTheNextButtonTheSmallBlind()
        {
            var hh = string.Join("\n", ParserTests.StarsTournament
                .Replace("Seat 2: SeatTwoPlayer (672 in chips) ", "Seat 2: SeatTwoPlayer (672 in chips) \nSeat 6: SeatSixPlayer (500 in chips) ")
                .Replace("SeatTwoPlayer: posts the ante 3", "SeatTwoPlayer: posts the ante 3\nSeatSixPlayer: posts the ante 3")
                .Replace("*** HOLE CARDS ***", "*** HOLE CARDS ***\nSeatSixPlayer: folds ")
                .Replace("900", "903")
                .GetStrokes().Where(x => !x.Contains("tournament")));

            var hand = Process(hh);

            Assert.Equal((Positions.SB, Positions.BB), (hand.GetPlayer("SeatTwoPlayer").EstimatedPositionInNextHand, hand.GetPlayer("SeatSixPlayer").EstimatedPositionInNextHand));
        }

        [Fact]
        public void ADeadSmallBlindCountsOnceInEachShowdownPlayersPot()
        {
            var hand = Process(@"PokerStars Hand #118257024299:  Hold'em No Limit ($1/$2 USD) - 2014/07/02 16:05:17 ET
Table 'Williams II' 6-max Seat #1 is the button
Seat 1: alice ($100 in chips) 
Seat 2: bob ($100 in chips) 
Seat 3: carol ($60 in chips) 
Seat 4: dave ($100 in chips) 
bob: posts small blind $1
carol: posts big blind $2
dave: posts small & big blinds $3
*** HOLE CARDS ***
dave: raises $97 to $99
alice: folds 
bob: folds 
carol: calls $58 and is all-in
Uncalled bet ($39) returned to dave
*** FLOP *** [Jc 7d 4h]
*** TURN *** [Jc 7d 4h] [2s]
*** RIVER *** [Jc 7d 4h 2s] [9c]
*** SHOW DOWN ***
dave: shows [Ah Ad] (a pair of Aces)
carol: shows [Kh Kd] (a pair of Kings)
dave collected $122 from pot
*** SUMMARY ***
Total pot $122 | Rake $0 
Board [Jc 7d 4h 2s 9c]
Seat 3: carol (big blind) showed [Kh Kd] and lost with a pair of Kings
Seat 4: dave showed [Ah Ad] and won ($122) with a pair of Aces");

            Assert.Equal((122, 122), (hand.GetPlayer("carol").MaxPotToWin, hand.GetPlayer("dave").MaxPotToWin));
        }

        [Fact]
        public void ABigBlindWithoutASmallBlindIsRead()
        {
            // A returning player's blinds posted after the big blind are out of queue, not the small blind.
            var hand = Process(string.Join("\n", ParserTests.StarsCash.GetStrokes().Where(x => !x.Contains("Grey Falcon")))
                .Replace("zestor311: posts big blind €2", "zestor311: posts big blind €2\nmaybe?Tilt?: posts small & big blinds €3"));

            Assert.Equal((2, Positions.BB, 0, true), (hand.BBAmount, hand.GetPlayer("zestor311").Position, hand.SBAmount, hand.GetPlayer("maybe?Tilt?").PostedSmallBlindOutOfQueue));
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
