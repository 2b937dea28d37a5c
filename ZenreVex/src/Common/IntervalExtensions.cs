/*
 * Checks whether an int lies in a closed range and whether two double ranges meet. Every bound is
 * inclusive. The double checks first widen both ranges by the tolerance on each side.
 */
using Common;

namespace ZenreVex.Common
{
    public static class IntervalExtensions
    {
        public static bool IsInRange(this int value, int left, int right)
        {
            return left <= value && value <= right;
        }

        /// <summary>
        /// Swaps the limits when they are reversed, so 5 with limits 8 and 3 is tested against 3..8
        /// and returns true.
        /// </summary>
        public static bool IsInRangeUknownOrder(this int value, int limit1, int limit2)
        {
            if (limit1 > limit2)
            {
                var temp = limit1;
                limit1 = limit2;
                limit2 = temp;
            }

            return value >= limit1 && value <= limit2;
        }

        /// <summary>
        /// Ranges that only touch count as intersecting: [0,1] and [1,2] give true because left2 =
        /// 1 is not greater than right1 = 1.
        /// </summary>
        public static bool IsRangesIntersect(double left1, double right1, double left2, double right2, double tolerance = 0)
        {
            left1 -= tolerance;
            left2 -= tolerance;
            right1 += tolerance;
            right2 += tolerance;

            if (left1 >= left2 && left1 <= right2)
            {
                return true;
            }

            if (left2 >= left1 && left2 <= right1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The first two checks are strict, so [0,1] and [1,2] that only touch do not overlap.
        /// Identical ranges fail both strict checks and are caught only by the equal-start test
        /// below.
        /// </summary>
        public static bool IsRangesOverlapped(double left1, double right1, double left2, double right2, double tolerance = 0)
        {
            left1 -= tolerance;
            left2 -= tolerance;
            right1 += tolerance;
            right2 += tolerance;

            if (left1 > left2 && left1 < right2)
            {
                return true;
            }

            if (left2 > left1 && left2 < right1)
            {
                return true;
            }

            if (left1.IsAlmostEqual(left2, tolerance))
            {
                return true;
            }
            else if (right1.IsAlmostEqual(right2, tolerance))
            {
                return true;
            }

            return false;
        }
    }
}
