/*
 * Max and Min fold their arguments with LINQ. EqualsByReflection compares two objects member by
 * member through CompareLogic, instead of by reference or Equals.
 */
#region

using System.Runtime.CompilerServices;
using KellermanSoftware.CompareNetObjects;

#endregion

namespace ZenreVex.Common
{
    public static class ComparisonHelper
    {
        /// <summary>
        /// An empty argument list makes Enumerable.Max throw InvalidOperationException, and Min
        /// behaves the same way.
        /// </summary>
        public static double Max(params double[] values) => System.Linq.Enumerable.Max(values);

        public static double Min(params double[] values) => System.Linq.Enumerable.Min(values);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool EqualsByReflection<T>(this T obj1, T obj2)
        {
            // Static properties and fields are excluded, so only per-instance state decides
            // equality.
            var logic = new CompareLogic(
                new ComparisonConfig
                {
                    CompareStaticProperties = false,
                    CompareStaticFields = false
                });
            ComparisonResult result = logic.Compare(obj1, obj2);

            return result.AreEqual;
        }
    }
}
