using System;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Common
{
    /// <summary>Strings of the resource class T (a generated resx class) by key.</summary>
    public static class PropertiesHelper<T>
    {
        static readonly ResourceManager resourceManager = (ResourceManager)typeof(T).GetProperty("ResourceManager", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null);

        /// <summary>The string T holds under key; the key itself when T has none.</summary>
        public static string GetValue(string key, CultureInfo culture = null) => key == null ? null : resourceManager?.GetString(key, culture) ?? key;
    }

    /// <summary>Shows a value as the string that the resource class T holds under the value's name; the name itself when T has none.</summary>
    public class ObjectToConfigResourceConverter<T> : MarkupConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => PropertiesHelper<T>.GetValue(value?.ToString(), culture);
    }
}
