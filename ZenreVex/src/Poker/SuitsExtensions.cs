/*
 * Converts card suits between the enum and the one-letter lower-case codes s, c, d and h, in both
 * directions. String and char inputs are parsed the same way. Every unmatched input throws, so
 * there is no fallback suit.
 */
using System;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;

// ReSharper disable once CheckNamespace

namespace ZenreVex.Poker
{
    public static class SuitsExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Pure]
        public static string ToAbbreviation(this Suits suit)
        {
            // Any value other than the four suits throws NotImplementedException, not the
            // ArgumentException used by the parsers below.
            switch (suit)
            {
                case Suits.Spades:
                    return "s";

                case Suits.Clubs:
                    return "c";
                
                case Suits.Diamonds:
                    return "d";
                
                case Suits.Hearts:
                    return "h";
                
                default:
                    throw new NotImplementedException();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Pure]
        public static Suits ToSuits(this String abbreviation)
        {
            // Needs exactly one lower-case letter: "S", "s " or a full name such as "spades"
            // throws, and null throws too.
            switch (abbreviation)
            {
                case "s":
                    return Suits.Spades;

                case "c":
                    return Suits.Clubs;

                case "d":
                    return Suits.Diamonds;

                case "h":
                    return Suits.Hearts;

                default:
                    throw new ArgumentException($"Can't convert \"{abbreviation}\" to Suits");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Pure]
        public static Suits ToSuits(this Char abbreviation)
        {
            // Char form of the string overload with the same four letters. An upper-case 'S'
            // throws, and the message quotes the rejected char.
            switch (abbreviation)
            {
                case 's':
                    return Suits.Spades;

                case 'c':
                    return Suits.Clubs;

                case 'd':
                    return Suits.Diamonds;

                case 'h':
                    return Suits.Hearts;

                default:
                    throw new ArgumentException($"Can't convert \"{abbreviation}\" to Suits");
            }
        }
    }
}
