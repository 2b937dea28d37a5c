/*
 * A markup converter that turns a FilterActionTypes value into its display string from the
 * FilterEditor resources. It has one case for each player or villain action.
 */
using Common;
using System;
using System.Globalization;
using System.Windows;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
	public class FilterActionTypeConverter : MarkupConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			// Unboxing requires a boxed FilterActionTypes. A null value throws
			// NullReferenceException, and other types throw InvalidCastException.
			switch ((FilterActionTypes)value)
			{
				case FilterActionTypes.PlayerBets:
					return ZenreVex.Properties.FilterEditor.PlayerBets;
				case FilterActionTypes.PlayerCalls:
					return ZenreVex.Properties.FilterEditor.PlayerCalls;
				case FilterActionTypes.PlayerRaises:
					return ZenreVex.Properties.FilterEditor.PlayerRaises;
				case FilterActionTypes.PlayerFolds:
					return ZenreVex.Properties.FilterEditor.PlayerFolds;
				case FilterActionTypes.PlayerChecks:
					return ZenreVex.Properties.FilterEditor.PlayerChecks;
				case FilterActionTypes.VillainBets:
					return ZenreVex.Properties.FilterEditor.VillainBets;
				case FilterActionTypes.VillainCalls:
					return ZenreVex.Properties.FilterEditor.VillainCalls;
				case FilterActionTypes.VillainChecks:
					return ZenreVex.Properties.FilterEditor.VillainChecks;
				case FilterActionTypes.VillainFolds:
					return ZenreVex.Properties.FilterEditor.VillainFolds;
				case FilterActionTypes.VillainRaises:
					return ZenreVex.Properties.FilterEditor.VillainRaises;
			}
			// Reached by any value without a case, such as an integer cast to the enum that
			// matches no named member.
			throw new ArgumentOutOfRangeException(nameof(value));
		}
	}
}
