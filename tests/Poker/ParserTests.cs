using System.Linq;
using System.Text;
using Common;
using Xunit;
using ZenreVex.ParseAndProcess;
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;

namespace Tests.Poker
{
    public class ParserTests
    {
        public const string StarsCash = @"PokerStars Hand #118257024210:  Hold'em No Limit (€1/€2 EUR) - 2014/07/02 16:05:17 ET
Table 'Williams II' 6-max Seat #1 is the button
Seat 1: Rilo42 (€252.28 in chips) 
Seat 2: Grey Falcon (€376.42 in chips) 
Seat 3: zestor311 (€230.85 in chips) 
Seat 4: maybe?Tilt? (€204.60 in chips) 
Seat 5: quibly (€207 in chips) 
Seat 6: jjrunner (€160 in chips) 
Grey Falcon: posts small blind €1
zestor311: posts big blind €2
*** HOLE CARDS ***
maybe?Tilt?: raises €2.20 to €4.20
quibly: folds 
jjrunner: calls €4.20
Rilo42: folds 
Grey Falcon: folds 
zestor311: calls €2.20
*** FLOP *** [Jc Qs Kc]
zestor311: checks 
maybe?Tilt?: bets €10.39
jjrunner: calls €10.39
zestor311: calls €10.39
*** TURN *** [Jc Qs Kc] [8c]
zestor311: checks 
Grey Falcon leaves the table
petrucho joins the table at seat #2 
maybe?Tilt?: checks 
jjrunner: bets €28
zestor311: calls €28
maybe?Tilt?: folds 
*** RIVER *** [Jc Qs Kc 8c] [8h]
zestor311: checks 
jjrunner: bets €53
zestor311: calls €53
*** SHOW DOWN ***
jjrunner: shows [Tc 9c] (a flush, King high)
zestor311: shows [2c Ac] (a flush, Ace high)
zestor311 collected €204.62 from pot
*** SUMMARY ***
Total pot €206.77 | Rake €2.15 
Board [Jc Qs Kc 8c 8h]
Seat 1: Rilo42 (button) folded before Flop (didn't bet)
Seat 2: Grey Falcon (small blind) folded before Flop
Seat 3: zestor311 (big blind) showed [2c Ac] and won (€204.62) with a flush, Ace high
Seat 4: maybe?Tilt? folded on the Turn
Seat 5: quibly folded before Flop (didn't bet)
Seat 6: jjrunner showed [Tc 9c] and lost with a flush, King high";

        public const string WinamaxCash = @"Winamax Poker - CashGame - HandId: #1234567-123-1567000000 - Holdem no limit (0.01€/0.02€) - 2019/08/28 13:00:00 UTC
Table: 'Nice 05' 6-max (real money) Seat #3 is the button
Seat 1: alice (2€)
Seat 3: bob (2.50€)
*** ANTE/BLINDS ***
bob posts small blind 0.01€
alice posts big blind 0.02€
Dealt to bob [Ah Kd]
*** PRE-FLOP ***
bob raises 0.04€ to 0.06€
alice calls 0.04€
*** FLOP *** [7s 4c 4h]
alice checks
bob bets 2.44€ and is all-in
alice folds
*** SUMMARY ***
Total pot 0.12€ | No rake
Seat 3: bob won 2.56€";

        public const string StarsTournament = @"PokerStars Hand #111013460695: Tournament #858085477, $193.52+$6.48 USD Hold'em No Limit - Level II (15/30) - 2014/01/30 15:37:59 ET
Table '858085477 1' 6-max Seat #6 is the button
Seat 1: SeatOnePlayer (450 in chips) 
Seat 2: SeatTwoPlayer (672 in chips) 
SeatOnePlayer: posts the ante 3
SeatTwoPlayer: posts the ante 3
SeatOnePlayer: posts small blind 15
SeatTwoPlayer: posts big blind 30
*** HOLE CARDS ***
SeatOnePlayer: raises 417 to 447 and is all-in
SeatTwoPlayer: calls 417
*** FLOP *** [3s Js Kh]
*** TURN *** [3s Js Kh] [3c]
*** RIVER *** [3s Js Kh 3c] [2d]
*** SHOW DOWN ***
SeatOnePlayer: shows [Tc 8c] (a pair of Threes)
SeatTwoPlayer: shows [Jc 7c] (two pair, Jacks and Threes)
SeatTwoPlayer collected 900 from pot
SeatOnePlayer finished the tournament in 2nd place
SeatTwoPlayer wins the tournament and receives $350.00 - congratulations!
*** SUMMARY ***
Total pot 900 | Rake 0 
Board [3s Js Kh 3c 2d]
Seat 1: SeatOnePlayer (small blind) showed [Tc 8c] and lost with a pair of Threes
Seat 2: SeatTwoPlayer (big blind) showed [Jc 7c] and won (900) with two pair, Jacks and Threes";

        public const string IPokerCash = @"<session sessioncode=""1"">
  <general>
    <nickname>carol</nickname>
    <currency>EUR</currency>
    <tablename>Cairo</tablename>
    <gametype>Holdem NL €0.01/€0.02</gametype>
  </general>
  <game gamecode=""5555555555"">
    <general>
      <startdate>2020-06-05 23:48:29</startdate>
      <players>
        <player seat=""1"" name=""alice"" chips=""€2"" dealer=""1"" win=""€0"" />
        <player seat=""5"" name=""carol"" chips=""€1.80"" dealer=""0"" win=""€0.12"" />
      </players>
    </general>
    <round no=""0"">
      <action no=""1"" player=""alice"" type=""1"" sum=""€0.01"" />
      <action no=""2"" player=""carol"" type=""2"" sum=""€0.02"" />
    </round>
    <round no=""1"">
      <cards type=""Pocket"" player=""carol"">H7 C8</cards>
      <cards type=""Pocket"" player=""alice"">X X</cards>
      <action no=""3"" player=""alice"" type=""23"" sum=""€0.05"" />
      <action no=""4"" player=""carol"" type=""3"" sum=""€0.04"" />
    </round>
    <round no=""2"">
      <cards type=""Flop"">C3 D5 D10</cards>
      <action no=""5"" player=""carol"" type=""5"" sum=""€0.06"" />
      <action no=""6"" player=""alice"" type=""0"" sum=""€0"" />
    </round>
  </game>
</session>";

        private static HandParseResult Parse(string hh) => new ParseHelper().Parse(hh, hh.GetStrokes());

        [Fact]
        public void PokerStarsHandIsReadIntoTheModel()
        {
            var r = Parse(StarsCash);

            Assert.Equal(Rooms.PokerStars, r.Room);
            Assert.Equal(118257024210L, r.GameNumber);
            Assert.Equal(Currencies.Euro, r.Currency);
            Assert.Equal(1, r.ButtonSeatNmb);
            Assert.Equal(1, r.SBAmount);
            Assert.Equal(2, r.BBAmount);
            Assert.Equal(2.15, r.Rake);
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, r.PlayersParseData.Select(x => x.SeatNmb));
            Assert.Equal(252.28, r.PlayersParseData[0].Stacksize);
            Assert.Equal("maybe?Tilt?", r.PlayersParseData[3].Nickname);
            Assert.Equal(new[] { Streets.Preflop, Streets.Flop, Streets.Turn, Streets.River }, r.StreetsParseData.Select(x => x.Street));
            Assert.Equal(new[] { 6, 4, 5, 3 }, r.StreetsParseData.Select(x => x.Actions.Count));
            var raise = r.StreetsParseData[0].Actions[0];
            Assert.Equal(("maybe?Tilt?", ActionTypes.Raise, 4.2), (raise.Nickname, raise.Type.Value, raise.Amount));
            Assert.Equal("JcQsKc8c8h", string.Concat(r.StreetsParseData.Skip(1).SelectMany(x => x.Cards)));
            var winner = r.PlayersParseData.Single(x => x.Nickname == "zestor311");
            Assert.Equal(204.62, winner.PotWonAtSd);
            Assert.Equal("Ac2c", winner.PocketCards.AbbreviationAhJs);
        }

        [Fact]
        public void PokerStarsTournamentHeaderAndPlacesAreRead()
        {
            var r = Parse(StarsTournament);

            Assert.True(r.IsTourney);
            Assert.Equal((858085477, 193.52, 6.48, Currencies.Dollar), (r.TournamentInfo.TournamentId.Value, r.TournamentInfo.BuyIn.Value, r.TournamentInfo.Rake.Value, r.TournamentInfo.Currency.Value));
            Assert.Equal(("858085477", 1, 3d), (r.TableName, r.TableNumber.Value, r.Ante.Value));
            Assert.Equal(450, r.PlayersParseData[0].Stacksize);
            var allin = r.StreetsParseData[0].Actions[0];
            Assert.Equal((ActionTypes.Raise, 447d, true), (allin.Type.Value, allin.Amount, allin.IsAllin.Value));
            Assert.Equal(2, r.PlayersParseData[0].TournamentInfo.Place);
            Assert.Equal((1, 350d), (r.PlayersParseData[1].TournamentInfo.Place.Value, r.PlayersParseData[1].TournamentInfo.Prize.Value));
        }

        [Fact]
        public void IPokerXmlHandIsRead()
        {
            var r = Parse(IPokerCash);

            Assert.Equal((Rooms.IPoker, 5555555555L, Currencies.Euro, "carol", 1), (r.Room, r.GameNumber, r.Currency.Value, r.HeroName, r.ButtonSeatNmb.Value));
            Assert.Equal((0.01, 0.02), (r.SBAmount.Value, r.BBAmount.Value));
            Assert.Equal("8c7h", r.PlayersParseData[1].PocketCards.AbbreviationAhJs);
            Assert.Null(r.PlayersParseData[0].PocketCards);
            var raise = r.StreetsParseData[0].Actions[0];
            Assert.Equal((ActionTypes.Raise, 0.06), (raise.Type.Value, raise.Amount));
            Assert.Equal("3c5dTd", string.Concat(r.StreetsParseData[1].Cards));
            Assert.Equal(0.12, r.PlayersParseData[1].PotWonAtSd);
        }

        [Fact]
        public void RoomIsDetectedFromTheText()
        {
            Assert.Equal(Rooms.PokerStars, ParseHelper.ReadRoom(StarsCash));
            Assert.Equal(Rooms.Winamax, ParseHelper.ReadRoom(WinamaxCash));
            Assert.Equal(Rooms.IPoker, ParseHelper.ReadRoom(IPokerCash));
        }

        [Fact]
        public void WinamaxAllinAfterTheCurrencySignIsSeen()
        {
            var r = Parse(WinamaxCash);

            Assert.Equal(1567000000L, r.GameNumber);
            Assert.Equal("bob", r.HeroName);
            var bet = r.StreetsParseData[1].Actions[1];
            Assert.Equal((ActionTypes.Bet, 2.44, true), (bet.Type.Value, bet.Amount, bet.IsAllin.Value));
            Assert.Equal(2.56, r.PlayersParseData.Single(x => x.Nickname == "bob").PotWonAtSd);
        }

        [Fact]
        public void LightParseGivesEachPlayersPreflopTendencies()
        {
            var r = ParseLightHelper.ParseLight(new StringBuilder(StarsCash));

            Assert.Equal(118257024210L, r.GameNumber);
            var raiser = r.PlayersParseData.Single(x => x.Nickname == "maybe?Tilt?");
            // The first raiser could have limped instead; the caller behind the raise could not.
            Assert.True(raiser.DidPfr && raiser.DidVpip && raiser.HadLimpOpp);
            var caller = r.PlayersParseData.Single(x => x.Nickname == "jjrunner");
            Assert.True(caller.DidVpip && !caller.DidLimp && !caller.DidPfr && !caller.HadLimpOpp);
            Assert.False(r.PlayersParseData.Single(x => x.Nickname == "quibly").DidVpip);
        }

        [Fact]
        public void ReadDoubleKeepsEveryLeadingZeroOfTheFraction()
        {
            Assert.Equal(1.005, new StringReader("1.005").ReadDouble());
            Assert.Equal(1234.56, new StringReader("$1,234.56").ReadDouble());
            Assert.Equal(10.5, new StringReader("10,5").ReadDouble());
        }

        [Fact]
        public void UnknownTextGivesTheParsingError()
        {
            Assert.Throws<ZenreVex.Common.HandParsingException>(() => Parse("Some text\nthat is no hand history"));
        }
    }
}
