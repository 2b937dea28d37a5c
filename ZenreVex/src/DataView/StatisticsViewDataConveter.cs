/*
 * Multi-binding converter that expects a statistics data item first and its view context second.
 * It returns null until both are present and a placeholder string when the context has no popup
 * profile. Otherwise, it builds a visual tree from that profile.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Common;

namespace ZenreVex.DataView
{
	public class StatisticsViewDataConveter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			var data = values[0] as StatisticsViewData;
			var context = values[1] as StatisticsViewContext;
			if (data == null || context == null)
				return null;

			if (context.PopupProfile == null)
				return "No Popup Profile";

			var logical = new MainPopupLogical(data, context, context.PopupProfile);
			return ManualTreeHelper.BuildVisualTree(null, logical);
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			// Supports one-way binding only; any attempt to write back throws.
			throw new NotImplementedException();
		}
	}
}
