using System.Reflection;

namespace ZenreVex.DataView
{
    /// <summary>Reads a resource string of the resource class T by its name; an unknown name is returned as it is.</summary>
    public static class PropertiesHelper<T>
    {
        public static string GetValue(string name) =>
            typeof(T).GetProperty(name, BindingFlags.Public | BindingFlags.Static)?.GetValue(null) as string ?? name;
    }
}
