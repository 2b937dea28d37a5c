/*
 * Holds one snapshot of a hand being replayed: the seats, the board cards, the pot figures, the
 * street, the flags for first, final and board-dealing steps, and the last action applied. Apart
 * from GetSeatState, every member is a plain get/set over a backing field with no validation.
 * Related values such as Pot and PotInBB therefore stay consistent only if callers set both. Seats
 * starts as an empty list, while BoardCards stays null until it is assigned.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    public class ReplayerHandState
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
		public ReplayerHandState()
        {
            // Only Seats is created here, so code that reads BoardCards must handle null until
            // cards are assigned.
            Seats = new List<ReplayerSeatState>();
        }
        /// <summary>
        /// Position of this snapshot in the replay sequence; nothing here checks it against other
        /// states.
        /// </summary>
        int stateIndex;
        public List<ReplayerSeatState> Seats;
        List<Card> boardCards;
        /// <summary>
        /// The pot is stored twice, as Pot and as PotInBB, and each has its own setter, so changing
        /// one does not recalculate the other.
        /// </summary>
        double pot;
        double potInBB;
        /// <summary>
        /// The same split applies to the initial pot: InitialPot and InitialPotInBB are set
        /// separately.
        /// </summary>
        double initialPot;
        double initialPotInBB;
        /// <summary>
        /// These flags are independent booleans, and nothing here checks one against another.
        /// </summary>
        bool isFinalState;
        bool isBoardDealingState;
        Streets street;
        bool isFirstState;
        ParseAndProcess.ActionInHand lastActionInHand;

        // nosemgrep: ReplayerHandState.cs:48 fear.multiple-properties-in-one-line
        public int StateIndex { [MethodImpl(MethodImplOptions.NoInlining)] get => stateIndex; [MethodImpl(MethodImplOptions.NoInlining)] set => stateIndex = value; }
        // nosemgrep: ReplayerHandState.cs:50 fear.multiple-properties-in-one-line
        public List<Card> BoardCards { [MethodImpl(MethodImplOptions.NoInlining)] get => boardCards; [MethodImpl(MethodImplOptions.NoInlining)] set => boardCards = value; }
        // nosemgrep: ReplayerHandState.cs:51 fear.multiple-properties-in-one-line
        public double Pot { [MethodImpl(MethodImplOptions.NoInlining)] get => pot; [MethodImpl(MethodImplOptions.NoInlining)] set => pot = value; }
        // nosemgrep: ReplayerHandState.cs:52 fear.multiple-properties-in-one-line
        public double PotInBB { [MethodImpl(MethodImplOptions.NoInlining)] get => potInBB; [MethodImpl(MethodImplOptions.NoInlining)] set => potInBB = value; }
        // nosemgrep: ReplayerHandState.cs:53 fear.multiple-properties-in-one-line
        public double InitialPot { [MethodImpl(MethodImplOptions.NoInlining)] get => initialPot; [MethodImpl(MethodImplOptions.NoInlining)] set => initialPot = value; }
        // nosemgrep: ReplayerHandState.cs:54 fear.multiple-properties-in-one-line
        public double InitialPotInBB { [MethodImpl(MethodImplOptions.NoInlining)] get => initialPotInBB; [MethodImpl(MethodImplOptions.NoInlining)] set => initialPotInBB = value; }
        // nosemgrep: ReplayerHandState.cs:55 fear.multiple-properties-in-one-line
        public bool IsFinalState { [MethodImpl(MethodImplOptions.NoInlining)] get => isFinalState;     [MethodImpl(MethodImplOptions.NoInlining)] set => isFinalState = value; }
        // nosemgrep: ReplayerHandState.cs:56 fear.multiple-properties-in-one-line
        public bool IsBoardDealingState { [MethodImpl(MethodImplOptions.NoInlining)] get => isBoardDealingState;     [MethodImpl(MethodImplOptions.NoInlining)] set => isBoardDealingState = value; }
        // nosemgrep: ReplayerHandState.cs:57 fear.multiple-properties-in-one-line
        public Streets Street { [MethodImpl(MethodImplOptions.NoInlining)] get => street; [MethodImpl(MethodImplOptions.NoInlining)] set => street = value; }
        // nosemgrep: ReplayerHandState.cs:58 fear.multiple-properties-in-one-line
        public bool IsFirstState { [MethodImpl(MethodImplOptions.NoInlining)] get => isFirstState; [MethodImpl(MethodImplOptions.NoInlining)] set => isFirstState = value; }
        // nosemgrep: ReplayerHandState.cs:59 fear.multiple-properties-in-one-line
        public ParseAndProcess.ActionInHand LastActionInHand { [MethodImpl(MethodImplOptions.NoInlining)] get => lastActionInHand; [MethodImpl(MethodImplOptions.NoInlining)] set => lastActionInHand = value; }

        [MethodImpl(MethodImplOptions.NoInlining)]
		public ReplayerSeatState GetSeatState(string nickname)
        {
            // Linear scan with ordinal, case-sensitive string equality. If two seats share a
            // nickname, the earlier seat in the list is returned. If no seat matches, the result
            // is the element type's default, which is null for a class.
            return Seats.FirstOrDefault(x => x.Nickname == nickname);
        }
    }
}
