/*
 * Decides whether a display option applies to a player in a hand. HitsInitialOptions tests facts
 * known when the hand starts: hero-relative position, fish or regular, stacks in M and big blinds,
 * room, ante, blind size, player counts and an opportunities threshold. HitsOnHandStart wraps it
 * with the option-level conditions that let it hit immediately.
 * HitsInitialOptionsBasedOnPreviousHand runs similar tests on a player's estimated position and
 * stack for the next hand. HitsDynamicOptions tests state that changes during play, such as folds,
 * preflop actions, street and which other filters the player has already hit.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataView
{
    public static class DisplayOptionsHelper
    {
        /// <summary>
        /// Every position flag combined. With no hero in the hand, the hero-position test passes
        /// only when HerosPosition equals this full set, meaning the option does not restrict
        /// hero's position.
        /// </summary>
        private const Positions AllPositions = Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP
            | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;

        /// <summary>
        /// An option that lists filters in FiltersToHit never hits here; those filters are checked
        /// by HitsDynamicOptions against the filter ids the player has hit. HitsInitialOptions runs
        /// before CanHitOnHandStart and the players-left range, and &amp;&amp; stops at the first
        /// false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HitsOnHandStart(Hand hand, PlayerInHand player, PlayerInHand hero, DisplayOptions displayOptions, int playerHandsCount, bool playerIsFish, GameTypeStatData gameTypeStatData, int contextFilterId)
        {
            return displayOptions.FiltersToHit.Count == 0
                   && HitsInitialOptions(hand, player, hero, displayOptions, playerHandsCount, playerIsFish, gameTypeStatData, contextFilterId)
                   && displayOptions.CanHitOnHandStart()
                   && displayOptions.PlayersLeftRange.Contains(hand.PlayersLeftCount);
        }

        /// <summary>
        /// Most tests follow one pattern: a flag that is not set passes, and a set flag requires
        /// its condition. Every hero-relative test fails when hero is null unless its flag is off
        /// or its range is unrestricted (IsZeroToInf), so options tied to hero cannot hit in hands
        /// without one. An IsIgnored option always fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HitsInitialOptions(Hand hand, PlayerInHand player, PlayerInHand hero, DisplayOptions displayOptions, int playerHandsCount, bool playerIsFish, GameTypeStatData gameTypeStatData, int contextFilterId)
        {
            // Position masks are bit flags: the player's flag must be in Position, so an empty
            // mask rejects everyone. The preflop in/out-of-position tests compare Position values
            // numerically, while the plain ones use IsInPosition with the active player count. A
            // hero who is sitting out passes the hero-position test if HerosPosition is the full
            // set or still contains hero's position. Effective stack against hero is the smaller
            // initial stack: player 30 BB, hero 12 BB, so 12 is tested. A restricted
            // EffStackOnFirstActionRange hits only the first player to act, in BB or M per
            // IsEffStackOnFirstActionInBB.
            return
                (!displayOptions.IsOutOfPositionToHero
                    || (hero != null
                        && !player.Position.IsInPosition(hero.Position, hand.ActivePlayersCount))
                )
                && (!displayOptions.IsInPositionToHero
                    || (hero != null
                        && player.Position.IsInPosition(hero.Position, hand.ActivePlayersCount))
                )
                && (!displayOptions.IsReg || !playerIsFish)
                && (!displayOptions.IsFish || playerIsFish)
                && ((hero != null
                        && displayOptions.HerosInitialStacksizeInBBRange.Contains(hero.InitialStacksizeInBB)
                    )
                    || (hero == null
                        && displayOptions.HerosInitialStacksizeInBBRange.IsZeroToInf
                    )
                )
                && ((hero != null
                        && displayOptions.HerosInitialStacksizeInMRange.Contains(hero.InitialStacksizeInM)
                    )
                    || (hero == null
                        && displayOptions.HerosInitialStacksizeInMRange.IsZeroToInf
                    )
                )
                && (!displayOptions.IsInPositionToHeroPreflop
                    || (hero != null
                        && player.Position < hero.Position)
                )
                && (!displayOptions.IsOutOfPositionToHeroPreflop
                    || (hero != null
                        && player.Position > hero.Position)
                )
                && (!(displayOptions.IsZoom && !hand.IsZoom))
                && ((displayOptions.Position & player.Position) > 0)
                && (((hero == null || hero.IsSittingOut)
                        && displayOptions.HerosPosition == AllPositions)
                    || (hero != null
                        && (displayOptions.HerosPosition & hero.Position) > 0)
                    )
                && (!(displayOptions.IsPacific
                        && hand.Room != Rooms.Pacific)
                    )
                && (!(displayOptions.IsNotPacific
                        && hand.Room == Rooms.Pacific)
                    )
                && displayOptions.Chipsum.Contains(hand.Chipsum)
                && (displayOptions.IncludingRooms == null
                    || displayOptions.IncludingRooms.Contains(hand.Room)
                )
                && (displayOptions.ExcludingRooms == null
                    || !displayOptions.ExcludingRooms.Contains(hand.Room)
                )
                && (!displayOptions.IsIgnored
                    && displayOptions.InitialPlayersRange.Contains(hand.ActivePlayersCount))
                && displayOptions.Ante.Contains(hand.Ante)
                && HitsOpportunities(displayOptions, gameTypeStatData, contextFilterId)
                && displayOptions.InitialStacksizeInMRange.Contains(player.InitialStacksizeInM)
                && displayOptions.InitialStacksizeInBBRange.Contains(player.InitialStacksizeInBB)
                && displayOptions.EffInitialStacksizeInMRange.Contains(player.EffInitialStacksizeInM)
                && displayOptions.EffInitialStacksizeInBBRange.Contains(player.EffInitialStacksizeInBB)
                && displayOptions.HandsRange.Contains(playerHandsCount)
                && displayOptions.EffInitialStackAmongNextPlayersInBB.Contains(player.EffStackAmongNextPlayersInBB)
                && displayOptions.EffInitialStackAmongNextPlayersInM.Contains(player.EffStackAmongNextPlayersInM)
                && (displayOptions.BBRange.Contains(hand.BBAmount))
                && (displayOptions.EffInitialStackVsHeroInM.IsZeroToInf
                    || (hero != null
                        && displayOptions.EffInitialStackVsHeroInM.Contains(
                            Math.Min(player.InitialStacksizeInM, hero.InitialStacksizeInM)))
                )
                && (displayOptions.EffInitialStackVsHeroInBB.IsZeroToInf
                    || (hero != null
                        && displayOptions.EffInitialStackVsHeroInBB.Contains(
                            Math.Min(player.InitialStacksizeInBB, hero.InitialStacksizeInBB)))
                )
                && (displayOptions.EffStackOnFirstActionRange.IsZeroToInf
                    || (player.IsFirstToActInHand
                        && displayOptions.EffStackOnFirstActionRange.Contains(
                            displayOptions.IsEffStackOnFirstActionInBB ? player.EffInitialStacksizeInBB : player.EffInitialStacksizeInM)));
        }

        /// <summary>
        /// Variant for checks made from the previous hand's data: positions, the active player
        /// count for IsInPosition, and stacks come from the Estimated*InNextHand values, while
        /// room, ante, blinds, chipsum and InitialPlayersRange use the given hand. It also requires
        /// an empty FiltersToHit and CanHitOnHandStart itself, but does not test PlayersLeftRange.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HitsInitialOptionsBasedOnPreviousHand(Hand hand, PlayerInHand player, PlayerInHand hero,
            DisplayOptions displayOptions, int handsCount, bool playerIsFish, GameTypeStatData gameTypeStatData, int contextFilterId)
        {
            // Stacks are converted from chips by dividing by hand.M or hand.BBAmount and passing
            // the result through RoundDeviation; for example an estimated 1500 chips with BBAmount
            // 100 gives 15, which is then rounded that way. Effective stack versus hero divides
            // the smaller of the two estimated stacks the same way. Unlike HitsInitialOptions, the
            // hero-position test here has no sitting-out case: with no hero it passes only on the
            // full position set.
            return
                (!displayOptions.IsReg || !playerIsFish)
                && (!displayOptions.IsFish || playerIsFish)
                && (!displayOptions.IsInPositionToHeroPreflop
                    || (hero != null
                        && player.EstimatedPositionInNextHand < hero.EstimatedPositionInNextHand)
                )
                && (!displayOptions.IsOutOfPositionToHeroPreflop
                    || (hero != null
                        && player.EstimatedPositionInNextHand > hero.EstimatedPositionInNextHand)
                )
                && (!(displayOptions.IsZoom && !hand.IsZoom))
                && ((displayOptions.Position & player.EstimatedPositionInNextHand) > 0)
                && ((hero == null
                        && displayOptions.HerosPosition == AllPositions)
                    || (hero != null
                        && (displayOptions.HerosPosition & hero.EstimatedPositionInNextHand) > 0)
                    )
                && (!(displayOptions.IsPacific
                        && hand.Room != Rooms.Pacific)
                    )
                && (!(displayOptions.IsNotPacific
                        && hand.Room == Rooms.Pacific)
                    )
                && displayOptions.Ante.Contains(hand.Ante)
                && HitsOpportunities(displayOptions, gameTypeStatData, contextFilterId)
                && displayOptions.Chipsum.Contains(hand.Chipsum)
                && (displayOptions.IncludingRooms == null
                    || displayOptions.IncludingRooms.Contains(hand.Room))
                && (displayOptions.ExcludingRooms == null
                    || !displayOptions.ExcludingRooms.Contains(hand.Room))
                && (displayOptions.InitialStacksizeInMRange.Contains(
                    (player.EstimatedInitialStackInNextHand / hand.M).RoundDeviation())
                    && displayOptions.InitialStacksizeInBBRange.Contains(
                        (player.EstimatedInitialStackInNextHand / hand.BBAmount).RoundDeviation())
                    && displayOptions.EffInitialStacksizeInBBRange.Contains(
                        (player.EstimatedEffInitialStackInNextHand / hand.BBAmount).RoundDeviation())
                    && displayOptions.EffInitialStacksizeInMRange.Contains(
                        (player.EstimatedEffInitialStackInNextHand / hand.M).RoundDeviation()))
                && (displayOptions.EffInitialStackVsHeroInBB.IsZeroToInf
                    || (hero != null
                        && displayOptions.EffInitialStackVsHeroInBB.Contains(
                            (Math.Min(player.EstimatedInitialStackInNextHand, hero.EstimatedInitialStackInNextHand) /
                             hand.BBAmount).RoundDeviation())
                    )
                )
                && (displayOptions.EffInitialStackVsHeroInM.IsZeroToInf
                    || (hero != null
                        && displayOptions.EffInitialStackVsHeroInM.Contains(
                            (Math.Min(player.EstimatedInitialStackInNextHand, hero.EstimatedInitialStackInNextHand) /
                             hand.M).RoundDeviation())
                    )
                )
                && (displayOptions.HerosInitialStacksizeInBBRange.IsZeroToInf
                    || (hero != null
                        && displayOptions.HerosInitialStacksizeInBBRange.Contains(
                            (hero.EstimatedInitialStackInNextHand / hand.BBAmount).RoundDeviation())
                    )
                )
                && (displayOptions.HerosInitialStacksizeInMRange.IsZeroToInf
                    || (hero != null
                        && displayOptions.HerosInitialStacksizeInMRange.Contains(
                            (hero.EstimatedInitialStackInNextHand / hand.M).RoundDeviation())
                    )
                )
                && displayOptions.HandsRange.Contains(handsCount)
                && (displayOptions.BBRange.Contains(hand.BBAmount))
                && (!displayOptions.IsInPositionToHero
                    || (hero != null
                        && player.EstimatedPositionInNextHand.IsInPosition(hero.EstimatedPositionInNextHand, hand.EstimatedActivePlayersCountInNextHand))
                )
                && (!displayOptions.IsOutOfPositionToHero
                    || (hero != null
                        && !player.EstimatedPositionInNextHand.IsInPosition(hero.EstimatedPositionInNextHand, hand.EstimatedActivePlayersCountInNextHand))
                )
                && (!displayOptions.IsIgnored
                    && displayOptions.FiltersToHit.Count == 0
                    && displayOptions.InitialPlayersRange.Contains(hand.ActivePlayersCount))
                && displayOptions.CanHitOnHandStart();
        }

        /// <summary>
        /// Required filters combine by IsIncludingFiltersOR: in OR mode any one hit filter
        /// suffices, otherwise all must be hit. Excluded filters reject in OR mode when any of them
        /// was hit, and otherwise only when all were; for example with ExcludingFilters {3, 5} and
        /// hit ids {3}, OR mode rejects while AND mode passes. Empty lists impose nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HitsDynamicOptions(DisplayOptions options, PlayerDynamicDisplayData data)
        {
            // A missing option imposes no condition.
            if (options == null) return true;
            // An ignored option, or a player with no dynamic data, never hits.
            if (options.IsIgnored || data == null) return false;

            // A folded player is hidden when the option's HideWhenPlayerFolded or the global
            // HideHudIfFolded setting is on. Each ShowOn flag left unset hides the option on that
            // street. A restricted first-action effective stack range needs the BB value to be
            // present, then reads the BB or M value according to the option's flag.
            return ((!options.HideWhenPlayerFolded && !ConfigHudGeneral.I.HideHudIfFolded) || !data.IsFolded)
                   && (!options.IsPlayerDid3bet || data.Did3betPreflop)
                   && (!options.IsPlayerDidCall3bet || data.Called3betPreflop)
                   && (!options.IsPlayerDidCallOpenRaise || data.CalledOpenRaisePreflop)
                   && (!options.IsPlayerDidOpenRaise || data.OpenRaisedPreflop)
                   && (!options.IsHuOnFlop || data.IsHeadsUpOnFlop)
                   && (options.ShowOnPreflop || data.CurrentStreet != Streets.Preflop)
                   && (options.ShowOnFlop || data.CurrentStreet != Streets.Flop)
                   && (options.ShowOnTurn || data.CurrentStreet != Streets.Turn)
                   && (options.ShowOnRiver || data.CurrentStreet != Streets.River)
                   && options.PlayersLeftRange.Contains(data.PlayersLeftCount)
                   && (options.EffStackOnFirstActionRange.IsZeroToInf ||
                       (data.EffStackOnFirstActionInBB != null
                        && options.EffStackOnFirstActionRange.Contains(options.IsEffStackOnFirstActionInBB
                            ? (double)data.EffStackOnFirstActionInBB
                            : (double)data.EffStackOnFirstActionInM)))
                   && (options.EffStackOnFirstActionAmongVpipedRange.IsZeroToInf ||
                       (data.EffStackOnFirstActionAmongVpipedInBB != null
                        && options.EffStackOnFirstActionAmongVpipedRange.Contains(options.IsEffStackOnFirstActionAmongVpipedInBB
                            ? (double)data.EffStackOnFirstActionAmongVpipedInBB
                            : (double)data.EffStackOnFirstActionAmongVpipedInM)))
                   && (options.FiltersToHit.Count == 0
                       || (options.IsIncludingFiltersOR
                           ? options.FiltersToHit.Any(x => data.HitedDisplayFiltersIds.Contains(x))
                           : options.FiltersToHit.All(x => data.HitedDisplayFiltersIds.Contains(x))))
                   && (options.ExcludingFilters.Count == 0
                       || (options.IsExcludingFiltersOR
                           ? !options.ExcludingFilters.Any(x => data.HitedDisplayFiltersIds.Contains(x))
                           : !options.ExcludingFilters.All(x => data.HitedDisplayFiltersIds.Contains(x))));
        }

        /// <summary>
        /// Called by both initial checks; tests how many opportunities the player has for a filter
        /// against the option's Opportunities range.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool HitsOpportunities(this DisplayOptions displayOptions, GameTypeStatData gameTypeStatData, int contextFilterId)
        {
            // The option's own OpportuniesFilterId wins; when it is 0 the caller's contextFilterId
            // is used.
            switch (displayOptions.OpportuniesFilterId == 0 ? contextFilterId : displayOptions.OpportuniesFilterId)
            {
                // A resolved id of 0 means no opportunities filter, so the check passes.
                case 0:
                    return true;
                default:
                    // An unrestricted range passes without reading stats.
                    if (!displayOptions.Opportunities.IsZeroToInf)
                    {
                        // With stats, the opportunities count for the resolved filter id must lie
                        // in the range; e.g. a range starting at 50 rejects a player with 30.
                        if (gameTypeStatData != null)
                            return displayOptions.Opportunities.Contains(
                                gameTypeStatData.GetOpportunities(displayOptions.OpportuniesFilterId == 0
                                    ? contextFilterId
                                    : displayOptions.OpportuniesFilterId));
                        // Without stats the player counts as having zero opportunities, so only
                        // ranges containing 0 pass.
                        return displayOptions.Opportunities.Contains(0);
                    }
                    else
                        return true;
            }
        }
    }
}
