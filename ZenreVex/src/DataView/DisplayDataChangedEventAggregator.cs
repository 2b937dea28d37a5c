/*
 * Routes PlayerDynamicDisplayData updates to per-player subscribers through the base aggregator,
 * always under the Display event id with a null extra argument. Publish picks the target by the
 * data's own Player.
 */
using ZenreVex.DataModel;
using ZenreVex.Poker;
using System;

namespace ZenreVex.DataView
{
    public class DisplayDataChangedEventAggregator : PlayerDataEventAggregator<PlayerDynamicDisplayData>
    {
        public void Subscribe(NicknameRoom player, Action<PlayerDynamicDisplayData> action)
        {
            Subscribe((int)EAggregatorEventId.Display, player, null, action);
        }

        public void Publish(PlayerDynamicDisplayData playerDynamicDisplayData)
        {
            OnDataChanged(playerDynamicDisplayData.Player, (int)EAggregatorEventId.Display, null, playerDynamicDisplayData);
        }
    }
}
