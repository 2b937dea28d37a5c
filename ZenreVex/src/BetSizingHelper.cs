/*
 * Decides whether a hand action matches a bet-sizing option, and computes the values those checks
 * compare. ActionHitCase and ActionHitOpp both get amounts and stack sizes through GetValue and
 * GetStacksize. Those helpers pick a unit from the option's flags: pot ratio, big blinds, M, or
 * ratio to the previous action. For calls and all-ins, both checks measure the earlier non-fold
 * action being answered rather than the response itself. ActionHitOpp also uses
 * GetPossibleAmountRange to ask whether a sizing was attainable, not whether it was chosen.
 */
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;
using Range = ZenreVex.Common.Range;
using ZenreVex.ParseAndProcess;
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex
{
    public static class BetSizingHelper
    {
        /// <summary>
        /// Strict test: the action type must equal the option's type, the street must match, and
        /// the actual amount must fall in AmountRange. playerInHand is not read.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ActionHitCase(ActionInHand actionInHand, BetSizingOption bsOption, PlayerInHand playerInHand)
        {
            const double eps = 0.001;

            if (bsOption.ActionType == ActionTypes.Call || bsOption.ActionType == ActionTypes.AllIn)
            {
                // Calls and all-ins are sized by the action they answer, so with no earlier
                // non-fold action there is nothing to measure and the option cannot hit.
                if (actionInHand.PreviousNonFoldAction == null)
                    return false;

                // In this branch the stack-size check passes 0 as its tolerance, while the amount
                // check passes eps.
                if (actionInHand.Type != bsOption.ActionType || actionInHand.Street.ToHandStage() != bsOption.HandStage ||
                    !bsOption.AmountRange.Contains(GetValue(actionInHand.PreviousNonFoldAction, bsOption), eps) ||
                    !bsOption.StacksizeToXRange.Contains(GetStacksize(actionInHand.PreviousNonFoldAction, bsOption), 0))
                    return false;

                // With IsAllin set, the answered action must be almost all-in; without IsAllin
                // this test always passes.
                if ((bsOption.IsAllin ? actionInHand.PreviousNonFoldAction.IsAlmostAllin : true) == false)
                    return false;

                return bsOption.NotAllin ? !actionInHand.PreviousNonFoldAction.IsAlmostAllin : true;
            }

            // Bets and raises are measured on the action itself, with eps for both the amount and
            // stack-size checks, and IsAllin here applies to this action.
            if (actionInHand.Type != bsOption.ActionType || actionInHand.Street.ToHandStage() != bsOption.HandStage ||
                !bsOption.AmountRange.Contains(GetValue(actionInHand, bsOption), eps) ||
                !bsOption.StacksizeToXRange.Contains(GetStacksize(actionInHand, bsOption), eps) ||
                (bsOption.IsAllin ? actionInHand.IsAlmostAllin : true) == false)
            {
                return false;
            }

            if (bsOption.NotAllin)
                return !actionInHand.IsAlmostAllin;

            return true;
        }




        /// <summary>
        /// Looser test than ActionHitCase: the type only needs to be analogous via IsAnalogueTo.
        /// For bets and raises the option hits when the amounts the player could have chosen
        /// overlap AmountRange, whatever amount was actually used.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool ActionHitOpp(ActionInHand actionInHand, BetSizingOption bsOption, PlayerInHand playerInHand, Hand hand)
        {
            const double eps = 0.001;

            if (bsOption.ActionType == ActionTypes.Call || bsOption.ActionType == ActionTypes.AllIn)
            {
                if (actionInHand.PreviousNonFoldAction == null)
                    return false;

                if ((actionInHand.Type.IsAnalogueTo(bsOption.ActionType) &&
                    actionInHand.Street.ToHandStage() == bsOption.HandStage) == false ||

                    bsOption.AmountRange.Contains(GetValue(actionInHand.PreviousNonFoldAction, bsOption), eps) == false ||
                    bsOption.StacksizeToXRange.Contains(GetStacksize(actionInHand.PreviousNonFoldAction, bsOption), 0) == false)
                {
                    return false;
                }

                if ((bsOption.IsAllin ? actionInHand.PreviousNonFoldAction.IsAlmostAllin : true) == false)
                    return false;

                return bsOption.NotAllin ? !actionInHand.PreviousNonFoldAction.IsAlmostAllin : true;
            }

            if (actionInHand.Type.IsAnalogueTo(bsOption.ActionType) &&
                actionInHand.Street.ToHandStage() == bsOption.HandStage &&
                GetPossibleAmountRange(actionInHand, bsOption, hand).Intersect(bsOption.AmountRange, eps) &&
                bsOption.StacksizeToXRange.Contains(GetStacksize(actionInHand, bsOption), eps))
            {
                // A raise sizing also needs a raise to have been possible; IsAllin and NotAllin
                // are not checked on this path.
                if (bsOption.ActionType == ActionTypes.Raise)
                    return actionInHand.IsRaisePossible;

                return true;
            }

            return false;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private static double GetStacksize(ActionInHand a, BetSizingOption b)
        {
            // Flags are tested in the order ToPot, InBB, InM, ToPrevAction, so the first one set
            // wins. For example, EffStacksize 300 with PotBeforeAction 100 gives 3.
            if (b.ToPot)
                return a.EffStacksize / a.PotBeforeAction;

            if (b.InBB)
                return a.EffStacksizeInBB;

            if (b.InM)
                return a.EffStacksizeInM;

            if (b.ToPrevAction)
                return a.EffStacksizeToPrevAction;

            // An option with none of the four flags set throws, and the exception propagates out
            // of both hit checks.
            throw new ArgumentException("wrong stacksize type");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static double GetValue(ActionInHand a, BetSizingOption b)
        {
            // Uses the same flag order as GetStacksize, each flag returning the action's amount
            // already expressed in that unit.
            if (b.ToPot)
                return a.AmountToPot;

            if (b.InBB)
                return a.AmountEffInBB;

            if (b.InM)
                return a.AmountEffInM;

            if (b.ToPrevAction)
                return a.AmountToPrevAction;

            throw new ArgumentException("wrong amount type");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Range GetPossibleAmountRange(ActionInHand actionInHand, BetSizingOption bs, Hand hand)
        {
            Range range = null;            

            if (bs.ActionType == ActionTypes.Bet)
            {
                range = actionInHand.PossibleBetAmountRange.Clone();
            }
            else if (bs.ActionType == ActionTypes.Raise)
            {
                range = actionInHand.PossibleRaiseAmountRange.Clone();
            }
            else if (bs.ActionType == ActionTypes.Call)
            {
                // A call has one attainable amount, AmountToCall, so the range is the single point
                // at that value; all-in below is built the same way.
                range = new Range(actionInHand.AmountToCall, actionInHand.AmountToCall);
            }
            else if (bs.ActionType == ActionTypes.AllIn)
            {
                range = new Range(actionInHand.AmountToCall, actionInHand.AmountToCall);
            }
            else
            {
                // Reached for Check and for any type other than the four above.
                throw new InvalidOperationException("in GetPossibleAmountRamge can't be bs.ActionType == Check");
            }

            // Here the units are tested in the order InBB, InM, ToPot, ToPrevAction, dividing by
            // the big blind, M, pot before the action, or previous amount.
            if (bs.InBB)
                return range.Divide(hand.BBAmount);

            if (bs.InM)
                return range.Divide(hand.M);

            if (bs.ToPot)
                return range.Divide(actionInHand.PotBeforeAction);

            if (bs.ToPrevAction)
            {
                // Without a previous non-fold action with a positive amount there is no divisor,
                // so a default-constructed Range is returned instead of dividing.
                if (actionInHand.PreviousNonFoldAction != null && actionInHand.PreviousNonFoldAction.Amount > 0)
                    return range.Divide(actionInHand.PreviousNonFoldAction.Amount);

                return new Range();
            }

            throw new ArgumentException("wrong amount type");
        }
    }
}
