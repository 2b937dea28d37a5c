using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public enum EAggregatorEventId
    {
        Display = -1
    }

    /// <summary>
    /// Per-player notifications: a subscriber names an event id (a filter id or an EAggregatorEventId), the player and
    /// an optional key (game type...); OnDataChanged calls the subscribers of exactly that id, player and key.
    /// </summary>
    public class PlayerDataEventAggregator<T>
    {
        private readonly Dictionary<(int, NicknameRoom, object), List<Action<T>>> subscribers = new Dictionary<(int, NicknameRoom, object), List<Action<T>>>();

        public void Subscribe(int id, NicknameRoom player, object key, Action<T> action)
        {
            lock (subscribers)
            {
                if (!subscribers.TryGetValue((id, player, key), out var actions))
                    subscribers[(id, player, key)] = actions = new List<Action<T>>();
                actions.Add(action);
            }
        }

        public void Unsubscribe(int id, NicknameRoom player, object key, Action<T> action)
        {
            lock (subscribers)
                if (subscribers.TryGetValue((id, player, key), out var actions))
                    actions.Remove(action);
        }

        public void OnDataChanged(NicknameRoom player, int id, object key, T data)
        {
            List<Action<T>> actions;
            lock (subscribers)
                actions = subscribers.TryGetValue((id, player, key), out var found) ? found.ToList() : null;
            actions?.ForEach(x => x(data));
        }
    }

    /// <summary>Data changes with nothing to hand on: the subscriber reads the new data itself.</summary>
    public class PlayerDataEventAggregator : PlayerDataEventAggregator<object>
    {
        public void OnDataChanged(NicknameRoom player, int id, object key) => OnDataChanged(player, id, key, null);
    }

    /// <summary>Keyed by badge id.</summary>
    public class PlayerBadgeActivatedEventAggregator : PlayerDataEventAggregator { }

    public class PlayerBadgeDeactivatedEventAggregator : PlayerDataEventAggregator { }

    /// <summary>Keyed by expression stat id.</summary>
    public class ExpressionStatChangedEventAggregator : PlayerDataEventAggregator { }

    public interface IVerticalScrollingObserver
    {
        void OnVerticalScroll(double extentHeight, double verticalOffset, double viewportHeight);
    }

    /// <summary>An element drawn in one piece that can tell which of its drawn parts lies under a point.</summary>
    public interface IDrawnElementsHitTester
    {
        object GetHitedDrawnElement(System.Windows.Point point);
    }
}
