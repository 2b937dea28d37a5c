using System.Collections.Generic;

namespace Common
{
    public interface IItemLoader<TKey, TValue>
    {
        TValue LoadItem(TKey key);
    }

    /// <summary>Values loaded once per key (by LoadItem, or the given loader) and then kept.</summary>
    public class KeyValueCache<TKey, TValue>
    {
        readonly IItemLoader<TKey, TValue> itemLoader;

        public Dictionary<TKey, TValue> CachedItems { get; } = new Dictionary<TKey, TValue>();

        public KeyValueCache()
        {
        }

        public KeyValueCache(IItemLoader<TKey, TValue> itemLoader)
        {
            this.itemLoader = itemLoader;
        }

        public virtual TValue LoadItem(TKey key) => itemLoader != null ? itemLoader.LoadItem(key) : default(TValue);

        /// <summary>The cached value, else the loaded one, which is kept unless it is null.</summary>
        public TValue GetItem(TKey key)
        {
            lock (CachedItems)
                if (CachedItems.TryGetValue(key, out var cached))
                    return cached;
            var value = LoadItem(key);
            if (value != null)
                lock (CachedItems)
                    CachedItems[key] = value;
            return value;
        }

        public void AddToCache(TKey key, TValue value)
        {
            lock (CachedItems) CachedItems[key] = value;
        }

        public void Clear()
        {
            lock (CachedItems) CachedItems.Clear();
        }
    }
}
