/*
 * Turns hand-history text into a HandParseResult by picking a room-specific parser, either from a
 * given room or by letting ParserSelector test the text. Instance Parse keeps the last successful
 * parser in LastParser and tries clones of it first, so repeated hands from one room skip
 * detection. Failures are wrapped in HandParsingException, while ParseOrCatch logs them and
 * returns null instead.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess.Interfaces;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public class ParseHelper
    {
        public IHHParser LastParser;
  
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Rooms? ReadRoom(string hh)
        {
            // Detection is by content only; the result is null when no known parser accepts the
            // text.
            var parser = ParserSelector.GetParser(new StringBuilder(hh), hh.GetStrokes());

            if (parser == null)
                return null;

            return ParserSelector.GetRoom(parser);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandParseResult ParseOrCatch(StringBuilder hh, List<string> strokes, Rooms? room = null)
        {
            try
            {
                // Any exception, including the HandParsingException thrown by Parse, is logged as
                // a warning and becomes null.
                return Parse(hh, strokes, room);
            }
            catch (Exception e)
            {
                LogSessions.Main.LogExceptionUnique("in ParseOrCatch", e, level: Gurock.SmartInspect.Level.Warning);
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandParseResult Parse(StringBuilder hh, Rooms room, List<string> strokes = null)
        {
            try
            {
                // Always uses a new parser for the given room, with no detection and no use of
                // LastParser.
                return ParserSelector.GetParser(room).Parse(hh, strokes ?? hh.GetStrokes());
            }
            catch (Exception e)
            {
                throw new HandParsingException("in ParseHelper.Parse", hh?.ToString(), e);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandParseResult Parse(string hh, List<string> strokes = null, Rooms? room = null)
        {
            return Parse(new StringBuilder(hh), strokes, room);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandParseResult Parse(StringBuilder hh, List<string> strokes = null, Rooms? room = null)
        {
            try
            {
                if (strokes == null)
                    strokes = hh.GetStrokes();

                // The cached parser is tried before the room argument, so a supplied room only
                // matters when LastParser is null or rejects the text.
                if (LastParser != null && LastParser.CanParse(hh, strokes))
                {
                    return LastParser.Clone().Parse(hh, strokes);
                }

                IHHParser parser = room != null ? ParserSelector.GetParser(room.Value) : ParserSelector.GetParser(hh, strokes);

                if (parser != null)
                {
                    // The new parser itself is stored and parses this hand; later matches parse
                    // with clones of it.
                    LastParser = parser;
                    return parser.Parse(hh, strokes);
                }
            }
            catch (Exception e)
            {
                throw new HandParsingException("in ParseHelper.Parse", hh?.ToString(), e);
            }

            // Reached only when detection returned null; it sits outside the try, so it is not
            // wrapped a second time.
            throw new HandParsingException("No appropriate parser for the given hh", hh.ToString());
        }
    }
}
