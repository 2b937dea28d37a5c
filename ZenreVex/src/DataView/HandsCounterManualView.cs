/*
 * Shows the hand count of one counter filter for one player and room as text inside a transparent
 * border. The constructor reads the current value from the shared HandsCounterDataProvider and
 * then subscribes to HandsCounterValueChanged. The handler updates this view only when both the
 * player and the filter id match. A left press and its release are timed, and only a hold longer
 * than 500 ms is reported to the provider through OnCounterChecked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class HandsCounterManualView : Border
    {
        private readonly HandsCounterCellContent _counterCellContent;
        private readonly NicknameRoom _nicknameRoom;
        private readonly HandsCounterDataProvider _handsCountersDataProvider;
        private TextBlock _handsCountTextBlock;
        private DateTime _beginChangeDate;

        /// <summary>Hidden until the counter has hands; a press held over half a second resets it.</summary>
        public HandsCounterManualView(HandsCounterCellContent counterCellContent, NicknameRoom nicknameRoom)
        {
            _counterCellContent = counterCellContent;
            _nicknameRoom = nicknameRoom;
            _handsCountersDataProvider = global::Common.Workflow.Get<HandsCounterDataProvider>();
            Background = System.Windows.Media.Brushes.Transparent;
            Visibility = Visibility.Collapsed;
            // The font comes from the cell's templatable options, or FontOptions.Default when
            // those options or their value are null.
            Child = _handsCountTextBlock = new TextBlock().WithFontOptions(counterCellContent.TemplatableFontOptions?.Value ?? FontOptions.Default);
            SetCounterValue(_handsCountersDataProvider.GetValue(counterCellContent.FilterId, nicknameRoom));
            PreviewMouseLeftButtonDown += (s, e) => BeginCounterChange();
            PreviewMouseLeftButtonUp += (s, e) => EndCounterChange();
            global::Common.Workflow.EventAggregator.GetEvent<HandsCounterValueChanged>().Subscribe(OnCounterValueChanged);
        }

        private void OnCounterValueChanged(HandsCounterValueChangedArgs args)
        {
            if (args.Player.Equals(_nicknameRoom) && args.CounterFilterId == _counterCellContent.FilterId)
            {
                // The update goes through DispatcherHelper.Invoke instead of running directly,
                // because the event may be raised away from the thread that owns the TextBlock.
                DispatcherHelper.Invoke(() => SetCounterValue(args.NewHandsCount));
            }
        }

        private void BeginCounterChange()
        {
            // Uses local clock time; EndCounterChange measures the hold against this stamp.
            _beginChangeDate = DateTime.Now;
        }

        private void EndCounterChange()
        {
            var duration = DateTime.Now - _beginChangeDate;

            // Example: a press at 10.0 s released at 10.7 s lasts 700 ms and marks the counter as
            // checked, while a 300 ms click does nothing.
            if (duration.TotalMilliseconds > 500)
            {
                _handsCountersDataProvider.OnCounterChecked(_counterCellContent.FilterId, _nicknameRoom);
            }
        }

        private void SetCounterValue(int count)
        {
            // A zero count blanks the text but leaves Visibility as it is, so a view already shown
            // stays visible with empty text and one never shown stays collapsed.
            if (count == 0)
            {
                _handsCountTextBlock.Text = null;
            }
            else
            {
                _handsCountTextBlock.Text = count.ToString();
                Visibility = Visibility.Visible;
            }
        }
    }
}
