/*
 * Builds the ordered list of replayer snapshots for one hand. It starts with a blinds-and-antes
 * state built by GetInitialSeatState, then adds one state per action, a board-dealing state
 * between streets and a final showdown state. Each new state clones the seats of the previous one
 * and changes only the acting seat. Preflop states where a player folded without entering the pot
 * are then dropped. The remaining states are renumbered, and seat numbers are rotated so the given
 * nickname lands on the room's preferred seat.
 */
using Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.Replayer
{
    public class ReplayHandStatesHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<ReplayerHandState> GetStates(Hand hand, string nicknameOnPrefSeat)
        {
            List<ReplayerHandState> states = new List<ReplayerHandState>();
            ReplayerHandState firstState = new ReplayerHandState
            {
                InitialPot = hand.GetInitialPot(),
                Pot = hand.M,
                PotInBB = hand.M / hand.BBAmount,
                Street = Streets.Preflop,
                IsFirstState = true
            };
            // Seat numbers come out zero-based from GetInitialSeatState, so they are checked
            // against 0..TableSize-1 just below.
            firstState.Seats = hand.Players.Select(x => GetInitialSeatState(x, hand, firstState, nicknameOnPrefSeat)).ToList();
            bool isSeatsGood = false;
            // If any seat falls outside the table range, every seat is renumbered by its player's
            // index in hand.Players. The flag set here then skips the preferred-seat rotation at
            // the end.
            if (firstState.Seats.Any(x => x.SeatNmb < 0 || x.SeatNmb >= hand.TableSize))
            {
                isSeatsGood = true;
                foreach (ReplayerSeatState seat in firstState.Seats)
                    seat.SeatNmb = hand.Players.IndexOf(seat.Player);
            }
            firstState.InitialPotInBB = firstState.InitialPot / hand.BBAmount;
            states.Add(firstState);
            ReplayerHandState prevState = firstState;

            ReplayerHandState currentHandState = null;
            ActionInHand currentAction = null;
            foreach (StreetData streetData in hand.StreetDatas)
            {
                for (int a = 0; a < streetData.Actions.Count; a++)
                {
                    currentAction = streetData.Actions[a];
                    ActionInHand nextAction = streetData.Actions.Count > a + 1 ? streetData.Actions[a + 1] : null;

                    currentHandState = new ReplayerHandState
                    {
                        BoardCards = hand.GetCardsOnBoard(streetData.Street),
                        InitialPot = streetData.Street == Streets.Preflop ? hand.GetInitialPot() : streetData.InitialPot,
                        Street = streetData.Street,
                        LastActionInHand = currentAction,
                    };
                    // Seats are cloned so earlier states keep their own values. Only the player
                    // whose action comes next on this street is marked active, so after the
                    // street's last action no seat is active.
                    currentHandState.Seats = prevState.Seats.Select(x => x.Clone().SetIsActive(nextAction != null && nextAction.Nickname == x.Nickname).SetDidActionLast(false).SetParenHandState(currentHandState)).ToList();

                    currentHandState.InitialPotInBB = currentHandState.InitialPot / hand.BBAmount;

                    ReplayerSeatState seatState = currentHandState.GetSeatState(currentAction.Nickname);
                    seatState.LastAction = currentAction;
                    // A raise amount counts as the player's total for the street, so it is taken
                    // from the stack held at street start. Other actions are subtracted from the
                    // current stack. Example: 100 at street start, bet 10 gives 90, then a raise
                    // to 30 gives 100-30=70.
                    seatState.Stacksize = currentAction.Type == ActionTypes.Raise ? seatState.InitialStacksizeOnStreet - currentAction.AmountEff : seatState.Stacksize - currentAction.AmountEff;
                    seatState.StacksizeInBB = seatState.Stacksize / hand.BBAmount;
                    seatState.IsFolded = currentAction.Type == ActionTypes.Fold;
                    PlayerInHand playerInHand = hand.GetPlayer(currentAction.Nickname);
                    seatState.IsCardsVisible = !seatState.IsFolded && playerInHand.PocketCards != null && ((playerInHand.Nickname == nicknameOnPrefSeat) ? ConfigReplayer.I.ShowHerosCards : ConfigReplayer.I.ShowOpponentsCards);
                    seatState.IsCardsHidden = !seatState.IsCardsVisible && !seatState.IsFolded;
                    seatState.LastActionType = currentAction.Type;
                    // This matches the stack rule above: a raise replaces the street bet with its
                    // total, while other actions add to it.
                    seatState.BetAmount = currentAction.Type == ActionTypes.Raise ? currentAction.AmountEff : seatState.BetAmount + currentAction.AmountEff;
                    seatState.BetAmountInBB = seatState.BetAmount / hand.BBAmount;
                    seatState.DidActionLast = true;
                    seatState.IsActive = false;

                    states.Add(currentHandState);
                    prevState = currentHandState;

                    // The pot is set after the state was added to the list; the list holds the
                    // same object, so the change still shows. Preflop subtracts both blinds from
                    // the street's initial pot, because the seats' BetAmount already includes
                    // them, and leaves out an extra big blind posted out of queue.
                    currentHandState.Pot = streetData.Street == Streets.Preflop ? streetData.InitialPot - hand.BBAmount - hand.SBAmount + currentHandState.Seats.Sum(x => x.BetAmount - (hand.GetPlayer(x.Nickname).PostedBigBlindOutOfQueue ? hand.BBAmount : 0)) :
                    streetData.InitialPot + currentHandState.Seats.Sum(x => x.BetAmount);
                    currentHandState.PotInBB = currentHandState.Pot / hand.BBAmount;
                }

                StreetData nextStreet = hand.StreetDatas.NextTo(streetData);
                // NextTo yields null after the last street in hand.StreetDatas, which sends
                // control to the final-state branch.
                if (nextStreet != null)//don't show for River
                {
                    ReplayerHandState newState = new ReplayerHandState
                    {
                        BoardCards = hand.GetCardsOnBoard(nextStreet.Street),
                        Pot = nextStreet.InitialPot,
                        PotInBB = nextStreet.InitialPot / hand.BBAmount,
                        InitialPot = nextStreet.InitialPot,
                        InitialPotInBB = nextStreet.InitialPotInBB,
                        IsBoardDealingState = true,
                        Street = nextStreet.Street,
                        LastActionInHand = currentAction,
                    };
                    // The dealing state copies seats without clearing DidActionLast, so the seat
                    // that acted last keeps that mark. The loop below then resets bets for the new
                    // street.
                    newState.Seats = prevState.Seats.Select(x => x.Clone().SetParenHandState(newState)).ToList();
                    states.Add(newState);
                    foreach (ReplayerSeatState seatState in newState.Seats)
                    {
                        seatState.BetAmount = 0;
                        seatState.BetAmountInBB = 0;
                        seatState.IsActive = nextStreet.Actions.FirstOrDefault() != null && nextStreet.Actions.First().Nickname == seatState.Nickname;
                        seatState.DidActionLast = false;
                        // Saving the stack here gives the base that a raise on the new street
                        // subtracts from.
                        seatState.InitialStacksizeOnStreet = seatState.Stacksize;
                    }
                    prevState = newState;
                }
                else //final street
                {
                    // The final state reuses BetAmount to show each player's showdown winnings,
                    // and adds any returned bet back to the stack.
                    ReplayerHandState sdHandState = new ReplayerHandState
                    {
                        BoardCards = hand.GetCardsOnBoard(streetData.Street),
                        InitialPot = hand.FinalPotSizeInBB * hand.BBAmount,
                        InitialPotInBB = hand.FinalPotSizeInBB,
                        IsFinalState = true,
                        Street = prevState.Street,
                    };
                    states.Add(sdHandState);
                    foreach (ReplayerSeatState seatState in prevState.Seats.Select(x => x.Clone().SetParenHandState(sdHandState).SetDidActionLast(false)))
                    {
                        seatState.IsActive = false;
                        seatState.BetAmount = seatState.Player.PotWonAtSd;
                        seatState.BetAmountInBB = seatState.Player.PotWonAtSd / hand.BBAmount;
                        seatState.IsCardsVisible = seatState.PocketCards != null;
                        seatState.IsChipsReturnedAtEnd = seatState.Player.ReturnedBet > 0;
                        seatState.AmountInWonPot = seatState.Player.PotWonAtSd;
                        seatState.Stacksize += seatState.Player.ReturnedBet;
                        seatState.StacksizeInBB = seatState.Stacksize / hand.BBAmount;
                        sdHandState.Seats.Add(seatState);
                    }
                }
            }

            List<ReplayerSeatState> foldedSeats = new List<ReplayerSeatState>();
            // ToList takes a snapshot, so removing states from the list inside the loop is
            // allowed. Only preflop action states are checked, and each of them has exactly one
            // seat with DidActionLast set.
            foreach (ReplayerHandState handState in states.Where(x => !x.IsFirstState && !x.IsFinalState && x.Street == Streets.Preflop).ToList())
            {
                ReplayerSeatState lastActionSeat = handState.Seats.First(x => x.DidActionLast);
                if (lastActionSeat.LastActionType == ActionTypes.Fold && !lastActionSeat.Player.DidVpip)//player that folded without entering pot and any folded seats before, will be showed on the state where somebody entered pot. That's for not showing the seats that folded at the very beginning of the hand
                {
                    foldedSeats.Add(lastActionSeat);
                    states.Remove(handState);
                }
                else if (foldedSeats.Count > 0)
                {
                    // Seat objects from the removed fold states replace the matching seats in the
                    // first kept state. Example: two early folds, then a raise: both fold states
                    // are removed, and the raise state shows the two folders' own seat objects.
                    foreach (ReplayerSeatState foldedSeat in foldedSeats)
                        handState.Seats[handState.Seats.IndexOf(x => x.Nickname == foldedSeat.Nickname)] = foldedSeat;
                    foldedSeats.Clear();
                }
            }

            // Indices are assigned after the removals, so they run from 0 without gaps.
            for (int i = 0; i < states.Count; i++)
                states[i].StateIndex = i;

            if (nicknameOnPrefSeat != null && !isSeatsGood)
            {
                PlayerInHand hero = hand.GetPlayer(nicknameOnPrefSeat);
                int prefSeat = ConfigRooms.I.GetPreferedSeat(hand.TableSize, hand.Room);
                if (prefSeat != 0)//for our room not all of the 9max have seat 0 
                {
                    // Example: preferred seat 3 with the hero's player seat 5 gives shift -2. A
                    // seat at 0 moves to -2 and wraps to 6-2=4 at a six-seat table.
                    int shift = prefSeat - hero.SeatNmb;
                    if (shift != 0)
                    {
                        foreach (ReplayerHandState handState in states)
                            for (int i = 0; i < handState.Seats.Count; i++)
                            {
                                ReplayerSeatState seat = handState.Seats[i];
                                seat.SeatNmb += shift;
                                if (seat.SeatNmb >= hand.TableSize)
                                    seat.SeatNmb -= hand.TableSize;
                                else if (seat.SeatNmb < 0)
                                    seat.SeatNmb = hand.TableSize + seat.SeatNmb;
                            }

                        foreach (ReplayerHandState handState in states)
                            handState.Seats.Shift(shift);//so the Seats have same indexes as SeatNmb
                    }
                }
            }

            return states;
        }

        /// <summary>
        /// Builds the preflop seat state for one player: the blind posted, capped at the stack,
        /// plus any out-of-queue big blind, then the stack left after that bet and the ante. The
        /// dealer is the button, or the small blind when two players are heads-up. Example: stack
        /// 100, big blind 2, ante 0.5 gives bet 2 and stack 97.5. The street-start stack takes off
        /// only the ante, so a big blind who raises to 6 ends at 100-0.5-6=93.5.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReplayerSeatState GetInitialSeatState(PlayerInHand player, Hand hand, ReplayerHandState handState,
            string nicknameOnPreferedSeat)
        {
            ReplayerSeatState seatState = new ReplayerSeatState
            {
                Nickname = player.Nickname,
                PocketCards = player.PocketCards,
                IsDealer = hand.Players.Count > 2 ? player.Position == Positions.BTN : player.Position == Positions.SB,
                BetAmount = (player.Position == Positions.BB ? Math.Min(hand.BBAmount, player.InitialStacksize) : 0) +
                    (player.Position == Positions.SB ? Math.Min(hand.SBAmount, player.InitialStacksize) : 0) +
                    (player.PostedBigBlindOutOfQueue ? hand.BBAmount : 0),
                SeatNmb = player.SeatNmb - 1,
                ParentHandState = handState
            };

            seatState.Stacksize = player.InitialStacksize - seatState.BetAmount - hand.Ante;
            // The one active seat is the player, not sitting out, whose Position has the largest
            // integer value.
            seatState.IsActive = player == hand.Players.Where(x => !x.IsSittingOut).WithMaxValue(x => (int)x.Position);
            seatState.PocketCards = player.PocketCards;
            seatState.BetAmountInBB = seatState.BetAmount / hand.BBAmount;
            seatState.StacksizeInBB = seatState.Stacksize / hand.BBAmount;
            seatState.IsCardsVisible = seatState.PocketCards != null && ((player.Nickname == nicknameOnPreferedSeat) ? ConfigReplayer.I.ShowHerosCards :
                ConfigReplayer.I.ShowOpponentsCards);
            seatState.IsCardsHidden = !seatState.IsCardsVisible;

            seatState.Player = player;
            seatState.InitialStacksizeOnStreet = player.InitialStacksize - hand.Ante;

            // Any null along the chain (no provider, no marker) leaves ColorMarker null.
            seatState.ColorMarker = Workflow.Get<IColorMarkersProvider>()?.GetMarker(player.Nickname.ToNicknameRoom(hand.Room), hand.GameTypeOption)?.ColorMarker?.Color;

            return seatState;
        }
    }
}
