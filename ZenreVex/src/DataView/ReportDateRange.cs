/*
 * Holds a report period that can be serialized with protobuf. The period is chosen by a set of
 * flags, counts and explicit dates, and is turned into a concrete DateRange relative to the local
 * clock. GetDateRange checks the flags in a fixed order, and the first true one decides the range.
 * When no flag is set it returns null, which Hits and Intersects treat as matching any date.
 * Equals compares every serialized member one by one.
 */
using System;
using Common;
using ProtoBuf;

namespace ZenreVex.DataView {
  [ProtoContract]
  public class ReportDateRange : IEquatable<ReportDateRange> {
    [ProtoMember(1)]
    public bool AllTime { get; set; }
    [ProtoMember(2)]
    public bool Today { get; set; }
    [ProtoMember(3)]
    public bool Yesterday { get; set; }
    [ProtoMember(4)]
    public bool ThisWeek { get; set; }
    [ProtoMember(5)]
    public bool LastWeek { get; set; }
    [ProtoMember(6)]
    public bool ThisMonth { get; set; }
    [ProtoMember(7)]
    public bool LastMonth { get; set; }
    [ProtoMember(8)]
    public bool ThisYear { get; set; }
    [ProtoMember(9)]
    public bool LastYear { get; set; }

    [ProtoMember(10)]
    public bool IsLastHoursSelected { get; set; }
    [ProtoMember(11)]
    public bool IsLastDaysSelected { get; set; }
    [ProtoMember(12)]
    public bool IsSpecificDatesSelected { get; set; }

    [ProtoMember(13)]
    public int LastHoursCount { get; set; }
    [ProtoMember(14)]
    public int LastDaysCount { get; set; }
    [ProtoMember(15)]
    public DateTime DateStarts { get; set; }
    [ProtoMember(16)]
    public DateTime DateEnds { get; set; }

    /// <summary>
    /// A null range means nothing was selected, so every date passes; otherwise DateRange.Contains
    /// decides.
    /// </summary>
    public bool Hits(DateTime date) {
      DateRange dateRange = GetDateRange();
      if (dateRange == null)
        return true;

      return dateRange.Contains(date);
    }

    /// <summary>
    /// Only the two endpoints are tested against the computed range, and a null range again counts
    /// as a match.
    /// </summary>
    public bool Intersects(DateTime dateStart, DateTime dateEnd) {
      DateRange dateRange = GetDateRange();
      if (dateRange == null)
        return true;

      if (dateRange.Contains(dateStart))
        return true;

      return dateRange.Contains(dateEnd);
    }

    /// <summary>
    /// The range is rebuilt from DateTime.Now on each call, so one instance gives different ranges
    /// as time passes. If Today and AllTime are both set, Today wins because it is checked first.
    /// </summary>
    public DateRange GetDateRange() {
      DateTime now;
      if (Today) {
        now = DateTime.Now;
        return new DateRange(DateTime.Today,now);
      }
      if (Yesterday) {
        DateTime today = DateTime.Today;
        return new DateRange(today.AddDays(-1), DateTime.Today);
      }
      if (ThisWeek) {
        now = DateTime.Now;
        return new DateRange(now.StartOfWeek(DayOfWeek.Monday), now);
      }
      // LastWeek, LastMonth and LastYear count back from now, for example now minus 7 days, rather
      // than using the previous calendar week, month or year.
      if (LastWeek) {
        now = DateTime.Now;
        return new DateRange(now.AddDays(-7), now);
      }
      if (ThisMonth) {
        now = DateTime.Now;
        return new DateRange(new DateTime( now.Year,  now.Month,1), now);
      }
      if (LastMonth) {
        now = DateTime.Now;
        return new DateRange(now.AddMonths(-1), now);
      }
      if (ThisYear) {
        now = DateTime.Now;
        return new DateRange(new DateTime(now.Year, 1, 1), now);
      }
      if (LastYear) {
        now = DateTime.Now;
        return new DateRange(now.AddYears(-1), now);
      }
      // The count is negated, so a LastHoursCount of 6 starts the range six hours before now.
      if (IsLastHoursSelected) {
        now = DateTime.Now;
        return new DateRange(now.AddHours(-LastHoursCount), now);
      }
      if (IsLastDaysSelected) {
        now = DateTime.Now;
        return new DateRange(now.AddDays(-LastDaysCount), now);
      }
      // An end time of 00:00 is read as a whole day. An end at midnight of day 10 becomes midnight
      // of day 11, so day 10 is included. Seconds are not checked.
      if (IsSpecificDatesSelected) {
        if(DateEnds.Hour == 0 && DateEnds.Minute == 0)
          return new DateRange(DateStarts, DateEnds.AddDays(1));

        return new DateRange(DateStarts, DateEnds);
      }
      // AllTime is checked last, so any other true flag overrides it.
      if (AllTime) {
        return new DateRange(DateTime.MinValue, DateTime.MaxValue);
      }

      return null;
    }

    /// <summary>
    /// DateTime equality compares ticks, so two dates with the same ticks but a different Kind are
    /// still equal.
    /// </summary>
    public bool Equals(ReportDateRange other) {
      if (AllTime != other.AllTime || Today != other.Today || Yesterday != other.Yesterday || ThisWeek != other.ThisWeek || LastWeek != other.LastWeek || ThisMonth != other.ThisMonth
          || LastMonth != other.LastMonth || ThisYear != other.ThisYear || LastYear != other.LastYear
          || IsLastHoursSelected != other.IsLastHoursSelected || IsLastDaysSelected != other.IsLastDaysSelected || IsSpecificDatesSelected != other.IsSpecificDatesSelected)
        return false;

      if (LastHoursCount != other.LastHoursCount || LastDaysCount != other.LastDaysCount)
        return false;

      if (DateStarts != other.DateStarts)
        return false;

      return DateEnds == other.DateEnds;
    }
  }
}
