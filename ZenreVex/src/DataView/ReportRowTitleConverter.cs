using System;
using System.Globalization;
using System.Windows.Data;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A report row's title (values[0]) shown through the report's IReportRowTitleConverter (values[1]) when it
    /// converts it, else as the title's own text.
    /// </summary>
    public class ReportRowTitleConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var converter = values[1] as IReportRowTitleConverter;
            return converter != null && converter.CanConvert(values[0]) ? converter.Convert(values[0]) : values[0]?.ToString();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture) { throw new NotSupportedException(); }
    }
}
