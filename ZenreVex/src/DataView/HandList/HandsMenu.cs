/*
 * Implements a templated control whose root button toggles a popup of hands. Opening the popup
 * pulls hands from the GetSourceHands delegate and queues each one onto the hand list view at
 * background dispatcher priority, raising HandViewAdded with every view created. Game numbers
 * already shown are kept in _addedHandsToPopup, which nothing here clears, so reopening adds only
 * hands not seen before. The template must provide PART_Popup, and PART_HandListView when hands
 * are added.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView.HandList
{
    public class HandsMenu : Control
    {
        /// <summary>
        /// Defaults to an empty handler, so the event always has at least one subscriber.
        /// </summary>
        public event Action<HandView> HandViewAdded = _ => { };
        public List<long> _addedHandsToPopup;
        private Button _button;
        private HandListView _handListView;
        private Func<IEnumerable<Hand>> _getSourceHands;

        public static readonly DependencyProperty HeronameProperty =
                            DependencyProperty.Register(nameof(Heroname), typeof(string), typeof(HandsMenu), new PropertyMetadata(null));

        public static readonly DependencyProperty MaxPopupHeightProperty =
                            DependencyProperty.Register(nameof(MaxPopupHeight), typeof(double), typeof(HandsMenu), new PropertyMetadata(Double.PositiveInfinity));

        private Button _rootButton => _button ?? (_button = (Button)GetTemplateChild("PART_RootButton"));

        private Popup Popup => (Popup)GetTemplateChild("PART_Popup");
        private HandListView HandListView => _handListView ?? (_handListView = (HandListView)GetTemplateChild("PART_HandListView"));

        public HandsMenu()
        {
            _addedHandsToPopup = new List<long>();
        }

        public Func<IEnumerable<Hand>> GetSourceHands
        {
            get => _getSourceHands;
            set => _getSourceHands = value;
        }

        public string Heroname
        {
            get { return (string)GetValue(HeronameProperty); }
            set { SetValue(HeronameProperty, value); }
        }

        public double MaxPopupHeight
        {
            get { return (double)GetValue(MaxPopupHeightProperty); }
            set { SetValue(MaxPopupHeightProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            if (_rootButton != null)
                _rootButton.Click += Button_Click;

            // Read once here, so later changes to MaxPopupHeight do not reach the popup.
            Popup.MaxHeight = MaxPopupHeight;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Popup.IsOpen = !Popup.IsOpen;
            if (Popup.IsOpen)
            {
                // GetSourceHands must be assigned before the first click that opens the popup.
                foreach (Hand hand in GetSourceHands())
                {
                    AddHandAsync(hand);
                }
            }
        }

        private void AddHandAsync(Hand hand)
        {
            DispatcherHelper.Invoke(() =>
            {
                // Rechecked when the queued work runs, because the popup may have been closed in
                // the meantime.
                if (Popup.IsOpen)
                {
                    // Skips hands already added, so toggling the popup does not duplicate entries.
                    if (_addedHandsToPopup.Contains(hand.GameNumber))
                        return;

                    HandViewAdded?.Invoke(HandListView.AddHand(hand, Heroname, null, 0));
                    _addedHandsToPopup.Add(hand.GameNumber);
                }
            }, DispatcherPriority.Background);
        }

        public void CloseMenu()
        {
            Popup.IsOpen = false;
        }
    }
}
