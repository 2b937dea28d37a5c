/*
 * Holds WPF value converters for the tournament report views. One sizes a grid row or column as
 * Auto when the bound value is null and as one star otherwise. One labels a tournament count in
 * the singular or plural. One formats a graph summary's start and end dates as a range.
 */
using System;
using System.Globalization;
using ZenreVex;
using ZenreVex.DataModel;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	public class NullToGridLengthConverter : MarkupConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return value == null ? System.Windows.GridLength.Auto : new System.Windows.GridLength(1, System.Windows.GridUnitType.Star);
		}
	}

	public class TournamentsCountToStringConverter : MarkupConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// A direct unboxing cast, so a null value throws NullReferenceException and any other
			// type throws InvalidCastException.
			int count = (int)value;
			
			// Only exactly 1 uses the singular label; 0 and every other count use the plural.
			return count == 1 ? $"1 {Properties.Poker.Tournament}" : $"{count.ToStringWithComma()} {Properties.Poker.Tournaments}";
		}
	}

	public class TournamentsWinGraphSummaryToDateRangeConverter : MarkupConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			TournamentWinGraphSummary val = value as TournamentWinGraphSummary;
			if (val == null)
				return null;

			// The fixed format string ignores the culture argument.
			return $"{val.DateStarts.ToString("dd.MM.yyyy")} - {val.DateEnds.ToString("dd.MM.yyyy")}";
		}
	}
}
