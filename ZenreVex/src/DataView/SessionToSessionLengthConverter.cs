/*
 * Binding converter that formats a CashSessionViewModel's span from DateStarts to DateEnds as
 * hours and minutes, such as "2h 15m", or as minutes alone when it is under an hour.
 */
using System;
using System.Globalization;
using Common;

namespace ZenreVex.DataView
{
    public class SessionToSessionLengthConverter : MarkupConverter
    {
        [ System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining ) ]
        public override object Convert( object value, Type targetType, Object parameter, CultureInfo culture )
        {
            var data = ( CashSessionViewModel )value;

            var lengthTime = data.DateEnds - data.DateStarts;
            

            // The value is truncated, not rounded: 59 minutes 59 seconds shows "59m", and seconds
            // are always dropped.
            if ( ( int )lengthTime.TotalHours > 0 )
                return $"{( int )lengthTime.TotalHours}h {lengthTime.Minutes}m";
            
            return $"{lengthTime.Minutes}m";
        }
    }
}
