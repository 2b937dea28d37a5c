using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media;

namespace Common
{
    public static class ObjectExtensions
    {
        public static T Cast<T>(this object obj) => (T)obj;

        /// <summary>Runs the action on the object and returns the object, for use inside expressions.</summary>
        public static T Do<T>(this T obj, Action<T> action)
        {
            action(obj);
            return obj;
        }

        public static T SetProperties<T>(this T obj, Action<T> action) => obj.Do(action);

        /// <summary>A deep copy through a protobuf round trip.</summary>
        public static T CloneByProto<T>(this T obj) => ProtoBuf.Serializer.DeepClone(obj);

        public static int ToInt(this object obj) => Convert.ToInt32(obj, CultureInfo.InvariantCulture);

        public static IEnumerable<T> ToIEnumerableWithSingleItem<T>(this T item)
        {
            yield return item;
        }
    }

    public static class StringExtensions
    {
        /// <summary>The string without its trailing line breaks.</summary>
        public static string RemoveStrokeEndings(this string str) => str.TrimEnd('\r', '\n');

        public static int ToInt(this string str) => int.Parse(str.Trim(), CultureInfo.InvariantCulture);

        public static Brush ToBrush(this string str) => BrushCache.Default.GetBrush(str);

        /// <summary>The brush the string names, with the given opacity (a frozen copy).</summary>
        public static Brush ToBrush(this string str, double opacity)
        {
            var brush = str.ToBrush()?.Clone();
            if (brush == null) return null;
            brush.Opacity = opacity;
            brush.Freeze();
            return brush;
        }

        public static string ToJson(this object obj) => Newtonsoft.Json.JsonConvert.SerializeObject(obj);

        public static bool IsValidGuid(this string str) => Guid.TryParse(str, out _);

        /// <summary>The string with every occurrence of value removed.</summary>
        public static string Remove(this string str, string value) => str.Replace(value, "");

        public static string RemoveChar(this string str, char c) => str.Replace(c.ToString(), "");

        public static string RemoveSpaces(this string str) => str.RemoveChar(' ');

        public static string CutLastChar(this string str) => str.Length == 0 ? str : str.Substring(0, str.Length - 1);

        public static string RemoveLast(this string str, int count) => str.Substring(0, str.Length - count);

        public static int CountOf(this string str, char c) => str.Count(x => x == c);

        /// <summary>The text after the first occurrence of value, e.g. "a-b-c".FromFirstToEnd("-") gives "b-c".</summary>
        public static string FromFirstToEnd(this string str, string value) => str.Substring(str.IndexOf(value, StringComparison.Ordinal) + value.Length);

        /// <summary>The text after the last occurrence of value, e.g. "a-b-c".FromLastToEnd("-") gives "c".</summary>
        public static string FromLastToEnd(this string str, string value) => str.Substring(str.LastIndexOf(value, StringComparison.Ordinal) + value.Length);

        /// <summary>The text between the first start found at or after startIndex and the next end after it (or the string's end).</summary>
        public static string BetweenFirstAndNext(this string str, string start, string end, int startIndex)
        {
            var from = str.IndexOf(start, startIndex, StringComparison.Ordinal) + start.Length;
            var to = str.IndexOf(end, from, StringComparison.Ordinal);
            return to < 0 ? str.Substring(from) : str.Substring(from, to - from);
        }

        /// <summary>The first number (digits with an optional '.') at or after startIndex, e.g. "Tour $5.50" gives 5.5.</summary>
        public static double ParseDouble(this string str, int startIndex)
        {
            var i = startIndex;
            while (i < str.Length && !char.IsDigit(str[i])) i++;
            var j = i;
            while (j < str.Length && (char.IsDigit(str[j]) || str[j] == '.')) j++;
            return double.Parse(str.Substring(i, j - i).TrimEnd('.'), CultureInfo.InvariantCulture);
        }

        public static List<string> GetStrokes(this string str)
        {
            var result = new List<string>();
            using (var reader = new StringReader(str))
                for (var line = reader.ReadLine(); line != null; line = reader.ReadLine())
                    result.Add(line);
            return result;
        }

        public static List<string> GetStrokes(this StringBuilder sb) => sb.ToString().GetStrokes();
    }

    public static class DictionaryExtensions
    {
        public static void AddOrSet<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            dictionary[key] = value;
        }

        /// <summary>The value for the key, or default when the key is absent.</summary>
        public static TValue GetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            return dictionary.TryGetValue(key, out var value) ? value : default(TValue);
        }

        public static TValue GetOrCreate<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key) where TValue : new()
        {
            if (!dictionary.TryGetValue(key, out var value))
                dictionary.Add(key, value = new TValue());
            return value;
        }

        public static void AddOrAddToList<TKey, TValue>(this IDictionary<TKey, List<TValue>> dictionary, TKey key, TValue value) => dictionary.GetOrCreate(key).Add(value);

        public static void AddOrInsertToList<TKey, TValue>(this IDictionary<TKey, List<TValue>> dictionary, TKey key, int index, TValue value) => dictionary.GetOrCreate(key).Insert(index, value);

        /// <summary>Appends str to the text stored under the key, or stores it.</summary>
        public static void AddOrAddToStr<TKey>(this IDictionary<TKey, string> dictionary, TKey key, string str)
        {
            dictionary[key] = dictionary.TryGetValue(key, out var text) ? text + str : str;
        }

        public static bool RemoveIfExists<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key) => dictionary.Remove(key);

        /// <summary>Removes the first entry holding the value; false when there is none.</summary>
        public static bool RemoveFirstValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TValue value)
        {
            foreach (var pair in dictionary)
                if (Equals(pair.Value, value))
                    return dictionary.Remove(pair.Key);
            return false;
        }
    }

    public static class LinqExtensions
    {
        public static IEnumerable<T> NotNull<T>(this IEnumerable<T> source) => source.Where(x => x != null);

        public static HashSet<T> ToHashSet<T>(IEnumerable<T> source) => new HashSet<T>(source);

        public static IEnumerable<T> NotEqual<T>(this IEnumerable<T> source, T value) => source.Where(x => !Equals(x, value));

        /// <summary>The distinct keys of the items (not the items).</summary>
        public static IEnumerable<TKey> Distinct<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector) => source.Select(keySelector).Distinct();

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source.ToList()) action(item);
        }

        public static string AggregateToStr<T>(this IEnumerable<T> source, string separator) => string.Join(separator ?? "", source);

        public static string AggregateToStr<T>(this IEnumerable<T> source, Func<T, string> selector, string separator = null) => string.Join(separator ?? "", source.Select(selector));

        /// <summary>The item with the largest key (the first of equals), or default when empty.</summary>
        public static T WithMaxValue<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector) => source.OrderByDescending(keySelector).FirstOrDefault();

        public static T WithMinValue<T, TKey>(this IEnumerable<T> source, Func<T, TKey> keySelector) => source.OrderBy(keySelector).FirstOrDefault();

        public static TKey MaxOrDefault<T, TKey>(this IEnumerable<T> source, Func<T, TKey> selector) => source.Select(selector).DefaultIfEmpty().Max();

        public static TKey MinOrDefault<T, TKey>(this IEnumerable<T> source, Func<T, TKey> selector) => source.Select(selector).DefaultIfEmpty().Min();

        public static bool CountAtLeast<T>(this IEnumerable<T> source, int count, Func<T, bool> predicate) => source.Where(predicate).Take(count).Count() == count;

        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source) => new ObservableCollection<T>(source);

        /// <summary>The items, skipping those whose enumeration throws; each error goes to onError.</summary>
        public static IEnumerable<T> CatchExceptions<T>(this IEnumerable<T> source, Action<Exception> onError = null)
        {
            using (var enumerator = source.GetEnumerator())
                while (true)
                {
                    T current;
                    try
                    {
                        if (!enumerator.MoveNext()) yield break;
                        current = enumerator.Current;
                    }
                    catch (Exception ex)
                    {
                        onError?.Invoke(ex);
                        continue;
                    }
                    yield return current;
                }
        }

        public static bool ContainstSameElementsRegardlessOrder<T>(this IEnumerable<T> source, IEnumerable<T> other)
        {
            if (source == null || other == null) return source == null && other == null;
            var a = source.ToList();
            var b = other.ToList();
            return a.Count == b.Count && a.All(x => a.Count(y => Equals(x, y)) == b.Count(y => Equals(x, y)));
        }

        public static bool AreRangesEqual(this bool[] range, bool[] other) => range == null ? other == null : other != null && range.SequenceEqual(other);

        public static void AddIfNotContains<T>(this ICollection<T> collection, T item)
        {
            if (!collection.Contains(item)) collection.Add(item);
        }

        public static bool RemoveIfExists<T>(this ICollection<T> collection, T item) => collection.Remove(item);

        public static int RemoveAll<T>(this Collection<T> collection, Func<T, bool> predicate)
        {
            var removed = collection.Where(predicate).ToList();
            removed.ForEach(x => collection.Remove(x));
            return removed.Count;
        }

        /// <summary>Removes the first item that matches; false when none does.</summary>
        public static bool Remove<T>(this ICollection<T> collection, Func<T, bool> predicate)
        {
            foreach (var item in collection)
                if (predicate(item))
                    return collection.Remove(item);
            return false;
        }

        public static void RemoveLast<T>(this IList<T> list) => list.RemoveAt(list.Count - 1);

        public static List<TResult> ToList<T, TResult>(this IEnumerable<T> source, Func<T, TResult> selector) => source.Select(selector).ToList();

        /// <summary>Index of the first item that matches; -1 when none does.</summary>
        public static int IndexOf<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            var i = 0;
            foreach (var item in source)
            {
                if (predicate(item)) return i;
                i++;
            }
            return -1;
        }

        public static int IndexOf<T>(this IEnumerable<T> source, T value) => source.IndexOf(x => EqualityComparer<T>.Default.Equals(x, value));

        public static bool Contains<T>(this IEnumerable<T> source, Func<T, bool> predicate) => source.Any(predicate);

        /// <summary>Distinct by the key, hashed by hash.</summary>
        public static IEnumerable<T> DistinctBy<T, TKey>(this IEnumerable<T> source, Func<T, TKey> key, Func<T, int> hash) => source.Distinct(new ComparerLamda<T>(x => key(x), hash));

        /// <summary>The single-bit values of the enum that are set in flags.</summary>
        public static IEnumerable<T> GetFlags<T>(this T flags) where T : struct, Enum
        {
            foreach (T value in Enum.GetValues(typeof(T)))
            {
                var bits = Convert.ToUInt64(value);
                if (bits != 0 && (bits & (bits - 1)) == 0 && flags.HasFlag(value))
                    yield return value;
            }
        }

        /// <summary>The last but one item.</summary>
        public static T PrevLast<T>(this IList<T> list) => list[list.Count - 2];

        /// <summary>The item after item, or default for the last one.</summary>
        public static T NextTo<T>(this IList<T> list, T item)
        {
            var i = list.IndexOf(item);
            return i + 1 < list.Count ? list[i + 1] : default(T);
        }

        /// <summary>The item before item, or default for the first one.</summary>
        public static T PreviousTo<T>(this IList<T> list, T item)
        {
            var i = list.IndexOf(item);
            return i > 0 ? list[i - 1] : default(T);
        }

        /// <summary>All items in a circle, starting after the first one that matches and ending with it.</summary>
        public static IEnumerable<T> EnumerateAllFromItem<T>(this IList<T> list, Func<T, bool> predicate)
        {
            var start = list.IndexOf(list.First(predicate));
            for (var i = 1; i <= list.Count; i++)
                yield return list[(start + i) % list.Count];
        }

        public static void AddOrInsert<T>(this IList<T> list, T item, bool insert)
        {
            if (insert) list.Insert(0, item);
            else list.Add(item);
        }

        /// <summary>The first item that matches, else a new one (built from args) added to the list.</summary>
        public static T GetOrCreate<T>(this List<T> list, Func<T, bool> predicate, params object[] args)
        {
            var item = list.FirstOrDefault(predicate);
            if (item == null)
                list.Add(item = (T)Activator.CreateInstance(typeof(T), args));
            return item;
        }

        /// <summary>Moves every item shift places on, in a circle: the item at i goes to (i + shift) mod Count.</summary>
        public static void Shift<T>(this List<T> list, int shift)
        {
            var items = list.ToArray();
            for (var i = 0; i < items.Length; i++)
                list[((i + shift) % items.Length + items.Length) % items.Length] = items[i];
        }

        /// <summary>Sorts the list in place (stable) and returns it.</summary>
        public static List<T> SortBy<T, TKey>(this List<T> list, Func<T, TKey> keySelector, IComparer<TKey> comparer = null)
        {
            var sorted = list.OrderBy(keySelector, comparer).ToList();
            list.Clear();
            list.AddRange(sorted);
            return list;
        }

        public static List<T> SortByDesc<T, TKey>(this List<T> list, Func<T, TKey> keySelector, IComparer<TKey> comparer = null)
        {
            var sorted = list.OrderByDescending(keySelector, comparer).ToList();
            list.Clear();
            list.AddRange(sorted);
            return list;
        }
    }

    public static class PointExtensions
    {
        public static Point Shift(this Point point, double dx, double dy) => new Point(point.X + dx, point.Y + dy);

        public static Point Scale(this Point point, double scaleX, double scaleY) => new Point(point.X * scaleX, point.Y * scaleY);
    }

    public static class ThicknessExtensions
    {
        public static Thickness Shift(this Thickness t, double left, double top, double right, double bottom) =>
            new Thickness(t.Left + left, t.Top + top, t.Right + right, t.Bottom + bottom);

        public static Thickness Shift(this Thickness t, Thickness delta) => t.Shift(delta.Left, delta.Top, delta.Right, delta.Bottom);

        public static Thickness Multiply(this Thickness t, double k) => new Thickness(t.Left * k, t.Top * k, t.Right * k, t.Bottom * k);

        public static Thickness Divide(this Thickness t, double left, double top, double right, double bottom) =>
            new Thickness(t.Left / left, t.Top / top, t.Right / right, t.Bottom / bottom);

        /// <summary>True when no side is negative.</summary>
        public static bool IsPositive(this Thickness t) => t.Left >= 0 && t.Top >= 0 && t.Right >= 0 && t.Bottom >= 0;
    }
}
