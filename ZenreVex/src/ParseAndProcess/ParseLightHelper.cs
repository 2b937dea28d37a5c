/*
 * Runs the light parse of a room-specific parser on hand-history text and returns a
 * HandLightParseResult. The ParseLight overloads do the work. The ParseLightOrCatch extension
 * overloads wrap them and turn any exception into a logged warning and a null result. Without a
 * room, the parser that matched last is kept in a static field and reused through clones before
 * ParserSelector detection runs again.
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
    public static class ParseLightHelper
    {
        /// <summary>
        /// Static, so the cached parser is shared by every caller in the process, not kept per
        /// instance as in ParseHelper.
        /// </summary>
        public static IHHParser LastParser;

        //light parse for a good room
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandLightParseResult ParseLight(StringBuilder hh, Rooms room, List<string> strokes = null)
        {
            // Exceptions from this overload reach the caller unwrapped; an unsupported room throws
            // NotImplementedException from ParserSelector.
            return ParserSelector.GetParser(room).LightParse(hh, strokes ?? hh.GetStrokes());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandLightParseResult ParseLightOrCatch(this string hh, Rooms room, List<string> strokes = null)
        {
            return ParseLightOrCatch(new StringBuilder(hh), room, strokes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandLightParseResult ParseLightOrCatch(this StringBuilder hh, Rooms room, List<string> strokes = null)
        {
            try
            {
                // The given room is used directly, with no detection and no change to LastParser.
                return ParserSelector.GetParser(room).LightParse(hh, strokes ?? hh.GetStrokes());
            }
            catch (Exception e)
            {
                LogSessions.Main.LogExceptionUnique($"in ParseLightOrCatch by room = {room}", e, level: Gurock.SmartInspect.Level.Warning);
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandLightParseResult ParseLightOrCatch(this string hh, List<string> strokes = null, Rooms? room = null)
        {
            return ParseLightOrCatch(new StringBuilder(hh), strokes, room);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandLightParseResult ParseLightOrCatch(this StringBuilder hh, List<string> strokes = null, Rooms? room = null)
        {
            try
            {
                // Resolves to the overload taking a nullable room, which wraps failures in
                // HandParsingException before they are logged here.
                return ParseLight(hh, strokes, room);
            }
            catch (Exception e)
            {
                LogSessions.Main.LogExceptionUnique("in ParseLightOrCatch", e, level: Gurock.SmartInspect.Level.Warning);
            }

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandLightParseResult ParseLight(StringBuilder hh, List<string> strokes = null, Rooms? room = null)
        {
            try
            {
                // A given room wins outright here, unlike ParseHelper.Parse, which tries its
                // cached parser first.
                if (room != null)
                {
                    return ParserSelector.GetParser(room.Value).LightParse(hh, strokes ?? hh.GetStrokes());
                }
                else
                {
                    if (strokes == null)
                        strokes = hh.GetStrokes();

                    // Checked only when no room is given; a match parses with a clone of the
                    // cached parser.
                    if (LastParser != null && LastParser.CanParse(hh, strokes))
                    {
                        return LastParser.Clone().LightParse(hh, strokes);
                    }

                    var parser = ParserSelector.GetParser(hh, strokes);
                    
                    if (parser != null)
                    {
                        LastParser = parser;
                        return parser.LightParse(hh, strokes);
                    }
                }
            }
            catch (Exception e)
            {
                throw new HandParsingException("in ParseLight", hh?.ToString(), e);
            }

            // Reached only when detection found no parser; it sits outside the try, so it is not
            // wrapped again.
            throw new HandParsingException("No appropriate parser for the given hh", hh.ToString());
        }
    }
}
