using System;

namespace Common
{
    public static class DoubleExtensions
    {
        public static bool IsAlmostEqual(this double value, double other, double deviation = 1E-05)
        {
            return value.Equals(other) || Math.Abs(value - other) < deviation;
        }

        /// <summary>Both null, or both set and almost equal.</summary>
        public static bool IsAlmostEqual(this double? value, double? other, double deviation = 1E-05)
        {
            return value.HasValue && other.HasValue ? value.Value.IsAlmostEqual(other.Value, deviation) : value == other;
        }

        public static bool IsAlmostZero(this double value, double deviation = 1E-05)
        {
            return Math.Abs(value) < deviation;
        }

        public static double Abs(this double value) => Math.Abs(value);

        public static double Rounded(this double value, int digits = 0)
        {
            return Math.Round(value, digits);
        }

        /// <summary>Drops the floating-point noise, e.g. 0.1 + 0.2 gives 0.3.</summary>
        public static double RoundDeviation(this double value)
        {
            return Math.Round(value, 8);
        }

        /// <summary>"∞" or "-∞" for infinities, otherwise the value rounded to pointNumbers digits.</summary>
        public static string ToStringOrInfinityChar(this double value, int pointNumbers)
        {
            if (double.IsPositiveInfinity(value)) return "∞";
            if (double.IsNegativeInfinity(value)) return "-∞";
            return value.Rounded(pointNumbers).ToString();
        }
    }
}
