/*
 * Multi-binding converter that turns a start and end date into a range label. values[0] is the
 * start and values[1] is the end, and if either is not a DateTime the result is null. An end of
 * DateTime.MaxValue shows the localized all-time text. ConvertBack is not supported.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using ZenreVex.Properties;

namespace ZenreVex.DataView
{
    public class SessionsDateRangeConverter : IMultiValueConverter
    {
        [ System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining ) ]
        public object Convert( object[] values, Type targetType, object parameter, CultureInfo culture )
        {
            if ( values[ 0 ] is DateTime && values[ 1 ] is DateTime )
            {
                var end = ( DateTime )values[ 1 ];
                var start = ( DateTime )values[ 0 ];

                if ( end == DateTime.MaxValue ) return Language.AllTime;
                var span = end - start;
                // A span of 23.5 hours is shown with times on both ends as dd.MM.yyyy H:mm, while
                // exactly 24 hours or more shows only the dates.
                return span.TotalHours < 24 ? string.Format( "{0} - {1}", start.ToString( "dd.MM.yyyy H:mm" ), end.ToString( "dd.MM.yyyy H:mm" ) ) : string.Format( "{0} - {1}", start.ToString( "dd.MM.yyyy" ), end.ToString( "dd.MM.yyyy" ) );
            }

            return null;
        }

        [ System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining ) ]
        public object[] ConvertBack( object value, Type[] targetTypes, object parameter, CultureInfo culture ) { throw new NotSupportedException(); }
    }
}
