/*
 * Checks poker hands against filters player by player and gathers the data that statistics are
 * built from. FilterCheckHelper runs hands in parallel, processes each hand that is not yet
 * processed, and reports every player's case or opportunity to an observer. HandAnalyzer first
 * applies hand-level options, then streets, rows and single actions, and applies hand-strength
 * conditions only once an opportunity was found. Check stores the player's opportunity action in a
 * field that GetCheckFilterData reads right after it, so those two calls must stay in that order
 * on one analyzer.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex
{
    /// <summary>
    /// Pairs a check's case and opportunity flags with the action in the hand at which they were
    /// found.
    /// </summary>
    public class CheckFilterResult
    {
        public HitCaseOpp HitCaseOpp;
        public ActionInHand HitedAction;
    }
}

namespace ZenreVex
{
    /// <summary>
    /// CheckHands calls these from parallel worker threads, so an implementation can be called for
    /// several hands at once.
    /// </summary>
    public interface IFilterCheckObserver
    {
        void OnHandProcessed(Hand hand);
        void OnCaseFound(Hand hand, string hitedPlayer);
        /// <summary>
        /// Raised only for players whose case did not hold; a case player is reported through
        /// OnCaseFound alone.
        /// </summary>
        void OnOpportunitiyFound(Hand hand, string hitedPlayer);
    }
}

namespace ZenreVex
{
    public static class FilterCheckHelper
    {
        /// <summary>Reports each hand's case and opportunity players to the observer; stops with OperationCanceledException on cancel.</summary>
        public static void CheckHands(FilterCheckProxy proxy, IEnumerable<Hand> hands, IFilterCheckObserver observer, CancellationToken token, IRegHelper regHelper)
        {
            // Each hand gets its own analyzer, so the analyzer's per-check field is never shared
            // between threads.
            Parallel.ForEach(hands, new ParallelOptions { CancellationToken = token }, hand =>
            {
                // A null hand is skipped without an OnHandProcessed call.
                if (hand == null)
                    return;
                // The hand is processed in place before analysis; a hand already processed is not
                // processed again.
                if (!hand.IsProcessed)
                    hand.Process(regHelper);
                var analyzer = new HandAnalyzer(hand, new ActionHitsRanges());
                foreach (var player in hand.Players)
                {
                    var result = analyzer.Check(proxy, player);
                    if (result.Case)
                        observer.OnCaseFound(hand, player.Nickname);
                    else if (result.Opp)
                        observer.OnOpportunitiyFound(hand, player.Nickname);
                }
                // Reported once per hand, after every player of that hand was checked.
                observer.OnHandProcessed(hand);
            });
        }
    }
}

namespace ZenreVex
{
    /// <summary>
    /// Checks one hand against filters, per player. A street's rows are alternatives; a row's actions are met in order,
    /// villains' other actions are skipped, the player's are not. Opp: the player came to act for the row's last player action where that action was possible for him.
    /// </summary>
    public class HandAnalyzer
    {
        private readonly Hand _hand;
        private readonly IActionHitsStatRanges _statRanges;
        /// <summary>
        /// Built on the first hand-strength check and reused for the later players of the same
        /// hand.
        /// </summary>
        private HandAnylizerHs _handAnylizerHs;
        /// <summary>
        /// Set during Check to the player's action at the opportunity point; reset at the start of
        /// every Check, so it only describes the latest call.
        /// </summary>
        private ActionInHand _hitedAction;

        public HandAnalyzer(Hand hand, IActionHitsStatRanges statRanges)
        {
            _hand = hand;
            _statRanges = statRanges;
        }

        /// <summary>The nicknames of the players the filter's case holds for, null if none.</summary>
        public List<string> CheckCases(FilterCheckProxy proxy)
        {
            var nicknames = _hand.Players.Where(x => Check(proxy, x).Case).Select(x => x.Nickname).ToList();
            // Gives null rather than an empty list when no player hits.
            return nicknames.Count > 0 ? nicknames : null;
        }

        public HitCaseOpp Check(FilterCheckProxy proxy, PlayerInHand player)
        {
            var result = new HitCaseOpp();
            // Cleared first so that a check failing on hand options keeps no action from an
            // earlier player.
            _hitedAction = null;
            if (!HitsHandOptions(proxy, player))
                return result;

            var caseOpp = CheckStreets(proxy, player);
            // Case always implies Opp after CheckStreets, so skipping the hand-strength check
            // without Opp loses nothing; the AND can only remove a case or an opportunity, never
            // add one.
            if (caseOpp.Opp && proxy.HasHandStrengthConditions)
            {
                var hs = (_handAnylizerHs ??= new HandAnylizerHs(_hand)).CheckHandForFilter(proxy.HandStrengthProxy, player.Nickname);
                caseOpp.Case &= hs.Case;
                caseOpp.Opp &= hs.Opp;
            }

            result.Case = caseOpp.Case;
            // A hit is a case whose cards are known, so the hand can be placed on the diagrams.
            result.Hit = caseOpp.Case && player.IsCardsKnown;
            result.Opp = caseOpp.Opp;
            return result;
        }

        /// <summary>The player's check of the filter with the data statistics are built from (PlayersStatisticsData.UpdateCachedFilterStatData).</summary>
        public CheckFilterData GetCheckFilterData(FilterCheckProxy proxy, PlayerInHand player)
        {
            var hitCaseOpp = Check(proxy, player);
            // Copied to a local before GetHitedGroups runs, because that calls Check again and
            // overwrites the field.
            var hitedAction = hitCaseOpp.Opp ? _hitedAction : null;
            // The bet sizing options are built once and cached on the proxy.
            var betSizingOptions = proxy.BetSizingOptions ??= proxy.BaseFilter.GetBetSizingOptions();
            // Board groups and bet sizing need an opportunity action; a bet sizing case also needs
            // the filter's case, its opportunity does not. ActionProfit example: BBAmount 2,
            // AmountWonInHand 10 and InvestmentInHand 4 give (10 + 4) / 2 = 7.
            return new CheckFilterData
            {
                HitCaseOpp = hitCaseOpp,
                // The groups of the filter the player's hand hits, as the preflop diagram takes the player's cell.
                HitedGroups = hitCaseOpp.Hit && !proxy.IsPreflopFilter ? GetHitedGroups(proxy.BaseFilter.GetPostflopGroupsIds(), player) : null,
                HitedBoardGroups = hitedAction == null ? null : GetHitedGroups(proxy.BaseFilter.GetBoardGroupIds(), player),
                // In big blinds, from the action on: what the player had put in before it is no longer theirs.
                ActionProfit = hitedAction == null ? 0 : (player.AmountWonInHand + hitedAction.InvestmentInHand) / _hand.BBAmount,
                HitedAction = hitedAction,
                HitedActionType = hitedAction?.Type ?? ActionTypes.None,
                NextHerosAction = hitedAction?.NextPlayersAction,
                NextHerosActionType = hitedAction?.NextPlayersAction?.Type,
                NextVillainsAction = hitedAction?.NextVpipedVillainsAction,
                NextVillainsActionType = hitedAction?.NextVpipedVillainsAction?.Type,
                IsPreflopFilter = proxy.IsPreflopFilter,
                IsVsHero = proxy.VsHeroFilter,
                LastHerosActionTypeInFilter = proxy.LastHerosActionTypeInFilter,
                Hand = _hand,
                PlayerInHand = player,
                PlayersInHand = _hand.Players,
                Filter = proxy.BaseFilter,
                BetSizingData = hitedAction == null ? new List<BetSizingCheckData>() : betSizingOptions.Select(x => new BetSizingCheckData
                {
                    Id = x.IdShort,
                    BetSizingOption = x,
                    Case = hitCaseOpp.Case && BetSizingHelper.ActionHitCase(hitedAction, x, player),
                    Opp = BetSizingHelper.ActionHitOpp(hitedAction, x, player, _hand)
                }).ToList()
            };
        }

        /// <summary>The short ids of the filter groups whose filter holds for the player in this hand.</summary>
        private List<ushort> GetHitedGroups(List<int> groupsIds, PlayerInHand player)
        {
            // Group ids without a proxy are skipped; each remaining group runs a full Check for
            // the player.
            var groups = global::Common.Workflow.Get<FilterGroupProxyProvider>();
            return groupsIds.Select(x => groups.GetProxy(x)).Where(x => x != null && Check(x, player).Case).Select(x => x.FilterGroupShortId).ToList();
        }

        private bool HitsHandOptions(FilterCheckProxy proxy, PlayerInHand player)
        {
            // Any failing option rejects the player before streets are looked at, so neither case
            // nor opportunity holds.
            if (proxy.RequireKnownHand && !player.IsCardsKnown)
                return false;
            // The mask is indexed by the pocket cards' preflop cell number and is not consulted
            // for a full range.
            if (!proxy.IsFullPreflopRange && !proxy.PreflopRangeMask[player.PocketCards.GetPreflopCellNmb()])
                return false;
            // Positions are flags: None accepts any position, otherwise the player's position must
            // share a bit with the filter's.
            if (proxy.PlayersPosition != Positions.None && (proxy.PlayersPosition & player.Position) == 0)
                return false;
            var options = proxy.BaseFilter.HandOptions;
            // The player-count bounds are inclusive; with Left 3 and Right 6, hands with 3 to 6
            // active players pass.
            if (options.TryGetValue(HandOptionParameters.PlayersInHandLeft, out var left) && _hand.ActivePlayersCount < left)
                return false;
            if (options.TryGetValue(HandOptionParameters.PlayersInHandRight, out var right) && _hand.ActivePlayersCount > right)
                return false;
            // The blind limits hold for cash hands only (a tournament's blinds are in chips), the buy-in limits (the pack's max buy-in
            // and the hidden buy-in bound) for tournament hands only, as in the HUD's stake check.
            if (!_hand.IsTourney && options.TryGetValue(HandOptionParameters.BBHiddenRight, out var bbRight) && _hand.BBAmount > bbRight)
                return false;
            if (_hand.IsTourney && (options.TryGetValue(HandOptionParameters.Max_Blind_Size, out var maxBuyIn) && _hand.TournamentInfo.BuyIn > maxBuyIn
                || options.TryGetValue(HandOptionParameters.BuyInHiddenRight, out var buyInRight) && _hand.TournamentInfo.BuyIn > buyInRight))
                return false;
            // Tournament hands have passed every check by here; a cash hand must also stay within
            // the max big blind when one is set.
            return _hand.IsTourney || !options.TryGetValue(HandOptionParameters.Max_Big_Blind_Size, out var maxBb) || _hand.BBAmount <= maxBb;
        }

        private CaseOpp CheckStreets(FilterCheckProxy proxy, PlayerInHand player)
        {
            // In AND mode both flags start true and each street can only end the check; in OR mode
            // they start false and any street can set them. A filter without streets holds either
            // way.
            var result = new CaseOpp { Case = !proxy.BaseFilter.IsStreetsOR || proxy.StreetActions.Count == 0 };
            result.Opp = result.Case;
            foreach (var streetInFilter in proxy.StreetActions)
            {
                var street = _hand.StreetDatas.FirstOrDefault(x => x.Street == streetInFilter.Street);
                // A filter street the hand never reached gives neither case nor opportunity.
                var streetResult = street == null ? default : CheckStreet(streetInFilter, street, player);
                if (proxy.BaseFilter.IsStreetsOR)
                {
                    result.Case |= streetResult.Case;
                    result.Opp |= streetResult.Opp;
                    continue;
                }
                // Earlier streets must be played as in the filter; the last one gives the opportunity.
                if (!streetResult.Case && !(streetInFilter.IsLastStreet && streetResult.Opp))
                    return default;
                // In AND mode Opp keeps its starting true, so getting past every street means an
                // opportunity; Case drops to false when the last street only gave the opportunity.
                result.Case &= streetResult.Case;
            }
            // Keeps every case an opportunity too.
            result.Opp |= result.Case;
            return result;
        }

        private CaseOpp CheckStreet(StreetInFilter streetInFilter, StreetData street, PlayerInHand player)
        {
            // A player who left before the street plays none of its rows, as he saw none of its board.
            if (player.LastSeenStreet < street.Street)
                return default;
            // When street details are set, the street's starting player count and its starting pot
            // in big blinds must both fall in their ranges.
            var details = streetInFilter.StreetDetails;
            if (details != null && (!details.InitialPlayersCountRange.Contains(street.PlayersCount) || !details.InitialPotRange.Contains(street.InitialPotInBB)))
                return default;
            // A street without rows is met by the player just seeing it.
            if (streetInFilter.ActionsCase.Count == 0)
                return new CaseOpp { Case = true, Opp = true };

            var result = default(CaseOpp);
            // Rows are alternatives and all of them are tried; when several hit, the action of the
            // last hitting row is kept.
            foreach (var row in streetInFilter.ActionsCase)
            {
                var rowResult = CheckRow(row, street, player, out var oppAction);
                if (rowResult.Case)
                    _hitedAction = oppAction;
                result.Case |= rowResult.Case;
            }
            result.Opp = result.Case;
            // Opportunity rows are only looked at when no case row hit and the filter asks for
            // them.
            if (result.Case || streetInFilter.CheckOppsIsNotRequired)
                return result;
            // As with case rows, the last row giving an opportunity supplies the kept action.
            foreach (var row in streetInFilter.ActionsOpp)
            {
                var rowResult = CheckRow(row, street, player, out var oppAction);
                if (rowResult.Opp)
                    _hitedAction = oppAction;
                result.Opp |= rowResult.Opp;
            }
            return result;
        }

        private CaseOpp CheckRow(ActionInFilterRow row, StreetData street, PlayerInHand player, out ActionInHand oppAction)
        {
            var result = default(CaseOpp);
            oppAction = null;
            // Walks the street's actions once, and i advances through the row's actions on each
            // match. Example: row [villain Bet, player Call], street [villain bet, player raise].
            // At i 1 the raise faces a bet, so the Call was possible and Opp is set with the
            // raise. The raise does not match, so the row returns Opp without Case.
            var i = 0;
            foreach (var action in street.Actions)
            {
                // Once every row action matched, later actions on the street do not matter.
                if (i == row.Actions.Count)
                    break;
                var isPlayers = action.Nickname == player.Nickname;
                // The opportunity is recorded where the player reached the row's last player
                // action and that action type was possible, even if he then played something else.
                if (isPlayers && i == row.LastPlayersActionIndex && IsPossible(row.Actions[i].Type, action))
                {
                    result.Opp = true;
                    oppAction = action;
                }
                if (Matches(row.Actions[i], action, isPlayers))
                    i++;
                else if (isPlayers && i <= row.LastPlayersActionIndex)
                    return result;
            }
            result.Case = i == row.Actions.Count;
            result.Opp |= result.Case;
            return result;
        }

        /// <summary>Whether the player could have made an action of the type where he made this one: bet or check with nothing to call, call or fold facing a bet.</summary>
        private static bool IsPossible(ActionTypes type, ActionInHand action)
        {
            switch (type)
            {
                case ActionTypes.Bet:
                // Amounts are compared with a tolerance, so a tiny remaining amount to call still
                // counts as nothing to call.
                case ActionTypes.Check: return action.AmountToCall.IsAlmostZero();
                case ActionTypes.Call:
                case ActionTypes.Fold: return !action.AmountToCall.IsAlmostZero();
                case ActionTypes.Raise: return action.IsRaisePossible;
            }
            // Any other action type counts as always possible.
            return true;
        }

        private bool Matches(ActionInFilter filterAction, ActionInHand action, bool isPlayers)
        {
            // The side, player or villain, and the action type must both match exactly before any
            // other condition is looked at.
            if (filterAction.IsPlayersAction != isPlayers || filterAction.Type != action.Type)
                return false;
            if (filterAction.Positions != Positions.None && (filterAction.Positions & action.Position) == 0)
                return false;
            // Every parameter of the filter action must hold for the action in the hand.
            foreach (var par in filterAction.Pars)
                if (!HitsParameter(par.Key, par.Value, action))
                    return false;
            // Stat ranges are checked last and skipped without a stat checker; passing null makes
            // the checker load the acting player's statistics by nickname and room.
            return _statRanges == null || filterAction.StatRanges.Count == 0
                || _statRanges.Hits(action.Nickname, filterAction.StatRanges, _hand.Room, _hand.GameTypeOption, null);
        }

        private static bool HitsParameter(ActionParameters key, double value, ActionInHand a)
        {
            switch (key)
            {
                case ActionParameters.IsFirstNonFoldActionOnStreet: return !a.NotFoldHappedBefore;
                case ActionParameters.IsLastNonFoldActionOnStreet: return a.IsLastNotFoldActionOnStreet;
                case ActionParameters.IsInPositionToEveryone: return a.IsInPositionToPlayersLeft;
                case ActionParameters.IsOutOfPositionToEveryone: return a.IsOutOfPositionToPlayersLeft;
                case ActionParameters.IsFirstPlayersActionOnStreet: return a.IsFirstPlayersActionOnStreet;
                case ActionParameters.IsLastPlayersActionOnStreet: return a.IsLastPlayersActionOnStreet;
                case ActionParameters.OnlyAllin: return a.IsAllin;
                case ActionParameters.ExcludeAllin: return !a.IsAllin;
                case ActionParameters.IsFish: return a.IsFish;
                case ActionParameters.IsReg: return a.IsReg;
                case ActionParameters.IsFishOrAtLeast2RegsLeft: return a.IsFishOrAtLeast2RegsLeft;
                case ActionParameters.IsHeroByNickname: return a.IsHero;
                case ActionParameters.IsNotHeroByNickname: return !a.IsHero;
                case ActionParameters.IsHeroLeftInHand: return a.IsHeroLeftInHand;
                // The effective-stack bounds the mass clone writes on the player's first action: among the players who put
                // money in (Vpip…) or among all, in bb (the keys without the BB suffix) or in M (the …BB keys).
                case ActionParameters.PlayersStackSizeMin: return a.EffStacksizeInBB >= value;
                case ActionParameters.PlayersStackSizeMax: return a.EffStacksizeInBB <= value;
                case ActionParameters.PlayerStackSizeMinBB: return a.EffStacksizeInM >= value;
                case ActionParameters.PlayerStackSizeMaxBB: return a.EffStacksizeInM <= value;
                case ActionParameters.VpipStackMin: return a.EffStacksizeAmongVpipedInBB >= value;
                case ActionParameters.VpipStackMax: return a.EffStacksizeAmongVpipedInBB <= value;
                case ActionParameters.VpipStackMinBB: return a.EffStacksizeAmongVpipedInM >= value;
                case ActionParameters.VpipStackMaxBB: return a.EffStacksizeAmongVpipedInM <= value;
            }
            // Any other key is read by its name: a Left suffix is a lower bound and a Right suffix
            // an upper bound on the value named before it. For example, AmountToPotLeft with 0.5
            // strips four letters, and the key passes when AmountToPot is at least 0.5.
            var name = key.ToString();
            var isLeft = name.EndsWith("Left");
            // Keys with neither suffix set no condition here.
            if (!isLeft && !name.EndsWith("Right"))
                return true;
            double? actual = name.Substring(0, name.Length - (isLeft ? 4 : 5)) switch
            {
                "AmountInBB" => a.AmountEffInBB,
                "AmountInM" => a.AmountEffInM,
                "AmountToPot" => a.AmountToPot,
                "AmountToInitialPot" => a.AmountToInitialPot,
                "AmountToPrevAction" => a.AmountToPrevAction,
                "BetSizeToEffStack" => a.AmountToEffectiveStack,
                "PotBeforeAction" => a.PotBeforeAction,
                "StacksizeInBB" => a.StacksizeInBB,
                "StacksizeInM" => a.StacksizeInM,
                "StacksizeToInitPot" => a.StacksizeToInitialPot,
                "EffStacksizeInBB" => a.EffStacksizeInBB,
                "EffStacksizeInM" => a.EffStacksizeInM,
                "EffStacksizeToPot" => a.EffStacksizeToPot,
                "EffStacksizeToPrevAction" => a.EffStacksizeToPrevAction,
                "EffStacksizeToInitPot" => a.EffStacksizeToInitPot,
                "EffStacksizeAmongVpipedInBB" => a.EffStacksizeAmongVpipedInBB,
                "EffStacksizeAmongVpipedInM" => a.EffStacksizeAmongVpipedInM,
                _ => null
            };
            // A name not in the table, or a value that is null, passes; both bounds are inclusive.
            return actual == null || (isLeft ? actual >= value : actual <= value);
        }
    }
}
