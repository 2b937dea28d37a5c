/*
 * Reads a "Seat N: name (stack in chips)" line into seat number, nickname and, when asked, stack
 * size.
 */
using System;
using System.Runtime.CompilerServices;
using ZenreVex.ParseAndProcess.Parsers;

namespace ZenreVex.ParseAndProcess
{
    public class PlayerSeatReader : IPlayerSeatReader
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerParsedData ReadPlayerOnSeat(StringReader reader, bool readStacksize)
        {
            // Using "Seat 1: Player1 (24440 in chips)": Skip(5) passes "Seat " to read 1, and
            // Skip(2) passes ": ". The nickname runs up to the last '(', and an empty TrimEnd
            // array trims trailing white space. Skip(1) then passes '(' to reach 24440.
            var ret = new PlayerParsedData
            {
                SeatNmb = reader.Skip(5).ReadInt().Value,
                Nickname = reader.Skip(2).ReadUntil(reader.Stroke.LastIndexOf('(')).TrimEnd(new char[0])
            };

            if (readStacksize)
            {
                ret.Stacksize = reader.Skip(1).ReadDouble();
            }

            return ret;
        }
    }
}
