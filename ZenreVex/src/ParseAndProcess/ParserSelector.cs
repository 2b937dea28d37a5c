/*
 * Maps between Rooms values and hand-history parser implementations. Detection tries each known
 * parser's CanParse on the text in a fixed order and returns the first that accepts it, or null.
 * Room lookup builds a new parser for a named room, and GetRoom maps a parser back to its room.
 * Unsupported rooms or parser types throw NotImplementedException.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using ZenreVex.Common;
using Common;
using ZenreVex.ParseAndProcess.Interfaces;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public class ParserSelector
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IHHParser GetParser(StringBuilder hh, List<string> strokes, IHHParser firstParserToTest)
        {
            // The given instance itself is returned on a match, not a copy; otherwise full
            // detection runs.
            if (firstParserToTest.CanParse(hh, strokes))
                return firstParserToTest;

            return GetParser(hh, strokes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IHHParser GetParser(Rooms room)
        {
            // Each call creates a new parser, so two lookups never share parser state.
            switch (room)
            {
                case Rooms.PokerStars:
                    return new PokerStarsParser();
                case Rooms.Pacific:
                    return new PacificParser();
                case Rooms.PartyPoker:
                    return new PartyPokerParser(false);
                case Rooms.IPoker:
                    return new IPokerParser();
                case Rooms.Winamax:
                    return new WinamaxParser();
                case Rooms.WinningPokerNetwork:
                    return new WPNParser();
                default:
                    throw new NotImplementedException();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Rooms GetRoom(IHHParser parser)
        {
            // The checks use is, so a subclass of a listed parser maps to the same room; if a type
            // passes more than one check, the earlier check wins.
            if (parser is PokerStarsParser)
                return Rooms.PokerStars;
            if (parser is PacificParser)
                return Rooms.Pacific;
            if (parser is PartyPokerParser)
                return Rooms.PartyPoker;
            if (parser is IPokerParser)
                return Rooms.IPoker;
            if (parser is WinamaxParser)
                return Rooms.Winamax;
            if (parser is WPNParser)
                return Rooms.WinningPokerNetwork;

            throw new NotImplementedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IHHParser GetParser(StringBuilder hh, List<string> strokes)
        {
            // Order matters: the first parser whose CanParse accepts the text is returned, so a
            // hand that two parsers could read goes to the earlier one, and IPoker is tested last.
            IHHParser parser;
            
            parser = new PokerStarsParser();

            if (parser.CanParse(hh, strokes))
                return parser;

            parser = new PacificParser();

            if (parser.CanParse(hh, strokes))
                return parser;

            parser = new PartyPokerParser(false);

            if (parser.CanParse(hh, strokes))
                return parser;

            parser = new WinamaxParser();

            if (parser.CanParse(hh, strokes))
                return parser;

            parser = new WPNParser();

            if (parser.CanParse(hh, strokes))
                return parser;

            parser = new IPokerParser();

            if (parser.CanParse(hh, strokes))
                return parser;

            // Null when no parser accepts the text; ParseHelper and ParseLightHelper turn this
            // into a HandParsingException, and ReadRoom turns it into a null room.
            return null;
        }
    }
}
