using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public interface IUncheckedHandsService
    {
        int GetUncheckedHandsCount(NicknameRoom player);

        void SetUncheckedHandsCount(NicknameRoom player, int count);
    }

    /// <summary>
    /// Keeps each player's count of hands not checked yet and announces every change with
    /// UncheckedHandsCountChanged.
    /// </summary>
    public class UncheckedHandsService : IUncheckedHandsService
    {
        private readonly Dictionary<NicknameRoom, int> counts = new Dictionary<NicknameRoom, int>();

        public int GetUncheckedHandsCount(NicknameRoom player)
        {
            lock (counts)
                return counts.TryGetValue(player, out var count) ? count : 0;
        }

        public void SetUncheckedHandsCount(NicknameRoom player, int count)
        {
            lock (counts)
                counts[player] = count;
            global::Common.Workflow.EventAggregator.GetEvent<UncheckedHandsCountChanged>()
                .Publish(new UncheckedHandsCountChangedEventArgs { Player = player, UncheckedHandsCount = count });
        }
    }
}
