using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Replayer
{
    /// <summary>One seat in a replay step; cloned per step so earlier steps keep their values.</summary>
    public class ReplayerSeatState
    {
        public string Nickname;
        public PocketCards PocketCards;
        public PlayerInHand Player;
        public ReplayerHandState ParentHandState;
        public int SeatNmb;
        public bool IsDealer, IsActive, IsFolded, IsCardsVisible, IsCardsHidden, DidActionLast, IsChipsReturnedAtEnd;
        public double BetAmount, BetAmountInBB, Stacksize, StacksizeInBB, InitialStacksizeOnStreet, AmountInWonPot;
        public ActionInHand LastAction;
        public ActionTypes LastActionType;
        public string ColorMarker;

        public ReplayerSeatState Clone() => (ReplayerSeatState)MemberwiseClone();

        public ReplayerSeatState SetIsActive(bool isActive) { IsActive = isActive; return this; }

        public ReplayerSeatState SetDidActionLast(bool didActionLast) { DidActionLast = didActionLast; return this; }

        public ReplayerSeatState SetParenHandState(ReplayerHandState handState) { ParentHandState = handState; return this; }
    }
}
