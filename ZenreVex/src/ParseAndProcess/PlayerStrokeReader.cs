/*
 * Fluent helper that ties one parsed player to a StringReader placed in that player's line. Each
 * method reads from the reader at its current position and stores the value on the player or on
 * the hand result the reader carries. It then returns itself, so calls must be chained in the
 * order the values appear in the text.
 */
using System;
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public class PlayerStrokeReader
    {
        public readonly PlayerParsedData Player;
        private readonly StringReader reader;

        public StringReader Reader => reader;

        public PlayerStrokeReader(PlayerParsedData player, StringReader reader)
        {
            Player = player;
            this.reader = reader;
        }

        public PlayerStrokeReader Skip() => Skip(1);

        public PlayerStrokeReader Skip(int count)
        {
            reader.Skip(count);
            return this;
        }

        public PlayerStrokeReader ReadDouble(Action<double> action)
        {
            action(reader.ReadDouble());
            return this;
        }

        public PlayerStrokeReader ReadCard(Action<Card> action)
        {
            action(reader.ReadCard());
            return this;
        }

        public PlayerStrokeReader MoveAfter(string s)
        {
            reader.SkipAfter(s);
            return this;
        }

        /// <summary>
        /// Adds to the player's showdown winnings rather than replacing them, so several pots won
        /// by the same player sum up, e.g. 10 and then 4.5 gives 14.5.
        /// </summary>
        public PlayerStrokeReader ReadPotWonAtSdAfter(string s)
        {
            var player = Player;
            player.PotWonAtSd += MoveAfter(s).Reader.ReadDouble();
            return this;
        }

        public PlayerStrokeReader ReadPotWonAtSd()
        {
            var player = Player;
            player.PotWonAtSd += Reader.ReadDouble();
            return this;
        }

        /// <summary>
        /// Writes the blind to the hand result shared by all players, overwriting any earlier
        /// value, and marks this player as the poster.
        /// </summary>
        public PlayerStrokeReader ReadBBAmount()
        {
            reader.HandParseResult.BBAmount = Reader.ReadDouble();
            Player.PostedBigBlind = true;
            return this;
        }

        public PlayerStrokeReader ReadSBAmount()
        {
            reader.HandParseResult.SBAmount = Reader.ReadDouble();
            Player.PostedSmallBlind = true;
            return this;
        }

        /// <summary>
        /// The ante is stored only on the hand result, and the player is not changed.
        /// </summary>
        public PlayerStrokeReader ReadAnte()
        {
            reader.HandParseResult.Ante = Reader.ReadDouble();
            return this;
        }

        public PlayerStrokeReader ReadReturnedBet()
        {
            Player.ReturnedBet = Reader.ReadDouble();
            return this;
        }

        /// <summary>
        /// Reading a place also marks the player as having left the tournament.
        /// </summary>
        public PlayerStrokeReader ReadTournamentPlace()
        {
            Player.TournamentInfo.Place = reader.ReadInt();
            Player.TournamentInfo.LeftTournament = true;
            return this;
        }

        public PlayerStrokeReader ReadPrize()
        {
            Player.TournamentInfo.AddPrize(reader.ReadDouble());
            return this;
        }

        public PlayerStrokeReader ReadBounty()
        {
            Player.TournamentInfo.AddBounty(reader.ReadDouble());
            return this;
        }

        public override string ToString()
        {
            return reader.ToString();
        }
    }
}
