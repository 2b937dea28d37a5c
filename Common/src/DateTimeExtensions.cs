/*
 * Date helpers for comparing within a tolerance and finding the start of a week.
 */
using System;

namespace Common
{
  public static class DateTimeExtensions
  {
    public static bool AlmostEqual(this DateTime dateTime, DateTime other, double deviationMs = 1)
    {
      return Math.Abs((dateTime - other).TotalMilliseconds) < deviationMs;
    }

        public static DateTime StartOfWeek(this DateTime dt, DayOfWeek startOfWeek)
    {
      // Monday start: Wednesday gives 3 - 1 = 2, two days back, and Sunday gives 0 - 1 = -1, which
      // wraps to 6.
      int diff = dt.DayOfWeek - startOfWeek;
      if(diff < 0)
        diff += 7;
      return dt.AddDays(-1 * diff).Date;
    }
  }
}
