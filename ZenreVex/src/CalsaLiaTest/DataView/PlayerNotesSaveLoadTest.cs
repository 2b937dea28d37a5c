/*
 * Supplies a fixed PlayerNotes record to any consumer of IItemLoader keyed by NicknameRoom, such
 * as PlayerNotesProvider's loader constructor, instead of reading from disk. It parses a
 * hard-coded PokerStars hand history and makes the first parsed player the owner of the record.
 * The record holds one note whose box data comes from NotesHelper.CreateNoteBoxData, built from
 * that hand with that player as hero.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Common;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Poker;
using ZenreVex.ParseAndProcess;

namespace CalsaLiaTest.DataView
{
    /// <summary>
    /// Test loader that provides PlayerNotes built from a sample hand.
    /// </summary>
    public class PlayerNotesSaveLoadTest : IItemLoader<NicknameRoom, PlayerNotes>
    {
        #region IItemLoader<NicknameRoom,PlayerNotes> Members

        /// <summary>
        /// The player argument is never read, so every key gets the same owner and note content.
        /// Each call parses the hand again and stamps DateWritten with the current time, so notes
        /// from separate calls differ only in their date.
        /// </summary>
        public PlayerNotes LoadItem(NicknameRoom player)
        {
            // The text is a six-seat hand with blinds, a showdown and a seat change mid-hand.
            // Players.First() below needs the parser to return at least one player, or LINQ's
            // First throws.
            Hand hand = Hand.FromHandHistory
                (@"PokerStars Hand #118257024210:  Hold'em No Limit (€1/€2 EUR) - 2014/07/02 16:05:17 ET
Table 'Williams II' 6-max Seat #1 is the button
Seat 1: Rilo42 (€252.28 in chips) 
Seat 2: Grey Falcon (€376.42 in chips) 
Seat 3: zestor311 (€230.85 in chips) 
Seat 4: maybe?Tilt? (€204.60 in chips) 
Seat 5: quibly (€207 in chips) 
Seat 6: jjrunner (€160 in chips) 
Grey Falcon: posts small blind €1
zestor311: posts big blind €2
*** HOLE CARDS ***
maybe?Tilt?: raises €2.20 to €4.20
quibly: folds 
jjrunner: calls €4.20
Rilo42: folds 
Grey Falcon: folds 
zestor311: calls €2.20
*** FLOP *** [Jc Qs Kc]
zestor311: checks 
maybe?Tilt?: bets €10.39
jjrunner: calls €10.39
zestor311: calls €10.39
*** TURN *** [Jc Qs Kc] [8c]
zestor311: checks 
Grey Falcon leaves the table
petrucho joins the table at seat #2 
maybe?Tilt?: checks 
jjrunner: bets €28
zestor311: calls €28
maybe?Tilt?: folds 
*** RIVER *** [Jc Qs Kc 8c] [8h]
zestor311: checks 
jjrunner: bets €53
zestor311: calls €53
*** SHOW DOWN ***
jjrunner: shows [Tc 9c] (a flush, King high)
zestor311: shows [2c Ac] (a flush, Ace high)
zestor311 collected €204.62 from pot
*** SUMMARY ***
Total pot €206.77 | Rake €2.15 
Board [Jc Qs Kc 8c 8h]
Seat 1: Rilo42 (button) folded before Flop (didn't bet)
Seat 2: Grey Falcon (small blind) folded before Flop
Seat 3: zestor311 (big blind) showed [2c Ac] and won (€204.62) with a flush, Ace high
Seat 4: maybe?Tilt? folded on the Turn
Seat 5: quibly folded before Flop (didn't bet)
Seat 6: jjrunner showed [Tc 9c] and lost with a flush, King high");

            // The owner's room is set to PokerStars, matching the hand text. The group id is a
            // fixed GUID, so every loaded note falls in the same group.
            return new PlayerNotes()
                       {
                           Player = new NicknameRoom() {Nickname = hand.Players.First().Nickname, Room = Rooms.PokerStars},
                           Notes = new List<Note>() { new Note() { DateWritten = DateTime.Now, 
                               NoteBoxData = NotesHelper.CreateNoteBoxData("some note", hand, hand.Players.First().Nickname), 
                               NoteGroupId = Guid.Parse("ea6e3e62-4b6e-4a57-b052-8480043f08f4"),
                               NoteGroupName = "Preflop notes"}}
                       };
        }

        #endregion
    }
}
