/*
 * Binding converter that formats a TimeSpan as whole hours and minutes, such as 135 minutes as "2h
 * 15m", or as minutes alone when it is under an hour.
 */
using System;
using System.Globalization;
using Common;

namespace ZenreVex.DataView
{
    public class TimeSpanToLengthInHoursConverter : MarkupConverter
    {
        [ System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining ) ]
        public override object Convert( object value, Type targetType, Object parameter, CultureInfo culture )
        {
            var time = ( TimeSpan )value;

            // Hours come from TotalHours, so a 26-hour span shows "26h 0m" rather than days.
            if ( ( int )time.TotalHours > 0 )
                return $"{( int )time.TotalHours}h {time.Minutes}m";
            
            return $"{time.Minutes}m";
        }
    }
}
