/*
 * Code-behind for the replayer hand view, bound to a ReplayerHandViewModel through DataContext. It
 * turns the view model's street-card events into translate animations on the board card
 * containers. It also reports size changes back to the view model and to the replayer config. When
 * a street is dealt, its cards are hidden and animated in. When a street is undone, the cards
 * animate back and BoardCards is trimmed only inside the callback passed to AnimateTranslate.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Common;
using ZenreVex;
using ZenreVex.Common;
using ZenreVex.Poker;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.Config;
using ZenreVex.ParseAndProcess;
using Gurock.SmartInspect;

namespace ZenreVex.Replayer
{
    /// <summary>
    /// Interaction logic for ReplayingHandView.xaml
    /// </summary>
    public partial class ReplayingHandView
    {
        public ReplayingHandView()
        {
            InitializeComponent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Runs on every DataContext change to a non-null view model and attaches both handlers
            // to it. The size is pushed only if the grid already has a width; otherwise
            // OnSizeChanging supplies it later.
            if (e.Property.Name == "DataContext" && ViewModel != null)
            {
                ViewModel.StreetCardsAnimated += OnStreetCardsAnimated;
                ViewModel.StreetCardsBackAnimated += OnStreetCardsBackAnimated;
                if (ReplayerHandViewRootGrid.ActualWidth > 0)
                    ViewModel.ReplayerSize = ReplayerHandViewRootGrid.RenderSize;
            }

        }
		/// <summary>
		/// Direct cast: a DataContext of another type throws InvalidCastException, and a null
		/// DataContext yields null.
		/// </summary>
		public ReplayerHandViewModel ViewModel { [MethodImpl(MethodImplOptions.NoInlining)] get => (ReplayerHandViewModel)DataContext; }
        [MethodImpl(MethodImplOptions.NoInlining)]
		private void OnStreetCardsAnimated(Streets street)
        {
            try
            {
                if (street == Streets.Flop)
                {
                    for (var cardIndex = 0; cardIndex < 3; cardIndex++)
                    {
                        // Flop cards occupy containers 0 to 2; with BoardCardWidth 40, the offsets
                        // passed are 0, -30 and -60.
                        var uiElement = BoardCardsItemsControl.ItemContainerGenerator.ContainerFromIndex(cardIndex).Cast<UIElement>();
                        uiElement.Opacity = 0;
                        uiElement.AnimateTranslate(-ViewModel.BoardCardWidth * 0.75 * cardIndex, 0, 0, 0, EasingMode.EaseOut, EasingMode.EaseOut, 1, null, 200, true, 0, 0);
                    }
                }
                else
                {
                    // Turn and river use container index (int)street - 1, so each enum value must
                    // be one more than that card's position in BoardCards.
                    var uiElement = BoardCardsItemsControl.ItemContainerGenerator.ContainerFromIndex((int)street - 1).Cast<UIElement>();
                    uiElement.Opacity = 0;
                    uiElement.AnimateTranslate(-ViewModel.BoardCardWidth * 0.75, 0, 0, 0, EasingMode.EaseOut, EasingMode.EaseOut, 1, null, 200, true, 0, 0);
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and not rethrown, unlike in OnStreetCardsBackAnimated,
                // which has no catch.
                LogSessions.Replayer.LogException("in ReplayingHandView.OnStreetCardsAnimated", ex);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnStreetCardsBackAnimated(Streets street)
        {
            if (street == Streets.Flop)
            {
                for (var cardIndex = 0; cardIndex < 3; cardIndex++)
                {
                    var uiElement = BoardCardsItemsControl.ItemContainerGenerator.ContainerFromIndex(cardIndex).Cast<UIElement>();
                    uiElement.AnimateTranslate(0, 0, -ViewModel.BoardCardWidth * 0.75 * cardIndex, 0, EasingMode.EaseOut, EasingMode.EaseOut, 0, delegate ()
                    {
                         // All three flop callbacks assign null, clearing the whole board.
                         ViewModel.BoardCards = null;
                    }, 200, true, 0, 50);
                }
            }
            else
            {
                var uiElement = BoardCardsItemsControl.ItemContainerGenerator.ContainerFromIndex((int)street - 1).Cast<UIElement>();
                uiElement.AnimateTranslate(0, 0, -ViewModel.BoardCardWidth * 0.75, 0, EasingMode.EaseOut, EasingMode.EaseOut, 0, delegate ()
                {
                    // Keeps only the cards before this street's card; for example, if the street's
                    // value is 4, the first three remain.
                    ViewModel.BoardCards = ViewModel.BoardCards.Take((int)street - 1).ToList();
                }, 200, true, 0, 50);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
		private void OnSizeChanging(object sender, SizeChangedEventArgs e)
        {
            // The null check covers a size event that arrives before the named grid field is set.
            if (ReplayerHandViewRootGrid != null && ReplayerHandViewRootGrid.ActualWidth > 0)
            {
                if (ViewModel != null)
                    ViewModel.ReplayerSize = e.NewSize;
                // Saved on every qualifying size change, using the grid's ActualWidth rather than
                // e.NewSize.
                ConfigReplayer.I.ReplayerWidth = ReplayerHandViewRootGrid.ActualWidth;
                ConfigReplayer.I.Save();
            }
        }
    }
}
