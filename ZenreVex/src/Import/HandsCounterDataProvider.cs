using System.Collections.Generic;
using Common;
using ZenreVex.Database;
using ZenreVex.Poker;

namespace ZenreVex.Import
{
    /// <summary>
    /// Hands counters of the HUD: a counter counts the player's hands in its filter since the user last checked it.
    /// </summary>
    public class HandsCounterDataProvider
    {
        private readonly Dictionary<(int, NicknameRoom), int> checkedAt = new Dictionary<(int, NicknameRoom), int>();

        public int GetValue(int filterId, NicknameRoom player)
        {
            lock (checkedAt)
                return GetOpportunities(filterId, player) - (checkedAt.TryGetValue((filterId, player), out var value) ? value : 0);
        }

        public void OnCounterChecked(int filterId, NicknameRoom player)
        {
            lock (checkedAt)
                checkedAt[(filterId, player)] = GetOpportunities(filterId, player);
            Workflow.EventAggregator.GetEvent<HandsCounterValueChanged>().Publish(new HandsCounterValueChangedArgs { CounterFilterId = filterId, Player = player, NewHandsCount = 0 });
        }

        private static int GetOpportunities(int filterId, NicknameRoom player)
        {
            var psd = Workflow.Get<PsdCache>().GetPsd(player);
            return psd?.GetStatDataFull(filterId, psd.GetMajorGameTypeId())?.Opportunities ?? 0;
        }
    }
}
