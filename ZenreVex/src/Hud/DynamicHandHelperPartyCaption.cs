/*
 * Turns a PartyPoker text message into a live (dynamic) Hand, or returns null when the message is
 * not a usable dealt hand. The message starts with a HANDLE= line giving the table window handle
 * in hex, may have a SITOUT= line with a hex seat mask and a "#Game" line, and ends with
 * hand-history text that Hand.FromHandHistory parses. Each call runs under one lock, which also
 * guards the set of game numbers already seen. The first hand built for a game number is marked as
 * the startup hand.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;


namespace ZenreVex.Hud
{
    public class DynamicHandHelperPartyCaption : IDynamicHandHelper
    {
        readonly IHeronameProvider heronameProvider;

        public DynamicHandHelperPartyCaption(IHeronameProvider heronameProvider)
        {
            this.heronameProvider = heronameProvider;
        }

        /// <summary>
        /// Lock object for OnReceived, so calls that arrive together are parsed one at a time and
        /// do not race on staticDynamicHands.
        /// </summary>
        object lo_onReceived = new object();
        /// <summary>
        /// Game numbers already returned once; a number missing here marks the hand as the startup
        /// dynamic hand.
        /// </summary>
        ExpirableHashSet<long> staticDynamicHands = new ExpirableHashSet<long>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Hand OnReceived(string msg)
        {
            lock (lo_onReceived)
            {
                try
                {
                    LogSessions.Hud.LogString("PP Dynamic", msg);

                    // Only messages that contain "Dealt to " are parsed; every other message gives
                    // null with no further work.
                    if (msg.Contains("Dealt to "))
                    {
                        // The first line must be HANDLE=<hex>; for example "HANDLE=1A2B" gives
                        // handle 0x1A2B = 6699. A missing or non-hex value throws, and the catch
                        // below logs it and returns null.
                        IntPtr handle = new IntPtr(long.Parse(msg.BetweenFirstAndNext("HANDLE=", "\r\n", 0), NumberStyles.HexNumber));
                        msg = msg.FromFirstToEnd("\r\n");

                        string sitoutsHex = null;
                        int sitoutsInt = -1;
                        // The SITOUT line is read only when it comes straight after the HANDLE
                        // line; otherwise the mask stays null and no seat is treated as sitting
                        // out.
                        if (msg.StartsWith("SITOUT"))
                        {
                            sitoutsHex = msg.BetweenFirstAndNext("SITOUT=", "\r\n", 0);
                            msg = msg.FromFirstToEnd("\r\n");
                        }

                        // A leading "#Game" line is dropped, so the parser gets only the
                        // hand-history text.
                        if (msg.StartsWith("#Game"))
                            msg = msg.FromFirstToEnd("\r\n");

                        Hand hand = Hand.FromHandHistory(msg, null, new DataView.RegHelper_EveryoneFish(), Rooms.PartyPoker, true);
                        if (hand != null)
                        {
                            // A hand is returned only if some player posted the big blind first
                            // and some player posted the small blind first; otherwise the result
                            // is null.
                            if (hand.Players.Any(x => x.PostedBigBlindFirst) && hand.Players.Any(x => x.PostedSmallBlindFirst))
                            {
                                hand.IsDynamic = true;
                                hand.TableHwnd = handle;
                                // The hand is in its initial state when no action has been parsed
                                // yet.
                                hand.IsInInitialState = !hand.GetAllActions().Any();
                                if (hand.Heroname == null)
                                    hand.Heroname = heronameProvider.GetHeroname();


                                if (sitoutsHex != null)
                                {
                                    // The SITOUT value is hex, so "1F" becomes 31. Each seat index
                                    // i from 0 to TableSize - 1 is checked in this mask and maps
                                    // to seat number i + 1.
                                    sitoutsInt = int.Parse(sitoutsHex, System.Globalization.NumberStyles.HexNumber);

                                    for (int i = 0; i < hand.TableSize; i++)
                                    {
                                        if (BitHelper.GetBits(sitoutsInt, 1, i) > 0)
                                        {
                                            // In a tournament, a sitting-out player stays in the
                                            // hand and is only flagged.
                                            if (hand.IsTourney)
                                            {
                                                PlayerInHand playerSitedOut = hand.Players.FirstOrDefault(x => x.SeatNmb == i + 1); // i + 1 - т.к. места в руке от "1" до "size стола"
                                                if (playerSitedOut != null)
                                                    playerSitedOut.IsSittingOut = true;
                                            }
                                            else
                                            {
                                                PlayerInHand playerSitedOut = hand.Players.FirstOrDefault(x => x.SeatNmb == i + 1);
                                                // In a cash game, a sitting-out player is removed
                                                // only if they have no action in any street, so a
                                                // player who has already acted stays in Players.
                                                if (playerSitedOut != null && !hand.StreetDatas.Any(x => x.Actions.Any(y => y.Nickname == playerSitedOut.Nickname)))
                                                    hand.Players.Remove(playerSitedOut);
                                            }
                                        }
                                    }
                                }

                                hand.SideSoftware = SideSoftware.PartyCaption;

                                // Only the first hand seen for a game number gets
                                // IsStartupDynamicHand; later hands for that number leave it
                                // unset.
                                if (!staticDynamicHands.Contains(hand.GameNumber))
                                {
                                    hand.IsStartupDynamicHand = true;
                                    staticDynamicHands.AddExpirable(hand.GameNumber);
                                }

                                return hand;
                            }
                        }
                        return null;
                    }
                    return null;
                }
                catch (Exception ex)
                {
                    // Any parse failure is logged together with the message, and the method then
                    // returns null.
                    LogSessions.Hud.LogExceptionUnique("in HandBuilderPartyCaption.OnmsgReceived\n" + msg, ex, null, Gurock.SmartInspect.Level.Error);
                }
                return null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetHandDynamicId(string msg)
        {
            return msg.GetStrokes()[0];
        }
    }
}
