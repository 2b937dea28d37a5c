/*
 * Holds the display state of one seat in a hand replayer and turns changes between seat states
 * into animation events. The constructor copies a ReplayerSeatState through SetState and then,
 * once the parent knows the replayer's size, calls Arrange to convert the profile's fractional
 * seat layout into pixel positions. AnimateStateSwitchToNext and AnimateStateSwitchToPrevious
 * compare two seat states and raise the matching events for the view to animate. Those two methods
 * invoke their events without a null check, so handlers must be attached before either runs. The
 * two Raise methods at the end let other code fire two of the events and do nothing when no
 * handler is attached.
 */
using Common;
using System;
using System.Collections.Generic;
using System.Windows;
using ZenreVex.Replayer.Chips;
using ZenreVex.Poker;
using ZenreVex.Config;
using ZenreVex.Common;
using ZenreVex.DataView;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Seat properties fall into two groups. Layout properties notify on every set, while most
    /// state properties notify only when the value really changes.
    /// </summary>
    public class ReplayerSeatViewModel : ObservableObject
    {
        /// <summary>
        /// A plain field, so setting it raises no change notification. SetState fills it, and
        /// Arrange reads it to look up this seat's layout data.
        /// </summary>
        public int SeatNmb;

        #region Animations
        /// <summary>
        /// Signature for the event that moves won chips to the winner. The final-state branch
        /// passes the rounded pot amount and 0.
        /// </summary>
        public delegate void OnChipsToWinnerAnimated(double wonChips, double wonAmount);
        /// <summary>
        /// Raised when a bet grows from zero to a nonzero amount, so the whole chip stack is
        /// animated.
        /// </summary>
        public event Action ChipsAnimated;
        public event Action ChipsBackAnimated;
        public event Action<Point> ChipsToPotAnimated;
        public event Action<Point> ChipsToPotBackAnimated;
        /// <summary>
        /// Both arguments are differences. The first is a difference in raw bet amount, and the
        /// second is the change in the displayed bet value.
        /// </summary>
        public delegate void OnExtraChipsAnimated(double deltaChipsAmount, double deltaBetAmount);
        public event OnExtraChipsAnimated ExtraChipsAnimated;
        public event OnExtraChipsAnimated ExtraChipsBackAnimated;
        public event OnChipsToWinnerAnimated ChipsToWinnerAnimated;
        public event Action<ActionTypes> ActionAnimated;
        public event Action IsActiveAnimated;
        public event Action FoldAnimated;
        public event Action FoldBackAnimated;
        #endregion

        /// <summary>
        /// SetState must come before Arrange, because Arrange reads SeatNmb and PocketCards, which
        /// SetState fills.
        /// </summary>
        public ReplayerSeatViewModel(ReplayerSeatState state, ReplayerProfile profile, int tableSize, ReplayerHandViewModel parent)
        {
            ReplayerProfile = profile;
            ParentHandViewModel = parent;
            SetState(state);
            // Layout is skipped while the replayer size is empty or has zero width. Arrange can be
            // called later, once a real size is known.
            if (!parent.ReplayerSize.IsEmpty && parent.ReplayerSize.Width > 0)
                Arrange(parent.ReplayerSize, profile, tableSize);
        }

        public ReplayerHandViewModel ParentHandViewModel { get; set; }
        public ReplayerProfile ReplayerProfile { get; set; }

        /// <summary>
        /// This setter and the other layout setters below raise PropertyChanged even when the new
        /// value equals the old one.
        /// </summary>
        private bool isBetAmountToTheLeftOfChips;
        public bool IsBetAmountToTheLeftOfChips
        {
            get { return isBetAmountToTheLeftOfChips; }
            set
            {
                isBetAmountToTheLeftOfChips = value;
                RaisePropertyChanged(nameof(IsBetAmountToTheLeftOfChips));
            }
        }

        private RectViewModel seatBounds;
        public RectViewModel SeatBounds
        {
            get { return seatBounds; }
            set
            {
                seatBounds = value;
                RaisePropertyChanged(nameof(SeatBounds));
            }
        }

        private List<ReplayerCardViewModel> hiddenCards;
        public List<ReplayerCardViewModel> HiddenCards
        {
            get { return hiddenCards; }
            set
            {
                hiddenCards = value;
                RaisePropertyChanged(nameof(HiddenCards));
            }
        }

        private List<ReplayerCardViewModel> visibleCards;
        public List<ReplayerCardViewModel> VisibleCards
        {
            get { return visibleCards; }
            set
            {
                visibleCards = value;
                RaisePropertyChanged(nameof(VisibleCards));
            }
        }

        private Point chipsLeftBottomCorner;
        public Point ChipsLeftBottomCorner
        {
            get { return chipsLeftBottomCorner; }
            set
            {
                chipsLeftBottomCorner = value;
                RaisePropertyChanged(nameof(ChipsLeftBottomCorner));
            }
        }

        private Point dealerChipPoint;
        public Point DealerChipPoint
        {
            get { return dealerChipPoint; }
            set
            {
                dealerChipPoint = value;
                RaisePropertyChanged(nameof(DealerChipPoint));
            }
        }

        private double chipWidth;
        public double ChipWidth
        {
            get { return chipWidth; }
            set
            {
                chipWidth = value;
                RaisePropertyChanged(nameof(ChipWidth));
            }
        }

        private double cardWidth;
        public double CardWidth
        {
            get { return cardWidth; }
            set
            {
                cardWidth = value;
                RaisePropertyChanged(nameof(CardWidth));
            }
        }

        private double nicknameFontSize;
        public double NicknameFontSize
        {
            get { return nicknameFontSize; }
            set
            {
                nicknameFontSize = value;
                RaisePropertyChanged(nameof(NicknameFontSize));
            }
        }

        private double stacksizeFontSize;
        public double StacksizeFontSize
        {
            get { return stacksizeFontSize; }
            set
            {
                stacksizeFontSize = value;
                RaisePropertyChanged(nameof(StacksizeFontSize));
            }
        }

        /// <summary>
        /// An auto-property with no notification. Arrange copies its value from the profile.
        /// </summary>
        public string StacksizeForeground { get; set; }

        private double stacksize;
        public double Stacksize
        {
            get { return stacksize; }
            set
            {
                // A new value within the IsAlmostEqual tolerance is still stored, but no
                // PropertyChanged is raised for it.
                bool changed = !value.IsAlmostEqual(stacksize);
                stacksize = value;
                if (changed)
                    RaisePropertyChanged(nameof(Stacksize));
            }
        }

        /// <summary>
        /// Has no change notification, so the view only sees the value it held when it was bound or
        /// when another notification refreshed it.
        /// </summary>
        public string Nickname { get; set; }

        private double betAmount;
        public double BetAmount
        {
            get { return betAmount; }
            set
            {
                // Holds the displayed bet, which may be in big blinds (see SetBetAmount).
                // ChipsAmount always holds the money amount.
                bool changed = !value.IsAlmostEqual(betAmount);
                betAmount = value;
                if (changed)
                    RaisePropertyChanged(nameof(BetAmount));
            }
        }

        private double chipsAmount;
        public double ChipsAmount
        {
            get { return chipsAmount; }
            set
            {
                // Chip heaps are rebuilt only when the amount really changes, so repeated sets of
                // the same bet skip the recomputation.
                bool changed = !value.IsAlmostEqual(chipsAmount);
                chipsAmount = value;
                if (changed)
                {
                    // Splits the amount into chips from the profile's chip set, then groups them
                    // into at most MaxChipHeapsInBet heaps of at most MaxChipsInHeap chips each.
                    ChipHeaps = ChipHelper.GetChipHeaps(ChipHelper.GetChips(value, ReplayerProfile.Chips), ReplayerProfile.MaxChipHeapsInBet,
                        ReplayerProfile.MaxChipsInHeap);
                    RaisePropertyChanged(nameof(ChipsAmount));
                }
            }
        }

        /// <summary>
        /// The outer list holds the heaps, and each inner list holds the chips of one heap.
        /// </summary>
        private List<List<ReplayerChip>> chipHeaps;
        public List<List<ReplayerChip>> ChipHeaps
        {
            get { return chipHeaps; }
            set
            {
                chipHeaps = value;
                RaisePropertyChanged(nameof(ChipHeaps));
            }
        }

        private Positions position;
        public Positions Position
        {
            get { return position; }
            set
            {
                bool changed = (value != position);
                position = value;
                if (changed)
                {
                    RaisePropertyChanged(nameof(Position));
                }
            }
        }

        /// <summary>
        /// Has no change notification, unlike IsFolded and IsActive.
        /// </summary>
        public bool IsDealer { get; set; }

        private bool isFolded;
        public bool IsFolded
        {
            get { return isFolded; }
            set
            {
                bool changed = (value != isFolded);
                isFolded = value;
                if (changed)
                    RaisePropertyChanged(nameof(IsFolded));
            }
        }

        private bool isActive;
        public bool IsActive
        {
            get { return isActive; }
            set
            {
                bool changed = (value != isActive);
                isActive = value;
                if (changed)
                    RaisePropertyChanged(nameof(IsActive));
            }
        }

        private bool isCardsVisible;
        public bool IsCardsVisible
        {
            get { return isCardsVisible; }
            set
            {
                bool changed = (value != isCardsVisible);
                isCardsVisible = value;
                if (changed)
                    RaisePropertyChanged(nameof(IsCardsVisible));
            }
        }

        private bool isCardsHidden;
        public bool IsCardsHidden
        {
            get { return isCardsHidden; }
            set
            {
                bool changed = (value != isCardsHidden);
                isCardsHidden = value;
                if (changed)
                    RaisePropertyChanged(nameof(IsCardsHidden));
            }
        }

        private List<Card> pocketCards;
        public List<Card> PocketCards
        {
            get { return pocketCards; }
            set
            {
                // This is a reference comparison. A new list with the same cards raises
                // PropertyChanged, but changing the existing list in place does not.
                bool changed = (value != pocketCards);
                pocketCards = value;
                if (changed)
                    RaisePropertyChanged(nameof(PocketCards));
            }
        }

        private string colorMarker;
        public string ColorMarker
        {
            get { return colorMarker; }
            set
            {
                // String != compares by value, so assigning an equal string raises nothing.
                bool changed = (value != colorMarker);
                colorMarker = value;
                if (changed)
                    RaisePropertyChanged(nameof(ColorMarker));
            }
        }

        private Point colorMarkerTopLeft;
        public Point ColorMarkerTopLeft
        {
            get { return colorMarkerTopLeft; }
            set
            {
                colorMarkerTopLeft = value;
                RaisePropertyChanged(nameof(ColorMarkerTopLeft));
            }
        }

        public void SetState(ReplayerSeatState state)
        {
            // Shows the stack either in big blinds or as an amount, depending on the replayer
            // config, rounded to two decimals.
            Stacksize = (ConfigReplayer.I.ShowBbsInsteadOfAmounts ?
                state.StacksizeInBB : state.Stacksize).Rounded(2);
            Nickname = state.Nickname;
            SetBetAmount(state);
            Position = state.Player.Position;
            IsDealer = state.IsDealer;
            IsFolded = state.IsFolded;
            IsActive = state.IsActive;
            IsCardsVisible = state.IsCardsVisible;
            IsCardsHidden = state.IsCardsHidden;
            // Becomes null when the state has no pocket cards. Arrange then sets VisibleCards to
            // null.
            PocketCards = state.PocketCards?.ListCards;
            SeatNmb = state.SeatNmb;
            ColorMarker = state.ColorMarker;
        }

        /// <summary>
        /// Returns the change in the displayed bet. For example, if the display shows 2 and the
        /// state's bet shows 5, BetAmount becomes 5 and the method returns 3.
        /// </summary>
        public double SetBetAmount(ReplayerSeatState state)
        {
            double oldBetAmount = BetAmount;
            BetAmount = (ConfigReplayer.I.ShowBbsInsteadOfAmounts ?
                state.BetAmountInBB : state.BetAmount).Rounded(2);
            // Chips always follow the money amount, even when the bet label shows big blinds.
            ChipsAmount = state.BetAmount.Rounded(2);
            return BetAmount - oldBetAmount;
        }

        /// <summary>
        /// Steps forward from prevState to curState, raising the event of each animated step.
        /// </summary>
        public void AnimateStateSwitchToNext(ReplayerSeatState prevState, ReplayerSeatState curState)
        {
            // In the hand's final state, only the winnings animation runs, and the bet, action and
            // fold checks are skipped.
            if (curState.ParentHandState.IsFinalState)
            {
                ChipsToWinnerAnimated(curState.AmountInWonPot.Rounded(2), 0);
                return;
            }
            // Chips animate only when the new bet is nonzero and differs from the previous bet. A
            // bet that drops to zero raises nothing here.
            if (!curState.BetAmount.IsAlmostZero() && !curState.BetAmount.IsAlmostEqual(prevState.BetAmount))
            {
                if (prevState.BetAmount.IsAlmostZero())
                {
                    ChipsAnimated();  // full
                }
                else
                {
                    // The first argument is the raw amount added, for example 5 - 2 = 3.
                    // Evaluating the second argument resets the displayed bet and chips to
                    // prevState, so the animation starts from the earlier bet. That argument
                    // equals the previous display minus whatever was displayed just before this
                    // call.
                    ExtraChipsAnimated(curState.BetAmount - prevState.BetAmount, SetBetAmount(prevState)); // extra
                }
            }
            // Shows the label of the action this seat just took.
            if (curState.DidActionLast)
            {
                ActionAnimated(curState.LastActionType);
            }
            // Fires on a change in either direction, because the handler is expected to read the
            // new IsActive value.
            if (curState.IsActive != prevState.IsActive) {
                IsActiveAnimated();
            }
            // Fires only when the seat has newly folded, not when it stays folded.
            if (curState.IsFolded && !prevState.IsFolded)
            {
                FoldAnimated();
            }
        }

        /// <summary>
        /// Mirrors the forward method. Bet changes are undone, the action of prevState is shown,
        /// and an unfold raises FoldBackAnimated.
        /// </summary>
        public void AnimateStateSwitchToPrevious(ReplayerSeatState prevState, ReplayerSeatState curState)
        {
            // If prevState is the final state, this method raises nothing.
            if (prevState.ParentHandState.IsFinalState)
                return;

            // On a board-dealing step, chips come back from the pot to the seat, starting at the
            // parent's pot point, and only when curState holds a nonzero bet.
            if (prevState.ParentHandState.IsBoardDealingState)
            {
                if (!curState.BetAmount.IsAlmostZero())
                {
                    ChipsToPotBackAnimated(ParentHandViewModel.PotChipsStartPoint);
                }
            }
            else if (!curState.BetAmount.IsAlmostEqual(prevState.BetAmount))
            {
                // A bet that falls back to zero removes the whole stack. Otherwise only the
                // difference is animated.
                if (curState.BetAmount.IsAlmostZero())
                { // full
                    SetBetAmount(prevState);    // To prevent bet amount from becoming "0.0" after animation is over
                    ChipsBackAnimated();
                }
                else
                { // extra
                    // The difference is negative when the bet shrinks, for example 2 - 5 = -3. The
                    // displayed-bet difference is passed as 0.
                    ExtraChipsBackAnimated(curState.BetAmount - prevState.BetAmount, 0);
                }
            }

            // Uses prevState's action, not curState's.
            if (prevState.DidActionLast)
            {
                ActionAnimated(prevState.LastActionType);
            }

            // Fires only when the seat leaves the folded state.
            if (!curState.IsFolded && prevState.IsFolded)
            {
                FoldBackAnimated();
            }

            if (curState.IsActive != prevState.IsActive)
            {
                IsActiveAnimated();
            }
        }

        /// <summary>
        /// The profile stores positions and sizes as fractions of the replayer size. Arrange
        /// multiplies them out; for example, SeatPosition.X 0.25 with a width of 800 gives 200.
        /// When no seat data exists for this seat number and table size, nothing is changed.
        /// </summary>
        public void Arrange(Size replayerSize, ReplayerProfile profile, int tableSize)
        {
            ReplayerSeatPositionData seatData = profile.GetSeatData(SeatNmb, tableSize);
            double width = replayerSize.Width;
            double height = replayerSize.Height;
            if (seatData != null)
            {
                SeatBounds = new RectViewModel(new Rect(seatData.SeatPosition.X * replayerSize.Width,
                    seatData.SeatPosition.Y * replayerSize.Height,
                    profile.SeatWidth * replayerSize.Width,
                    profile.SeatHeight * replayerSize.Height));

                // Card height is the card width fraction times HeightToWidthRatio times the
                // replayer width, so cards keep their aspect ratio whatever the replayer height.
                HiddenCards = new List<ReplayerCardViewModel>
                {
                    new ReplayerCardViewModel
                    {
                        IsHidden = true,
                        Bounds = new Rect(seatData.HiddenHoldemCard1.X * width,
                            seatData.HiddenHoldemCard1.Y * height,
                            profile.HiddenHoldemCardWidth*width,
                            profile.HiddenHoldemCardWidth*CardView.HeightToWidthRatio*width)
                    },
                    new ReplayerCardViewModel
                    {
                        IsHidden = true,
                        Bounds = new Rect(seatData.HiddenHoldemCard2.X * width,
                            seatData.HiddenHoldemCard2.Y * height,
                            profile.HiddenHoldemCardWidth*width,
                            profile.HiddenHoldemCardWidth*CardView.HeightToWidthRatio*width)
                    }
                };

                // Face-up cards are built only when pocket cards exist. Indices 0 and 1 are both
                // read, so a non-empty list must hold at least two cards.
                VisibleCards = (PocketCards?.Count > 0) ? new List<ReplayerCardViewModel>()
                {
                    new ReplayerCardViewModel
                    {
                        Bounds = new Rect(seatData.ShownHoldemCard1.X * width,
                            seatData.ShownHoldemCard1.Y * height,
                            profile.VisibleHoldemCardWidth*width,
                            profile.VisibleHoldemCardWidth*CardView.HeightToWidthRatio*width),
                        Card = PocketCards[0]
                    },
                    new ReplayerCardViewModel
                    {
                        Card = PocketCards[1],
                        Bounds = new Rect(seatData.ShownHoldemCard2.X * width,
                            seatData.ShownHoldemCard2.Y * height,
                            profile.VisibleHoldemCardWidth*width,
                            profile.VisibleHoldemCardWidth*CardView.HeightToWidthRatio*width)
                    },
                } : null;

                DealerChipPoint = seatData.DealerChipPosition.Scale(width, height);
                NicknameFontSize = profile.NicknameFontSize;
                StacksizeFontSize = profile.StacksizeFontSize;
                StacksizeForeground = profile.StacksizeForeground;
                // Chip width scales with the replayer width only.
                ChipWidth = replayerSize.Width * profile.ChipWidth;

                // The stored corner is moved by minus one chip width on the y axis.
                ChipsLeftBottomCorner = seatData.ChipsLeftBottomCorner.Scale(width, height).Shift(0, -ChipWidth);
                ColorMarkerTopLeft = seatData.ColorMarkerTopLeft.Scale(width, height);
            }
        }

        /// <summary>
        /// Uses a null-conditional invoke, so with no handler attached nothing happens, unlike the
        /// direct calls in the Animate methods.
        /// </summary>
        public void RaiseChipsToPotAnimated(Point potCenter)
        {
          ChipsToPotAnimated?.Invoke(potCenter);
        }

        /// <summary>
        /// Lets other code raise the backward extra-chips event with its own deltas. With no
        /// handler attached, nothing happens.
        /// </summary>
        public void RaiseExtraChipsBackAnimated(double deltaChipsAmount, double deltaBetAmount)
        {
            ExtraChipsBackAnimated?.Invoke(deltaChipsAmount, deltaBetAmount);
        }
    }
}
