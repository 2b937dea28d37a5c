/*
 * When the base reader finds no player on a line containing "posts big blind", and the hand has no
 * big blind yet, this creates that player. It reads the blind amount from the line and builds the
 * player with a guessed seat and stack. The player is then added to both player lists, and the
 * reader is moved on by the nickname's length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;

namespace ZenreVex.ParseAndProcess
{
    public class PacificStrokesReader : StrokesReader
    {
        public PacificStrokesReader(List<string> strokes, HandParseResult handParseResult) : base(strokes, handParseResult)
        {
        }

        public PacificStrokesReader(List<string> strokes) : base(strokes)
        {
        }

        public override PlayerParsedData ReadPlayer()
        {
            var player = base.ReadPlayer();
            // Only the first such line in a hand gets here, because BBAmount is set inside. The
            // amount is read one character after the phrase, which skips the space.
            if (player == null && HandParseResult.BBAmount == null && CurrentStroke.IndexOf("posts big blind", StringComparison.Ordinal) != -1)
            {
                HandParseResult.BBAmount = Current.SkipTo(CurrentStroke.IndexOf("posts big blind", StringComparison.Ordinal) + "posts big blind".Length + 1).ReadDouble();
                // The nickname is the text before the space ahead of the phrase. The stack is 100
                // big blinds, e.g. a blind of 0.5 gives 50. The seat follows the small-blind
                // poster's seat, so First throws if no player in PlayersSorted posted the small
                // blind.
                player = new PlayerParsedData
                {
                    Nickname =
                        CurrentStroke.Substring(0,
                            CurrentStroke.IndexOf("posts big blind", StringComparison.Ordinal) - 1),
                    Stacksize = HandParseResult.BBAmount.Value * 100,
                    SeatNmb = PlayersSorted.First(x => x.PostedSmallBlind ?? false).SeatNmb + 1,
                    PostedBigBlind = true
                };
                // The seat wraps past the last one: a small blind in seat 6 at a six-seat table
                // gives 7, which is reset to 1. A missing table size counts as 10.
                if (player.SeatNmb > (HandParseResult.TableSize ?? 10))
                    player.SeatNmb = 1;
                PlayersSorted.Add(player);
                // PlayersSorted is re-sorted after the insert so the longest nicknames come first.
                PlayersSorted.SortBy(x => -x.Nickname.Length);
                HandParseResult.PlayersParseData.Add(player);
                HandParseResult.PlayersParseData.SortBy(x => x.SeatNmb);
                Current.SkipTo(player.Nickname.Length);
                return player;
            }
            return player;
        }
    }
}
