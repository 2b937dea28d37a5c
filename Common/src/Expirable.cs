using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>A set whose items added by AddExpirable drop out after ExpirationTime.</summary>
    public class ExpirableHashSet<T> : HashSet<T>
    {
        readonly Queue<KeyValuePair<DateTime, T>> added = new Queue<KeyValuePair<DateTime, T>>();

        public TimeSpan ExpirationTime = TimeSpan.FromMinutes(10);

        public void AddExpirable(T item)
        {
            var now = DateTime.UtcNow;
            while (added.Count > 0 && now - added.Peek().Key > ExpirationTime)
                Remove(added.Dequeue().Value);
            if (Add(item))
                added.Enqueue(new KeyValuePair<DateTime, T>(now, item));
        }
    }

    /// <summary>A dictionary whose callers add entries through the Dictionary base.</summary>
    public class ExpirableDictionary<TKey, TValue> : Dictionary<TKey, TValue>
    {
    }

    /// <summary>A most-recent-first list keeping at most MaxCount items.</summary>
    public class ExpirableList<T> : List<T>
    {
        public int MaxCount = 10;

        public void InsertAndRefresh(int index, T item)
        {
            Insert(index, item);
            if (Count > MaxCount)
                RemoveRange(MaxCount, Count - MaxCount);
        }
    }
}
