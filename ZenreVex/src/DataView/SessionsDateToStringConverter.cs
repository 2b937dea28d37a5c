/*
 * Binding converter that shows a bound value as its own ToString result, ignoring the target type,
 * parameter and culture.
 */
using System;
using System.Globalization;
using Common;

namespace ZenreVex.DataView
{
    public class SessionsDateToStringConverter : MarkupConverter
    {
        [ System.Runtime.CompilerServices.MethodImpl( System.Runtime.CompilerServices.MethodImplOptions.NoInlining ) ]
        public override object Convert( object value, Type targetType, Object parameter, CultureInfo culture ) 
            => value.ToString();
    }
}
