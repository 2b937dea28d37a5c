/*
 * Keeps per-filter statistics keyed by a ushort id and merges further maps into them under a lock
 * on the dictionary.
 */
using System.Collections.Generic;
using Common;
using ZenreVex.DataModel;

namespace ZenreVex.Database
{
    /// <summary>
    /// Словарь для быстрого расчета статистик
    /// </summary>
    public class PsdStatMap
    {
        public Dictionary<ushort, StatData> Data;

        public void Add(Dictionary<ushort, StatData> data)
        {
            // Data must be assigned first, since locking on null throws. An existing key has the
            // incoming values added through IncrementExpressionsVariables; a new key stores the
            // caller's StatData object itself.
            lock (Data)
            {
                foreach (KeyValuePair<ushort, StatData> pair in data)
                {
                    StatData psdData = null;

                    if (Data.TryGetValue(pair.Key, out psdData))
                    {
                        psdData.IncrementExpressionsVariables(pair.Value);
                    }
                    else
                    {
                        Data.Add(pair.Key, pair.Value);
                    }
                }
            }
        }
    }
}
