/*
 * Converts a numeric value into a Thickness whose left side is that value and other sides zero.
 */
using Common;
using System;
using System.Globalization;

namespace ZenreVex.Common
{
	public class DoubleToThicknessLeftConverter : MarkupConverter
	{
		public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			return new System.Windows.Thickness((double)value, 0.0, 0.0, 0.0);
		}
	}
}
