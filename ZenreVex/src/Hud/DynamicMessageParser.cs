/*
 * Turns one dynamic hand-history message string into a typed message object. Parse splits the text
 * on unit separators, chooses the kind from the first field and reads StartHand, Action or Deal
 * fields by position. Caption side software sends amounts and the table handle in a different
 * form. StartHand stores the game number with its table handle in a static map, and later Action
 * and Deal messages for that game look the handle up there, so a hand's StartHand must be parsed
 * first. Seats inside a StartHand are nested records split by the record and group separators.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// One seat from a StartHand message. SeatNmb is one-based, and for caption sources
    /// InitialStacksize already includes the ante.
    /// </summary>
    public class PlayerMessageData
    {
        public string Nickname;
        public int SeatNmb;
        public Positions Position;
        public double InitialStacksize;
        public bool IsSittingOut;

        public override string ToString()
        {
            return $"{Nickname}, {SeatNmb}, {InitialStacksize}, {Position}{(IsSittingOut ? ", seating out" : null)}";
        }
    }
    public class DynamicMessageParser
    {
        /// <summary>
        /// ASCII control characters 31, 30 and 29 split, in order, the message fields, the seat
        /// records inside one field and the fields inside one seat record.
        /// </summary>
        private const char UnitSeparator = (char)31;
        private const char RecordSeparator = (char)30;
        private const char GroupSeparator = (char)29;

        /// <summary>
        /// Static and shared by every call. It maps a game number to the table handle from its
        /// StartHand, so Action and Deal messages, which carry no handle, can be tied to a table.
        /// Nothing in this class removes entries.
        /// </summary>
        private static Dictionary<long, IntPtr> GameSessions = new Dictionary<long, IntPtr>();

        /// <summary>
        /// An unknown first field throws from GetMessageType before the switch's default case is
        /// reached.
        /// </summary>
        public static IDynamicMessageData Parse(string msg, SideSoftware sideSoftware)
        {
            var list = msg.Split(UnitSeparator).ToList();

         

            switch (GetMessageType(list[0]))
            {
                case DynamicMessageTypes.StartHand:
                    // Caption sources send the handle in hex and amounts as integer hundredths, so
                    // "250" becomes 2.5. Other sources send the handle in decimal and amounts as
                    // invariant-culture decimals such as "2.5".
                    StartHandMessageData startHand = new StartHandMessageData
                    {
                        Type = DynamicMessageTypes.StartHand,
                        GameNumber = Convert.ToInt64(list[1]),
                        TableHwnd = sideSoftware.IsCaption() ? new IntPtr(Int64.Parse(list[2], NumberStyles.HexNumber)) : new IntPtr(Int64.Parse(list[2])),
                        SBAmount = sideSoftware.IsCaption() ? list[3].ToInt() / 100.0 : Convert.ToDouble(list[3], CultureInfo.InvariantCulture),
                        BBAmount = sideSoftware.IsCaption() ? list[4].ToInt() / 100.0 : Convert.ToDouble(list[4], CultureInfo.InvariantCulture),
                        Ante = sideSoftware.IsCaption() ? list[5].ToInt() / 100.0 : Convert.ToDouble(list[5], CultureInfo.InvariantCulture),
                        TableSize = Convert.ToInt32(list[6]),
                        OriginalMessage = msg
                    };
                    // Only caption messages carry the hero name in field 7, which moves the seat
                    // list from field 7 to field 8.
                    if (sideSoftware.IsCaption())
                        startHand.Heroname = list[7];

                    foreach (var s in list[sideSoftware.IsCaption()? 8 : 7].Split(RecordSeparator).Where(x => !string.IsNullOrEmpty(x)))
                    {
                        // Null comes back for empty seats and for incomplete records, and those
                        // seats are dropped.
                        var player = ParseSeatEventStr(s, sideSoftware);
                        if (player == null)
                            continue;

                        startHand.Players.Add(player);
                    }

                    // For caption sources the ante is added to every parsed stack, so a stack of
                    // 100 with an ante of 0.5 becomes 100.5.
                    if (sideSoftware.IsCaption() && startHand.Ante > 0)
                        startHand.Players.ForEach(x => x.InitialStacksize += startHand.Ante);

                    // Dictionary.Add throws if the same game number starts twice, so each game
                    // number may reach StartHand only once per process.
                    GameSessions.Add(startHand.GameNumber, startHand.TableHwnd);
                    return startHand;
                    
                case DynamicMessageTypes.Action:
                    ActionMessageData action = new ActionMessageData
                    {
                        Type = DynamicMessageTypes.Action,
                        GameNumber = Convert.ToInt64(list[1]),
                        Nickname = list[2],
                        ActionType = GetActionType(list[3]),
                        OriginalMessage = msg
                    };

                    // An action without a nickname can't be tied to a player, so it throws instead
                    // of returning.
                    if(string.IsNullOrWhiteSpace(action.Nickname))
                        throw new InvalidDataException($"Can't read nickname from dynamic action message = '{msg}'");

                    action.TableHwnd = GameSessions.GetValue(action.GameNumber);

                    // Fold and check leave BetAmount at 0. For other kinds a blank amount also
                    // gives 0; otherwise the amount is read with the same hundredths rule as the
                    // blinds.
                    if (action.ActionType != ActionTypes.Fold && action.ActionType != ActionTypes.Check)
                        action.BetAmount = string.IsNullOrWhiteSpace(list[4]) ? 0 : (sideSoftware.IsCaption() ? (list[4].ToInt() / 100.0) : Convert.ToDouble(list[4], CultureInfo.InvariantCulture));
                    
                    return action;
                    
                case DynamicMessageTypes.Deal:
                    // The street number is shifted by two in the cast, so an incoming 1 becomes
                    // (Streets)3.
                    DealMessageData deal = new DealMessageData
                    {
                        Type = DynamicMessageTypes.Deal,
                        GameNumber = Convert.ToInt64(list[1]),
                        Street = (Streets)(Convert.ToInt32(list[2]) + 2),
                        OriginalMessage = msg
                    };

                    deal.TableHwnd = GameSessions.GetValue(deal.GameNumber);

                    // All fields from index 3 on are trimmed and joined, so cards split over
                    // several fields become one string such as "AsKd7c". The string stays null
                    // only when there are no such fields.
                    string cards = null;
                    for (int i = 3; i < list.Count; i++)
                    {
                        cards += list[i].Trim();
                    }
                    // For these two caption sources the received card text is replaced by a fixed
                    // string chosen by street.
                    if (sideSoftware == SideSoftware.PacificCaption || sideSoftware == SideSoftware.FullTiltCaption)
                        cards = deal.Street == Streets.Flop ? "AsAdAh" : deal.Street == Streets.Turn ? "Ac" : "2c";
                    // Replacing "10" with "T" keeps every card two characters long, which the
                    // length check below depends on.
                    if (sideSoftware == SideSoftware.WPNTools && cards != null)
                        cards = cards.Replace("10", "T");

                    if (cards == null)
                        return deal;
                    // A turn or river must carry exactly one two-character card such as "Ac"; any
                    // other length returns the deal without cards. Flop text of any length goes on
                    // to GetCards.
                    if (cards.Length != 2 && deal.Street != Streets.Flop)
                        return deal;

                    // Null characters are removed before GetCards, and a null or empty result
                    // returns the deal without cards.
                    var cardsList = cards.Trim().Remove("\0").GetCards();
                    if (!(cardsList?.Count > 0))
                        return deal;

                    deal.NewBoardCards.AddRange(cardsList);
                    return deal;

                default:
                    throw new ArgumentOutOfRangeException(nameof(msg));
            }
        }

        /// <summary>
        /// Matches the first field exactly and case-sensitively; any other text throws an
        /// ArgumentException carrying that text.
        /// </summary>
        public static DynamicMessageTypes GetMessageType(string stroke)
        {
            switch (stroke)
            {
                case "StartHand": return DynamicMessageTypes.StartHand;
                case "Action": return DynamicMessageTypes.Action;
                case "Deal": return DynamicMessageTypes.Deal;
                default: throw new ArgumentException(stroke);
            }
        }
        
        /// <summary>
        /// Reads one seat record with the fields zero-based seat, nickname, stack, position code
        /// and flags. It returns null for "EmptySeat", for records with three or four fields, and
        /// for caption seats whose position is "-1". A two-field record is a sitting-out player
        /// with only a seat and a name.
        /// </summary>
        static PlayerMessageData ParseSeatEventStr(string stroke, SideSoftware sideSoftware)
        {
            List<string> list = stroke.Split(GroupSeparator).ToList();

            // Makes the seat number one-based, so "0" gives seat 1.
            var res = new PlayerMessageData
            {
                SeatNmb = list[0].ToInt() + 1,
            };

            if (list[1] == "EmptySeat")
                return null;

            res.Nickname = list[1];
            if (list.Count == 2)
            {
                res.IsSittingOut = true;
                return res;
            }

            if (list.Count < 5)
                return null;

            res.InitialStacksize = sideSoftware.IsCaption() ? list[2].ToInt() / 100.0 : Convert.ToDouble(list[2], CultureInfo.InvariantCulture);

            if (sideSoftware.IsCaption() && list[3] == "-1")
                return null;
            res.Position = GetPosition(list[3]);
            // The player counts as sitting out unless the flags field contains the character '1'.
            res.IsSittingOut = !list[4].Contains("1");

            // Only active players must have a nickname; a sitting-out player with a blank name is
            // returned unchanged.
            if (res.IsSittingOut == false && string.IsNullOrWhiteSpace(res.Nickname))
                throw new InvalidDataException("Can't read nickname from dynamic message stroke = '" + stroke + "'");

            return res;
        }

        /// <summary>
        /// Maps the codes 1, 2, 4, 8 and 16 to fold, call, raise, check and bet. A lone null
        /// character also counts as fold, and any other code throws.
        /// </summary>
        static ActionTypes GetActionType(string action)
        {
            switch (action)
            {
                case "1":
                case "\0":
                  return ActionTypes.Fold;

                case "2": return ActionTypes.Call;
                case "4": return ActionTypes.Raise;
                case "8": return ActionTypes.Check;
                case "16": return ActionTypes.Bet;
            }
            throw new ArgumentException("in getActionType");
        }
        /// <summary>
        /// Treats the position number as a bit index, so "3" becomes (Positions)8.
        /// </summary>
        static Positions GetPosition(string position)
        {
            return (Positions)(1 << position.ToInt());
        }

       

    }
}
