using System;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.DataView;
using ZenreVex.Hud;
using ZenreVex.Poker;

namespace Tests.Hud
{
    public class HudTests
    {
        private const char F = (char)31, P = (char)30, S = (char)29;

        private class Hero : IHeronameProvider
        {
            public string GetHeroname() => "hero";
        }

        private static string StartHand(long game, long hwnd) =>
            $"StartHand{F}{game}{F}{hwnd}{F}0.05{F}0.1{F}0{F}6{F}" +
            $"0{S}bob{S}10{S}0{S}1{P}1{S}hero{S}12.5{S}1{S}1{P}3{S}ann{S}9{S}2{S}1{P}4{S}EmptySeat";

        private static DynamicMessagesSequence Sequence(params string[] messages)
        {
            var sequence = new DynamicMessagesSequence { SideSoftware = SideSoftware.WPNTools, Room = Rooms.WinningPokerNetwork };
            sequence.Messages.AddRange(messages.Select(x => DynamicMessageParser.Parse(x, SideSoftware.WPNTools)));
            return sequence;
        }

        [Fact]
        public void MessagesTitleAndHeroBecomeAHand()
        {
            var sequence = Sequence(StartHand(9001, 501), $"Action{F}9001{F}ann{F}4{F}0.3");
            var manager = new HandFromMessageManager(Rooms.WinningPokerNetwork, SideSoftware.WPNTools, new Hero(), new TableTitleDataHelperWPN(), new VerifyTableTitleAlwaysTrue())
            {
                GetWindowTitle = hwnd => hwnd == new IntPtr(501) ? "Dallas - NL Hold'em - $0.05/$0.10" : null
            };

            var hand = manager.GetHand(sequence);

            Assert.Equal(new[] { "bob", "hero", "ann" }, hand.Players.Select(x => x.Nickname));
            Assert.Equal(new[] { Positions.BB, Positions.SB, Positions.BTN }, hand.Players.Select(x => x.Position));
            Assert.Equal(("hero", 12.5, 0.1), (hand.HeroPlayer.Nickname, hand.HeroPlayer.InitialStacksize, hand.BBAmount));
            Assert.Equal(("Dallas", false, new IntPtr(501)), (hand.TableName, hand.IsTourney, hand.TableHwnd));
            Assert.Equal(ActionTypes.Raise, hand.StreetDatas.Single().Actions.Single().Type);
            Assert.True(hand.IsDynamic);
            Assert.Same(sequence, hand.DynamicMessage);
        }

        [Fact]
        public void ParserReadsDealsAndRejectsUnknownActions()
        {
            var start = (StartHandMessageData)DynamicMessageParser.Parse(StartHand(9002, 502), SideSoftware.WPNTools);
            var deal = (DealMessageData)DynamicMessageParser.Parse($"Deal{F}9002{F}1{F}10h{F}2c{F}Kd", SideSoftware.WPNTools);

            Assert.Equal(3, start.Players.Count);
            Assert.Equal((Streets.Flop, new IntPtr(502)), (deal.Street, deal.TableHwnd));
            Assert.Equal("Th2cKd", string.Concat(deal.NewBoardCards.Select(x => x.ToString())));
            Assert.Throws<ArgumentException>(() => DynamicMessageParser.Parse($"Action{F}9002{F}ann{F}3{F}1", SideSoftware.WPNTools));
        }

        [Fact]
        public void TitleParsersReadTheRoomsTitles()
        {
            Assert.Equal("Blue Lake", new TableTitleDataHelperMPN().GetData("Holdem NL - Blue Lake - $0.10/$0.25").TableName);
            var ipoker = new TableTitleParserIPoker().GetData("Speed Wolf | NL Hold'em | Level 3");
            Assert.Equal(("Speed Wolf", true, true), (ipoker.TableName, ipoker.IsZoom, ipoker.IsTourney));
            Assert.Equal("Nice 05", new TableTitleDataParserWinamax().GetData("Nice 05 / Holdem no limit").TableName);
            Assert.Throws<ArgumentOutOfRangeException>(() => new TableTitleParserIPoker().GetData("Wolf NL Hold'em"));
            Assert.False(new VerifyTableTitlePs().Verify("Table 'Alpha' 6-max - $0.01/$0.02"));
        }

        [Fact]
        public void PartyCaptionMessageGivesADynamicHandOncePerGameStartup()
        {
            var helper = new DynamicHandHelperPartyCaption(new Hero());
            var msg = "HANDLE=1A2B\r\n" + Tests.Poker.OtherRoomsParserTests.Party;

            var hand = helper.OnReceived(msg);

            Assert.Equal((new IntPtr(0x1A2B), true, SideSoftware.PartyCaption, true), (hand.TableHwnd, hand.IsDynamic, hand.SideSoftware, hand.IsStartupDynamicHand));
            Assert.False(helper.OnReceived(msg).IsStartupDynamicHand);
        }

    }
}
