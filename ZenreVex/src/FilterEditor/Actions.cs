/*
 * Defines Prism events that carry a filter action view model or a whole action row view model,
 * plus a helper that converts between a plain poker ActionTypes value and a FilterActionTypes
 * value, which also records whether the action is the player's or a villain's. For the five
 * actions Bet, Call, Fold, Raise and Check, GetType joins the action and the side into one value.
 * GetActionType and IsPlayersAction split that value back into its two parts.
 */
using System;
using ZenreVex.Model;
using ZenreVex.Poker;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// The payload is the ActionInFilterViewModel that the selection or the add or remove applies
    /// to.
    /// </summary>
    public class ActionInFilterSelected : CompositePresentationEvent<ActionInFilterViewModel>
    {
    }

    public class ActionInFilterUnselected : CompositePresentationEvent<ActionInFilterViewModel>
    {
    }

    public class ActionAdded : CompositePresentationEvent<ActionInFilterViewModel>
    {
    }

    public class ActionRemoved : CompositePresentationEvent<ActionInFilterViewModel>
    {
    }

    /// <summary>
    /// Unlike the events above, the payload here is the whole row view model rather than a single
    /// action.
    /// </summary>
    public class ActionRowRemoved : CompositePresentationEvent<ActionRowViewModel>
    {
    }

    public static class FilterActionTypesHelper
    {
        /// <summary>
        /// Picks the Player or Villain family from the flag, then the matching member: for example
        /// (Raise, false) gives VillainRaises. Any ActionTypes value outside the five listed cases
        /// falls out of either switch.
        /// </summary>
        public static FilterActionTypes GetType(ActionTypes actionType, bool isPlayersAction)
        {
            if (isPlayersAction)
                switch (actionType)
                {
                    case ActionTypes.Bet:
                        return FilterActionTypes.PlayerBets;
                    case ActionTypes.Call:
                        return FilterActionTypes.PlayerCalls;
                    case ActionTypes.Fold:
                        return FilterActionTypes.PlayerFolds;
                    case ActionTypes.Raise:
                        return FilterActionTypes.PlayerRaises;
                    case ActionTypes.Check:
                        return FilterActionTypes.PlayerChecks;
                }
            else
                switch (actionType)
                {
                    case ActionTypes.Bet:
                        return FilterActionTypes.VillainBets;
                    case ActionTypes.Call:
                        return FilterActionTypes.VillainCalls;
                    case ActionTypes.Fold:
                        return FilterActionTypes.VillainFolds;
                    case ActionTypes.Raise:
                        return FilterActionTypes.VillainRaises;
                    case ActionTypes.Check:
                        return FilterActionTypes.VillainChecks;
                }
            // Reached for an unlisted action on either branch, so callers must only pass the five
            // mapped actions.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Drops the side, so PlayerBets and VillainBets both give Bet. For the ten listed values,
        /// GetType(x.GetActionType(), x.IsPlayersAction()) returns x.
        /// </summary>
        public static ActionTypes GetActionType(this FilterActionTypes filterActionType)
        {
            switch (filterActionType)
            {
                case FilterActionTypes.PlayerBets:
                case FilterActionTypes.VillainBets:
                    return ActionTypes.Bet;
                case FilterActionTypes.PlayerCalls:
                case FilterActionTypes.VillainCalls:
                    return ActionTypes.Call;
                case FilterActionTypes.PlayerChecks:
                case FilterActionTypes.VillainChecks:
                    return ActionTypes.Check;
                case FilterActionTypes.PlayerRaises:
                case FilterActionTypes.VillainRaises:
                    return ActionTypes.Raise;
                case FilterActionTypes.PlayerFolds:
                case FilterActionTypes.VillainFolds:
                    return ActionTypes.Fold;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Unlike the two methods above, this never throws: any value other than the five Player
        /// members, including unlisted ones, gives false.
        /// </summary>
        public static bool IsPlayersAction(this FilterActionTypes filterActionType)
        {
            return filterActionType == FilterActionTypes.PlayerBets ||
                   filterActionType == FilterActionTypes.PlayerCalls ||
                   filterActionType == FilterActionTypes.PlayerChecks ||
                   filterActionType == FilterActionTypes.PlayerFolds ||
                   filterActionType == FilterActionTypes.PlayerRaises;
        }
    }
}
