/*
 * Adds 2 to a double binding value, so a font size of 12 becomes 14.
 */
using Common;

namespace ZenreVex.Common
{
	public class FontSizeToInfinityRectEdgeConterver : MarkupConverter
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// A null or non-double value throws on the cast.
			return (double)value + 2.0;
		}
	}
}
