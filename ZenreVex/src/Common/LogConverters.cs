using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Common;

namespace ZenreVex.Common
{
    /// <summary>Logs a list as its items, one per line.</summary>
    public class ListLogConverter : IConverter<object, string>
    {
        public string Convert(object obj) => obj is IEnumerable list ? list.Cast<object>().AggregateToStr(x => x + "", "\n") : obj + "";
    }

    /// <summary>Logs a dictionary as "key: value" lines.</summary>
    public class DictionaryLogConverter<TKey, TValue> : IConverter<object, string>
    {
        public string Convert(object obj) => obj is IDictionary<TKey, TValue> dic ? dic.AggregateToStr(x => x.Key + ": " + x.Value, "\n") : obj + "";
    }
}
