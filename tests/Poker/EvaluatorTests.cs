using System.Collections.Generic;
using System.Linq;
using HandEvaluator;
using Xunit;
using ZenreVex;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace Tests.Poker
{
    public class EvaluatorTests
    {
        [Fact]
        public void TopPairTopKickerWithAFlushDrawIsMasked()
        {
            var mask = HandValueEvaluator.GetHandValueMask("AhKh".GetCards(), new Board("Kd7h2h"), Streets.Flop);

            Assert.Equal(HandValues.TopPair | HandValues.TptkAK | HandValues.FD | HandValues.NFD | HandValues.MadeHand, mask);
        }

        [Fact]
        public void FullHouseAndUndealtStreetAreMasked()
        {
            var board = new Board("7s7d2c");

            Assert.Equal(HandValues.TwoPairPlus, HandValueEvaluator.GetHandValueMask("2h2d".GetCards(), board, Streets.Flop));
            Assert.Equal(HandValues.None, HandValueEvaluator.GetHandValueMask("2h2d".GetCards(), board, Streets.Turn));
        }

        [Fact]
        public void BestFiveCardsAreChosenFromSeven()
        {
            var hand = PokerHandEvaluator.GetBest5("AhKhQhJhTh2c2d".GetCards());
            Assert.Equal((PokerHands.StraightFlush, 14), (hand.Type, hand.TopCardNmb));

            var wheel = PokerHandEvaluator.GetBest5("As2d3c4h5s9d9c".GetCards());
            Assert.Equal((PokerHands.Straight, 5), (wheel.Type, wheel.TopCardNmb));

            var twoPairs = PokerHandEvaluator.Evaluate("KsKd7c7hAs".GetCards());
            Assert.Equal((PokerHands.TwoPairs, 13, 7, 14), (twoPairs.Type, twoPairs.TopCardNmb, twoPairs.SecondCardNmb, twoPairs.ThirdCardNmb));
        }

        [Fact]
        public void FlopTextureIsMaskedAndUndealtStreetsGiveZero()
        {
            var board = new Board("9h8h6c");

            Assert.Equal(FlopBoard.HighCard9 | FlopBoard.SecondCard8 | FlopBoard.ThirdCard72 | FlopBoard.ExactlyTwoCardsOfOneSuit
                         | FlopBoard.CardsAreInARow1Gap | FlopBoard.AnyTwoCardsAreConnected | FlopBoard.TwoCardsAreGapped,
                BoardToMaskConverter.GetFlopMask(board));
            Assert.Equal((TurnBoard)0, BoardToMaskConverter.GetTurnMask(board));
            Assert.Equal((RiverBoard)0, BoardToMaskConverter.GetRiverMask(board));
        }

        [Fact]
        public void RiverTextureSeesStraightAndPairs()
        {
            var mask = BoardToMaskConverter.GetRiverMask(new Board("9h8d7c6s5h"));

            Assert.True(mask.HasFlag(RiverBoard.StraightOnBoard) && mask.HasFlag(RiverBoard.RiverCard72));
            Assert.False(mask.HasFlag(RiverBoard.FourCardsInARow));
            Assert.True(BoardToMaskConverter.GetRiverMask(new Board("KhKd7c7s2h")).HasFlag(RiverBoard.xxyyz));
        }

        [Fact]
        public void StraightOutsAreCounted()
        {
            Assert.Equal(1, DrawEvaluate_Holdem.GetStraightOuts(new List<int> { 5, 6, 8, 9 }, out var gutshotOut));
            Assert.Equal(7, gutshotOut);
            Assert.Equal(2, DrawEvaluate_Holdem.GetStraightOuts(new List<int> { 9, 10, 11, 12 }, out _));
            Assert.Equal(1, DrawEvaluate_Holdem.GetStraightOuts(new List<int> { 11, 12, 13, 14 }, out var aceOut));
            Assert.Equal(10, aceOut);
            Assert.Equal(0, DrawEvaluate_Holdem.GetStraightOuts(new List<int> { 5, 5, 8, 9 }, out _));
        }

        [Fact]
        public void OneRankCompletingTwoFourCardRunsIsAGutshot()
        {
            // KQ on AJ9: only a ten makes a straight, whether with AKQJ or KQJ9.
            var mask = HandValueEvaluator.GetHandValueMask("KhQd".GetCards(), new Board("AcJs9h"), Streets.Flop);

            Assert.Equal(HandValues.Gutshot, mask & (HandValues.Gutshot | HandValues.OESD));
        }

        [Fact]
        public void AllinEvOnAFullBoardIsExact()
        {
            var players = new List<AllinEvPlayerData>
            {
                new AllinEvPlayerData { Nickname = "a", Cards = new PocketCards("AhAd") },
                new AllinEvPlayerData { Nickname = "b", Cards = new PocketCards("KhKd") }
            };
            var pots = new List<SidePotData> { new SidePotData { PotSize = 100, Pretenders = new List<string> { "a", "b" }, Board = "2c7d9sJcQh" } };

            AllinEvHelper.CalculateAllinEv(players, pots);

            Assert.Equal((100d, 100d), (players[0].AllinEv, players[0].WinChance));
            Assert.Equal((0d, 0d), (players[1].AllinEv, players[1].WinChance));
        }

        [Fact]
        public void EmptyCellMaskMatchesAnyHand()
        {
            var hand = new HandHsMask { FlopHandValueMask = HandValues.LowPair, FlopBoardMask = FlopBoard.HighCardA };

            Assert.True(HandAnylizerHs.HitCase(new HandStrengthCardCell(), hand));
            Assert.True(HandAnylizerHs.HitCase(new HandStrengthCardCell { FlopHandValueMask = HandValues.TopPair | HandValues.LowPair }, hand));
            Assert.False(HandAnylizerHs.HitCase(new HandStrengthCardCell { FlopHandValueMask = HandValues.TopPair }, hand));
            Assert.False(HandAnylizerHs.HitCase(new HandStrengthCardCell { FlopBoardMask = FlopBoard.HighCardK }, hand));
        }

        [Fact]
        public void PlayersHandsAreCheckedAgainstAHandStrengthFilter()
        {
            var hand = new Hand(new ParseHelper().Parse(ParserTests.StarsCash, global::Common.StringExtensions.GetStrokes(ParserTests.StarsCash)), false, false)
                { GameTypeOption = new GameTypeOption() }.Process(new ZenreVex.DataView.RegHelper_EveryoneFish());
            var flush = new HandStrengthCardCell { RiverHandValueMask = HandValues.FlushMade };
            var proxy = new HandStrengthProxy { Exression = "A", IsSingleCellExpression = true, Cells = new Dictionary<string, HandStrengthCardCell> { ["A"] = flush } };

            var analyzer = new HandAnylizerHs(hand);

            Assert.True(analyzer.HitsCase(proxy, "zestor311"));
            Assert.False(analyzer.HitsCase(proxy, "Rilo42"));
        }

        [Fact]
        public void HandStrengthExpressionIsEvaluated()
        {
            Assert.True(HandStrengthExpressionHelper.Evaluate("True && !False"));
            Assert.False(HandStrengthExpressionHelper.Evaluate("True && (False || False)"));
        }
    }
}
