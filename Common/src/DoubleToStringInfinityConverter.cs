using System;
using System.Globalization;

namespace Common
{
    /// <summary>Shows a double with "∞" / "-∞" for infinities and reads such text back; a comma counts as the decimal point.</summary>
    public class DoubleToStringInfinityConverter : MarkupConverter
    {
        public static double? TryParse(string text)
        {
            var s = text?.Trim().Replace(',', '.');
            if (s == "∞" || s == "+∞")
                return double.PositiveInfinity;
            if (s == "-∞")
                return double.NegativeInfinity;
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : (double?)null;
        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var d = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            return double.IsPositiveInfinity(d) ? "∞" : double.IsNegativeInfinity(d) ? "-∞" : d.ToString(CultureInfo.InvariantCulture);
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => TryParse(value as string) ?? (object)System.Windows.Data.Binding.DoNothing;
    }
}
