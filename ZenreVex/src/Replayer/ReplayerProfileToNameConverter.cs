/*
 * Turns a ReplayerProfile into a display name made from its RootDir.
 */
using Common;
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Markup;

namespace ZenreVex.Replayer
{
    public class ReplayerProfileToNameConverter : MarkupConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a ReplayerProfile throws on the cast, and a null value throws on
            // RootDir.
            return ((ReplayerProfile)value).RootDir.Remove("\\");
        }
    }
}
