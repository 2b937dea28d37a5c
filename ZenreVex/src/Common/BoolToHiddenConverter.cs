/*
 * Maps a bound bool to Visibility: true shows the element, and false hides it while it keeps its
 * layout space.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using Common;
using MaterialDalronexDesign;

namespace ZenreVex.Common
{
    public class BoolToHiddenConverter : MarkupConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed bool, because null cannot be unboxed here.
            return (bool)value ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
