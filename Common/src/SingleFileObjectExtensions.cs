/*
 * Generic extension wrappers that let any object call SingleFileObjectManager's Save or
 * SaveIfNotDefault directly. The second requires T to implement IHasDefault<T> and IEquatable<T>.
 */
using System;
using System.Runtime.CompilerServices;
using Common;

namespace Common
{
    public static class SingleFileObjectExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Save<T>(this T obj)
        {
            SingleFileObjectManager.Save(obj);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveIfNotDefault<T>(this T obj)
            where T: IHasDefault<T>, IEquatable<T>
        {
            SingleFileObjectManager.SaveIfNotDefault(obj);
        }
    }
}
