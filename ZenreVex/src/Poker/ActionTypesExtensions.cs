/*
 * Maps the poker action enum to and from text, and sorts actions into two families: fold, call and
 * raise in one, check and bet in the other. The enum-to-text methods each cover the same five
 * actions and throw ArgumentException for any other value. The parser ToActionType returns null
 * instead of throwing. ToLongAbbrWithS builds on ToLongAbbr. Every other method stands alone, and
 * nothing holds shared state.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;

// ReSharper disable once CheckNamespace

namespace ZenreVex.Poker
{
    public static class ActionTypesExtensions
    {
        /// <summary>
        /// Gets a list of action types that are analogous to the specified action type
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Pure]
        public static List<ActionTypes> GetAnalogActionTypes(this ActionTypes action)
        {
            // Builds a new list on each call that holds the other members of the action's family,
            // leaving out the action itself. For example, Fold gives [Call, Raise] and Bet gives
            // [Check]. Because the list is new each time, a caller can change it without affecting
            // later calls.
            switch (action)
            {
                case ActionTypes.Bet:
                    return new List<ActionTypes> { ActionTypes.Check };
                case ActionTypes.Check:
                    return new List<ActionTypes> { ActionTypes.Bet };
                case ActionTypes.Call:
                    return new List<ActionTypes> { ActionTypes.Fold, ActionTypes.Raise };
                case ActionTypes.Fold:
                    return new List<ActionTypes> { ActionTypes.Call, ActionTypes.Raise };
                case ActionTypes.Raise:
                    return new List<ActionTypes> { ActionTypes.Fold, ActionTypes.Call };
                default:
                    // Any enum value outside the five listed actions ends up here and throws, with
                    // no message.
                    throw new ArgumentException();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Pure]
        public static bool IsAnalogueTo(this ActionTypes action, ActionTypes action1)
        {
            // Unlike GetAnalogActionTypes, an action counts as analogous to itself, so Fold
            // against Fold gives true and Fold against Check gives false. Only the first argument
            // is checked against the known values; an unknown action1 just gives false.
            switch (action)
            {
                case ActionTypes.Fold:
                case ActionTypes.Call:
                case ActionTypes.Raise:
                    return action1 == ActionTypes.Fold || action1 == ActionTypes.Call || action1 == ActionTypes.Raise;
                case ActionTypes.Check:
                case ActionTypes.Bet:
                    return action1 == ActionTypes.Bet || action1 == ActionTypes.Check;
                default:
                    throw new ArgumentException("wrong action");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Pure]
        public static string ToLongAbbrWithS(this ActionTypes type)
        {
            // Appends a plain "s" to the capitalized name, so Bet gives "Bets". An unknown value
            // throws inside ToLongAbbr before anything is appended.
            return type.ToLongAbbr() + "s";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Pure]
        public static String ToLongAbbr(this ActionTypes type)
        {
            switch (type)
            {
                case ActionTypes.Fold:
                    return "Fold";
                case ActionTypes.Check:
                    return "Check";
                case ActionTypes.Bet:
                    return "Bet";
                case ActionTypes.Raise:
                    return "Raise";
                case ActionTypes.Call:
                    return "Call";
                default:
                    throw new ArgumentException();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Pure]
        public static String ToLongAbbrLowCaseS(this ActionTypes type)
        {
            // These are the lower-case plural forms, the same words ToActionType accepts, so
            // "raises" converts back to Raise.
            switch (type)
            {
                case ActionTypes.Fold:
                    return "folds";
                case ActionTypes.Check:
                    return "checks";
                case ActionTypes.Bet:
                    return "bets";
                case ActionTypes.Raise:
                    return "raises";
                case ActionTypes.Call:
                    return "calls";
                default:
                    throw new ArgumentException();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Pure]
        public static String ToLongAbbrLowCase(this ActionTypes type)
        {
            switch (type)
            {
                case ActionTypes.Fold:
                    return "fold";
                case ActionTypes.Check:
                    return "check";
                case ActionTypes.Bet:
                    return "bet";
                case ActionTypes.Raise:
                    return "raise";
                case ActionTypes.Call:
                    return "call";
                default:
                    throw new ArgumentException();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Pure]
        public static string ToShortAbr(this ActionTypes type)
        {
            // Uses the same single letters as ToShorActionAbbr. Check maps to X because C already
            // stands for Call.
            switch (type)
            {
                case ActionTypes.Fold:
                    return "F";
                case ActionTypes.Check:
                    return "X";
                case ActionTypes.Bet:
                    return "B";
                case ActionTypes.Raise:
                    return "R";
                case ActionTypes.Call:
                    return "C";
                default:
                    throw new ArgumentException();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Pure]
        public static string ToShorActionAbbr(this string actionStr)
        {
            // Accepts only the exact capitalized names that ToLongAbbr produces, and returns the
            // same letters as ToShortAbr. Lower-case or plural input such as "raises" throws with
            // the input as the message, and so does null.
            switch (actionStr)
            {
                case "Raise":
                    return "R";
                case "Check":
                    return "X";
                case "Call":
                    return "C";
                case "Fold":
                    return "F";
                case "Bet":
                    return "B";
                default: throw new ArgumentException(actionStr);
            }
        }

        /// <summary>
        /// Convert short string or long string presentation of the action to action enum
        /// e.g. "Check" and "Checks" - > ActionTypes.Check
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Pure]
        public static ActionTypes? ToActionType(this string actionStr)
        {
            // Matching is exact and case-sensitive beyond the listed forms, so "CHECK" or " check"
            // returns null, as does null input. Only the check and fold forms also accept a
            // trailing carriage return; "bet\r" returns null.
            switch (actionStr)
            {
                case "check":
                case "checks":
                case "Check":
                case "Checks":
                case "check\r":
                case "checks\r":
                case "Check\r":
                case "Checks\r":
                    return ActionTypes.Check;

                case "bet":
                case "bets":
                case "Bet":
                case "Bets":
                    return ActionTypes.Bet;

                case "call":
                case "calls":
                case "Call":
                case "Calls":
                    return ActionTypes.Call;

                case "raise":
                case "raises":
                case "Raise":
                case "Raises":
                    return ActionTypes.Raise;

                case "fold":
                case "folds":
                case "Fold":
                case "Folds":
                case "fold\r":
                case "folds\r":
                case "Fold\r":
                case "Folds\r":
                    return ActionTypes.Fold;

                default:
                    return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Pure]
        public static bool IsRaiseGroup(this ActionTypes type)
        {
            // Covers the same family as the first group in IsAnalogueTo. Check, bet and any
            // unknown value return false instead of throwing.
            switch (type)
            {
                case ActionTypes.Raise:
                case ActionTypes.Call:
                case ActionTypes.Fold:
                    return true;
                default:
                    return false;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Pure]
        public static bool IsFoldOrCheck(this ActionTypes type)
        {
            // Returns false for every other value, including unknown ones, and never throws.
            return type == ActionTypes.Fold || type == ActionTypes.Check;
        }
    }
}
