/*
 * Animates one seat of a hand replayer: chips sliding between seat, bet spot and pot, fading cards
 * on fold, a short action label and a drop-shadow for the active seat. Once the view has loaded,
 * each animation event of the seat view model taken from DataContext is routed to a handler here,
 * which reads positions from that view model and starts WPF animations. Most chip moves go through
 * AnimateTranslate. It offsets the element from its own position, which the handlers measure from
 * ChipsLeftBottomCorner, and animates it back or away. Some completion callbacks write amounts
 * back into the view model.
 */
using Common;
using ZenreVex.Poker;
using ZenreVex.Replayer.Chips;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Interaction logic for ReplayerSeatView.xaml
    /// </summary>
    public partial class ReplayerSeatView
    {
        public ReplayerSeatView()
        {
            InitializeComponent();
            // The handlers are attached in Loaded, where ViewModel is read from DataContext, not
            // here in the constructor.
            Loaded += ReplayerSeatView_Loaded;
        }

        #region Live Update
        public int ChipsAnimationDurationMs = 200;
        public int FoldAnimationDurationMs = 200;
        public int ActionAnimationDurationMs = 200;
        public int IsActiveAnimationDurationMs = 150;
        public int ChipsFromPotAtSdAnimDelayMs = 3000;
        /// <summary>
        /// Used as the BeginTime of the label fade-out in OnActionAnimated, so during auto-play an
        /// action stays readable for 200 ms instead of 1000 ms.
        /// </summary>
        public int LastActionShowDurationMs { get { return ViewModel.ParentHandViewModel.IsAutoPlaying ? 200 : 1000; } }
        #endregion

        public ReplayerSeatViewModel ViewModel
        {
            // Returns null when DataContext is unset or is some other type.
            get { return DataContext as ReplayerSeatViewModel; }
        }

        public FrameworkElement ChipsView
        {
            get { return ChipsStackPanel; }
        }



        public void OnChipsAnimated()
        {
            // The chip element sits at ChipsLeftBottomCorner, so subtracting that corner gives the
            // seat centre as a render offset. With centre (300,200) and corner (350,150) the chips
            // start at (-50,50) and slide to (0,0) while fading in.
            Point from = ViewModel.SeatBounds.Center;
            Double fromX = from.X - ViewModel.ChipsLeftBottomCorner.X;
            Double fromY = from.Y - ViewModel.ChipsLeftBottomCorner.Y;

            AnimateTranslate(ChipsView, fromX, fromY, 0, 0, EasingMode.EaseOut, EasingMode.EaseInOut, 1, null);
        }

        public void OnChipsBackAnimated()
        {
            Point to = ViewModel.SeatBounds.Center;
            Double toX = to.X - ViewModel.ChipsLeftBottomCorner.X;
            Double toY = to.Y - ViewModel.ChipsLeftBottomCorner.Y;

            // The reverse of OnChipsAnimated: chips slide into the seat centre and fade out, then
            // SetBetAmountToZero clears both amounts.
            AnimateTranslate(ChipsView, 0, 0, toX, toY, EasingMode.EaseIn, EasingMode.EaseIn, 0, SetBetAmountToZero);
        }

        public void OnExtraChipsBackAnimated(Double deltaChipsAmount, Double deltaBetAmount)
        {
            // Abs is applied because this path shows the size of a negative delta. For example,
            // -1.234 rounds to -1.23 and is shown as a 1.23 stack.
            ExtraChips.Content = CreateChipsView(deltaChipsAmount.Rounded(2).Abs());
            ExtraChips.Opacity = 1;

            Point to = ViewModel.SeatBounds.Center;
            Double toX = to.X - ViewModel.ChipsLeftBottomCorner.X;
            Double toY = to.Y - ViewModel.ChipsLeftBottomCorner.Y;
            AnimateTranslate(ExtraChips, 0, 0, toX, toY, EasingMode.EaseIn, EasingMode.EaseIn, 0, null);
        }

        public void OnExtraChipsAnimated(Double deltaChipsAmount, Double deltaBetAmount)
        {
            // The delta is rounded but not made absolute here, unlike the back animation.
            ExtraChips.Content = CreateChipsView(deltaChipsAmount.Rounded(2));

            Double fromX = ViewModel.SeatBounds.Center.X - ViewModel.ChipsLeftBottomCorner.X;
            Double fromY = ViewModel.SeatBounds.Center.Y - ViewModel.ChipsLeftBottomCorner.Y;

            // With keepOpacity false the fade-in uses FillBehavior.Stop, so opacity falls back to
            // its base value once the animation ends. The callback sets it to 0 and adds the
            // deltas to the view model. BetAmount gets the rounded absolute delta, while
            // ChipsAmount gets the unrounded absolute delta.
            AnimateTranslate(ExtraChips, fromX, fromY, 0, 0, EasingMode.EaseOut, EasingMode.EaseIn, 1,
            () =>
            {
                ReplayerSeatViewModel viewModel = ViewModel;

                if (viewModel != null)
                {
                    viewModel.BetAmount += deltaBetAmount.Rounded(2).Abs();
                    viewModel.ChipsAmount += deltaChipsAmount.Abs();
                }

                if (ExtraChips != null)
                    ExtraChips.Opacity = 0;
            }, keepOpacity: false);
        }

        public void OnChipsToPotAnimated(Point potCenter)
        {
            ReplayerSeatViewModel viewModel = ViewModel;

            if (viewModel != null)
            {
                var toX = potCenter.X - viewModel.ChipsLeftBottomCorner.X;
                var toY = potCenter.Y - viewModel.ChipsLeftBottomCorner.Y;
                // FillBehavior.Stop lets the offset fall back to (0,0) after the slide, while the
                // opacity fade still holds at 0. SetBetAmountToZero then clears the amounts when
                // the X animation completes.
                AnimateTranslate(ChipsView, 0, 0, toX, toY, EasingMode.EaseInOut, EasingMode.EaseInOut, 0, SetBetAmountToZero, false, 0, FillBehavior.Stop);
            }
        }

        public void OnChipsToPotBackAnimated(Point potCenterPoint)
        {
            Double dX;
            Double dY;
            // Opacity is forced to 0 first, so the chips fade in from the pot towards the bet spot
            // rather than starting visible.
            ChipsView.Opacity = 0;
            dX = -ViewModel.ChipsLeftBottomCorner.X + potCenterPoint.X;
            dY = -ViewModel.ChipsLeftBottomCorner.Y + potCenterPoint.Y;

            AnimateTranslate(ChipsView, dX, dY, 0, 0, EasingMode.EaseInOut, EasingMode.EaseInOut, 1, null);
        }

        public void OnIsActiveAnimated()
        {
            // An inactive seat shrinks the shadow to zero. An active one grows it to blur 15 and
            // depth 5, both over IsActiveAnimationDurationMs.
            if (!(ViewModel.IsActive))
            {
                SeatShadowEffect.BeginAnimation(DropShadowEffect.BlurRadiusProperty, new DoubleAnimation(0, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));
                SeatShadowEffect.BeginAnimation(DropShadowEffect.ShadowDepthProperty, new DoubleAnimation(0, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));
                return;
            }

            SeatShadowEffect.BeginAnimation(DropShadowEffect.BlurRadiusProperty,
                new DoubleAnimation(15, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));

            SeatShadowEffect.BeginAnimation(DropShadowEffect.ShadowDepthProperty,
                new DoubleAnimation(5, TimeSpan.FromMilliseconds(IsActiveAnimationDurationMs)));
        }

        public void OnChipsToWinnerAnimated(Double wonchips, Double wonamount)
        {
            Point winPoint;
            winPoint = ViewModel.ParentHandViewModel.PotChipsStartPoint;

            var fromX = winPoint.X - ViewModel.ChipsLeftBottomCorner.X;
            var fromY = winPoint.Y - ViewModel.ChipsLeftBottomCorner.Y;

            // An opacityTo of -1 makes AnimateTranslate skip its opacity animation, so the chips
            // only slide from the pot start point to the bet spot.
            AnimateTranslate(ChipsView, fromX, fromY, 0, 0, EasingMode.EaseInOut, EasingMode.EaseInOut, -1, null);
        }

        public void OnFoldBackAnimated()
        {
            if (ViewModel != null)
            {
                // Hidden cards fade in only when the list has items. Visible cards fade in
                // whenever the list exists, even if it is empty.
                if (ViewModel.HiddenCards != null && ViewModel.HiddenCards.Count > 0)
                {
                    HiddenCards.Opacity = 0;
                    HiddenCards.AnimateOpacity(1, FoldAnimationDurationMs);
                }

                if (ViewModel.VisibleCards != null)
                {
                    VisibleCards.Opacity = 0;
                    VisibleCards.AnimateOpacity(1, FoldAnimationDurationMs);
                }
            }
        }

        public void OnFoldAnimated()
        {
            if (ViewModel != null)
            {
                if (ViewModel.HiddenCards != null && ViewModel.HiddenCards.Count > 0)
                {
                    // The flag is set true for the fade and cleared on completion.
                    // FillBehavior.Stop returns the element's opacity to its base value
                    // afterwards.
                    ViewModel.IsCardsHidden = true;
                    HiddenCards.AnimateOpacity(0, FoldAnimationDurationMs, EaseMode: null,
                        fillBehavior: FillBehavior.Stop, OnCompleted: () => ViewModel.IsCardsHidden = false);
                }

                if (ViewModel.VisibleCards != null)
                {
                    if ((ViewModel.VisibleCards.Count > 0))
                    {
                        ViewModel.IsCardsVisible = true;
                        VisibleCards.AnimateOpacity(0, FoldAnimationDurationMs, fillBehavior: FillBehavior.Stop,
                            OnCompleted: () => ViewModel.IsCardsVisible = false);
                    }
                }
            }
        }

        public void OnActionAnimated(ActionTypes actionType)
        {
            // The nickname is hidden while the action label plays: fade in, hold for
            // LastActionShowDurationMs, then fade out.
            NicknameTextBlock.Opacity = 0;

            ActionTextBlock.Text = actionType.ToLongAbbr().ToUpper();

            var da = new DoubleAnimation
            {
                To = 1,
                Duration = TimeSpan.FromMilliseconds(ActionAnimationDurationMs)
            };
            da.Completed += (sender, args) =>
            {
                ReplayerHandViewModel viewModel = null;

                if (ViewModel != null)
                    viewModel = ViewModel.ParentHandViewModel;

                // If the seat or its parent hand view model is gone when the fade-in ends, no
                // fade-out is scheduled and the label stays shown.
                if (viewModel == null)
                    return;

                var da1 = new DoubleAnimation
                {
                    To = 0,
                    Duration = TimeSpan.FromMilliseconds(ActionAnimationDurationMs),
                    BeginTime = TimeSpan.FromMilliseconds(LastActionShowDurationMs)
                };

                da1.Completed += (sender1, args1) =>
                {
                    // The nickname comes back only if the label has actually reached zero opacity.
                    if (ActionTextBlock.Opacity.IsAlmostZero())
                    {
                        NicknameTextBlock.Opacity = 1;
                    }
                };

                ActionTextBlock.BeginAnimation(UIElement.OpacityProperty, da1);
            };
            ActionTextBlock.BeginAnimation(UIElement.OpacityProperty, da);
        }

        public void AnimateTranslate(FrameworkElement view, Double fromX, Double fromY, Double toX, Double toY,
            EasingMode easeX, EasingMode easeY, Double opacityTo, Action onCompleted, Boolean keepOpacity = true,
            Int32 delayMs = 0, FillBehavior fillBehavior = FillBehavior.HoldEnd)
        {
            // Each call replaces RenderTransform with a new transform, so any running translation
            // on the element is dropped. The animations set only To, which means the motion starts
            // from this initial offset.
            var translateTransform = new TranslateTransform(fromX, fromY);

            view.RenderTransform = translateTransform;

            var daX = new DoubleAnimation
            {
                To = toX,
                Duration = TimeSpan.FromMilliseconds(ChipsAnimationDurationMs),
                EasingFunction = new ExponentialEase {EasingMode = easeX},
                BeginTime = TimeSpan.FromMilliseconds(delayMs),
                FillBehavior = fillBehavior
            };

            var daY = new DoubleAnimation
            {
                To = toY,
                Duration = TimeSpan.FromMilliseconds(ChipsAnimationDurationMs),
                EasingFunction = new ExponentialEase {EasingMode = easeY},
                BeginTime = TimeSpan.FromMilliseconds(delayMs),
                FillBehavior = fillBehavior
            };

            // The callback is attached to the X animation only. X and Y share the same duration
            // and delay, so they end together.
            if (onCompleted != null)
                daX.Completed += (s, e) => { onCompleted(); };

            translateTransform.BeginAnimation(TranslateTransform.XProperty, daX);
            translateTransform.BeginAnimation(TranslateTransform.YProperty, daY);

            // A negative opacityTo means translate only and leave opacity alone.
            if (opacityTo < 0)
                return;

            // EaseIn is used when fading towards zero and EaseOut when fading in. keepOpacity
            // chooses between holding the final opacity and reverting it. The fade shares the
            // translation's duration and delay.
            view.AnimateOpacity(opacityTo, ChipsAnimationDurationMs,
                new ExponentialEase
                {
                    EasingMode = opacityTo.IsAlmostZero() ? EasingMode.EaseIn : EasingMode.EaseOut
                },
                keepOpacity ? FillBehavior.HoldEnd : FillBehavior.Stop,
                delayMs: delayMs);
        }

        public ChipsView CreateChipsView(Double chipsAmount)
        {
            // The amount is split into chip values from the replayer profile, then grouped into
            // heaps capped by MaxChipHeapsInBet and MaxChipsInHeap.
            return new ChipsView
            {
                ChipWidth = ViewModel.ChipWidth,
                Chips = ChipHelper.GetChipHeaps(
                    ChipHelper.GetChips(chipsAmount, ViewModel.ReplayerProfile.Chips),
                    ViewModel.ReplayerProfile.MaxChipHeapsInBet,
                    ViewModel.ReplayerProfile.MaxChipsInHeap)
            };
        }

        public void SetBetAmountToZero()
        {
            // Both amounts are cleared, and this method serves as the completion callback after
            // chips leave the bet spot.
            ViewModel.BetAmount = 0;
            ViewModel.ChipsAmount = 0;
        }

        private void ReplayerSeatView_Loaded(object sender, RoutedEventArgs e)
        {
            // Each view model animation event is routed to the handler of the matching name.
            ViewModel.ActionAnimated += OnActionAnimated;
            ViewModel.FoldAnimated += OnFoldAnimated;
            ViewModel.FoldBackAnimated += OnFoldBackAnimated;
            ViewModel.ChipsToWinnerAnimated += OnChipsToWinnerAnimated;
            ViewModel.IsActiveAnimated += OnIsActiveAnimated;
            ViewModel.ChipsAnimated += OnChipsAnimated;
            ViewModel.ChipsToPotAnimated += OnChipsToPotAnimated;
            ViewModel.ChipsBackAnimated += OnChipsBackAnimated;
            ViewModel.ExtraChipsAnimated += OnExtraChipsAnimated;
            ViewModel.ExtraChipsBackAnimated += OnExtraChipsBackAnimated;
            ViewModel.ChipsToPotBackAnimated += OnChipsToPotBackAnimated;
        }
    }
}
