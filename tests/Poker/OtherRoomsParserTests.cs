using System.Linq;
using Common;
using Xunit;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace Tests.Poker
{
    public class OtherRoomsParserTests
    {
        private const string Pacific = @"***** 888poker Hand History for Game 1234567890 *****
$0.01/$0.02 Blinds No Limit Holdem - *** 05 06 2020 23:48:29
Table Cairo 6 Max (Real Money)
Seat 1 is the button
Total number of players : 2
Seat 1: alice ( $2.00 )
Seat 5: carol ( $1.80 )
alice posts small blind [$0.01]
carol posts big blind [$0.02]
** Dealing down cards **
Dealt to carol [ 7h, 8c ]
alice raises [$0.05]
carol calls [$0.04]
** Dealing flop ** [ 3c, 5d, Kd ]
carol bets [$0.06]
alice folds
** Summary **
carol collected [ $0.12 ]";

        public const string Party = @"***** Hand History for Game 17436160 *****
$0.02/$0.05 USD NL Texas Hold'em - Thursday, March 10, 10:10:55 BST 2011
Table Milwaukee (Real Money)
Seat 1 is the button
Total number of players : 2/6
Seat 1: alice ( $2 USD )
Seat 5: carol ( $4.50 USD )
alice posts small blind [$0.02 USD].
carol posts big blind [$0.05 USD].
** Dealing down cards **
Dealt to carol [  Ah Kd ]
alice raises [$0.13 USD]
carol calls [$0.10 USD]
** Dealing Flop ** [ 7s, 4c, 4h ]
carol bets [$0.20 USD]
alice folds
carol wins $0.50 USD";

        private const string Wpn = @"Game started at: 2015/01/01 12:00:00
Game ID: 123456789 0.05/0.10 Seattle (Hold'em)
Seat 1 is the button.
Seat 1: alice (10.00).
Seat 5: carol (10.00).
Player alice has small blind (0.05)
Player carol has big blind (0.10)
Player carol received card: [Ah]
Player carol received card: [Kd]
Player alice raises (0.25)
Player carol calls (0.20)
*** FLOP ***: [7s 4c 4h]
Player carol bets (0.30)
Player alice folds
Uncalled bet (0.30) returned to carol
------ Summary ------
Pot: 0.60. Rake 0.03
*Player carol shows: ... [Ah Kd]. Bets: 0.30. Collects: 0.57. Wins: 0.27.
Player alice does not show cards.Bets: 0.30. Collects: 0. Loses: 0.30.
Game ended at: 2015/01/01 12:01:00";

        private static HandParseResult Parse(string hh) => new ParseHelper().Parse(hh, hh.GetStrokes());

        [Theory]
        [InlineData(Pacific, Rooms.Pacific, 1234567890L, "carol", 0.01, 0.02, 1.80, 0.12, 0)]
        [InlineData(Party, Rooms.PartyPoker, 17436160L, "carol", 0.02, 0.05, 4.50, 0.50, 0)]
        [InlineData(Wpn, Rooms.WinningPokerNetwork, 123456789L, "carol", 0.05, 0.10, 10, 0.57, 0.03)]
        public void EachRoomIsReadIntoTheModel(string hh, Rooms room, long gameNumber, string hero, double sb, double bb, double stack, double won, double rake)
        {
            var r = Parse(hh);

            Assert.Equal((room, gameNumber, hero, sb, bb), (r.Room, r.GameNumber, r.HeroName, r.SBAmount.Value, r.BBAmount.Value));
            Assert.Equal((1, 5), (r.PlayersParseData[0].SeatNmb, r.PlayersParseData[1].SeatNmb));
            Assert.Equal((stack, won, rake), (r.PlayersParseData[1].Stacksize, r.PlayersParseData[1].PotWonAtSd, r.Rake ?? 0));
            Assert.Equal(new[] { "alice", "carol" }, r.PlayersParseData.Select(x => x.Nickname));
            Assert.Equal(new[] { 2, 2 }, r.StreetsParseData.Select(x => x.Actions.Count));
            Assert.Equal(ActionTypes.Raise, r.StreetsParseData[0].Actions[0].Type);
            Assert.Equal(3, r.StreetsParseData[1].Cards.Count);
            Assert.NotNull(r.PlayersParseData[1].PocketCards);
        }

        [Fact]
        public void AWpnHandWithoutASmallBlindReadsItsBigBlind()
        {
            Assert.Equal(0.10, Parse(string.Join("\n", Wpn.GetStrokes().Where(x => !x.Contains("has small blind")))).BBAmount);

            // The all-in sets the big blind, and a later post that is neither blind is only read.
            var r = Parse(Wpn.Replace("Player alice has small blind (0.05)", "Player alice allin (0.05)").Replace("Player carol has big blind (0.10)", "Player carol posts (0.15)"));
            Assert.Equal((0.05, false), (r.BBAmount.Value, r.PlayersParseData[1].PostedBigBlindOutOfQueue));
        }

        [Fact]
        public void A888FileWithGameNumberLinesGivesEachHand()
        {
            var file = System.IO.Path.GetTempFileName();
            System.IO.File.WriteAllText(file, "#Game No : 1234567890\r\n" + Pacific + "\r\n\r\n#Game No : 1234567891\r\n" + Pacific.Replace("1234567890", "1234567891"));
            using (var enumerator = new ZenreVex.Import.HhFromFileEnumerator(file))
                Assert.Equal(new[] { 1234567890L, 1234567891L }, enumerator.ToHhStrokesEnumeration().Select(x => Parse(x.Hh.ToString()).GameNumber).ToList());
            System.IO.File.Delete(file);
        }

        [Fact]
        public void IPokerBuyInAndRakeAreSplitAtThePlus()
        {
            var r = Parse(ParserTests.IPokerCash.Replace("<currency>EUR</currency>", "<tournamentcode>77</tournamentcode><buyin>€10 + €1</buyin>"));

            Assert.Equal((10.0, 1.0), (r.TournamentInfo.BuyIn.Value, r.TournamentInfo.Rake.Value));
        }
    }
}
