using System;
using System.IO;
using System.Linq;
using System.Text;
using Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Builds a dynamic hand from one game's side-tool messages, the table window's title and the
    /// hero name. The hand is not processed here.
    /// </summary>
    public class HandFromMessageManager
    {
        private readonly Rooms room;
        private readonly SideSoftware sideSoftware;
        private readonly IHeronameProvider heronameProvider;
        private readonly ITableTitleDataHelper tableTitleDataHelper;
        private readonly IVerifyTableTitle verifyTableTitle;

        /// <summary>Reads the table window's title.</summary>
        public Func<IntPtr, string> GetWindowTitle = WinApiHelper.GetWindowTitle;

        public HandFromMessageManager(Rooms room, SideSoftware sideSoftware, IHeronameProvider heronameProvider, ITableTitleDataHelper tableTitleDataHelper, IVerifyTableTitle verifyTableTitle)
        {
            this.room = room;
            this.sideSoftware = sideSoftware;
            this.heronameProvider = heronameProvider;
            this.tableTitleDataHelper = tableTitleDataHelper;
            this.verifyTableTitle = verifyTableTitle;
        }

        public Hand GetHand(DynamicMessagesSequence msg)
        {
            if (!(msg.FirstMessage is StartHandMessageData start))
                throw new InvalidDataException($"Messages sequence doesn't start with StartHand: {msg}");

            var title = GetWindowTitle(start.TableHwnd);
            if (!verifyTableTitle.Verify(title))
                throw new InvalidDataException($"Wrong table title '{title}'");

            var heroname = start.Heroname ?? heronameProvider.GetHeroname();

            var parseResult = new HandParseResult(room, new StringBuilder(start.OriginalMessage))
            {
                GameNumber = start.GameNumber,
                DatePlayed = DateTime.Now,
                SBAmount = start.SBAmount,
                BBAmount = start.BBAmount,
                Ante = start.Ante,
                TableSize = start.TableSize,
                ButtonSeatNmb = start.Players.FirstOrDefault(x => x.Position == Positions.BTN)?.SeatNmb,
                HeroName = start.Players.Any(x => x.Nickname == heroname) ? heroname : null
            };

            foreach (var player in start.Players)
            {
                parseResult.PlayersParseData.Add(new PlayerParsedData
                {
                    SeatNmb = player.SeatNmb,
                    Nickname = player.Nickname,
                    Stacksize = player.InitialStacksize,
                    IsSittingOut = player.IsSittingOut,
                    IsHero = player.Nickname == parseResult.HeroName,
                    PostedSmallBlind = player.Position == Positions.SB,
                    PostedBigBlind = player.Position == Positions.BB
                });
            }

            parseResult.AddNextStreet(null, Streets.Preflop);

            foreach (var message in msg.Messages.Skip(1))
            {
                if (message is ActionMessageData action)
                    parseResult.StreetsParseData.Last().AddAction(new ActionParsedData { Nickname = action.Nickname, Type = action.ActionType, Amount = action.BetAmount });
                else if (message is DealMessageData deal)
                    parseResult.StreetsParseData.Add(new StreetParsedData { Street = deal.Street, Cards = deal.NewBoardCards.Count > 0 ? deal.NewBoardCards : null });
            }

            var hand = new Hand(parseResult, true, false);

            // Dynamic hands get their positions from the messages; Process computes them only for
            // hand histories.
            foreach (var player in hand.Players)
                player.Position = start.Players.First(x => x.SeatNmb == player.SeatNmb).Position;

            DynamicParseHelper.ReadTitleData(hand, tableTitleDataHelper.GetData(title));
            hand.GameTypeOption = hand.GetConfiguredGameTypeOption();

            hand.TableHwnd = start.TableHwnd;
            hand.SideSoftware = sideSoftware;
            hand.DynamicMessage = msg;
            hand.IsStartupDynamicHand = msg.Messages.Count == 1;

            return hand;
        }
    }
}
