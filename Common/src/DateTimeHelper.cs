using System;

namespace Common
{
    public static class DateTimeHelper
    {
        /// <summary>The format of a PostgreSQL timestamp literal, e.g. "2024-01-03 15:04:05".</summary>
        public const string Format_yyyy_mm_dd_H_mm_ss = "yyyy-MM-dd H:mm:ss";

        public static DateTime Min(DateTime a, DateTime b) => a < b ? a : b;

        public static DateTime Max(DateTime a, DateTime b) => a > b ? a : b;

        static readonly DateTime DateHashStart = new DateTime(2000, 1, 1);

        /// <summary>The date as days since 2000-01-01; fits 14 bits until 2044.</summary>
        public static ushort ToDateHash(this DateTime date) => (ushort)(date.Date - DateHashStart).TotalDays;

        public static DateTime ToDateTime(this ushort dateHash) => DateHashStart.AddDays(dateHash);

        public static ushort IncrementDays(this ushort dateHash, ushort days) => (ushort)(dateHash + days);

        /// <summary>"today", "yesterday" or "N days ago".</summary>
        public static string GetDaysString(this DateTime date)
        {
            var days = (int)(DateTime.Today - date.Date).TotalDays;
            return days <= 0 ? "today" : days == 1 ? "yesterday" : days + " days ago";
        }
    }
}
