/*
 * Binding converter from a Rooms value to its FullName(); a null or non-Rooms value throws at the
 * cast.
 */
using System;
using System.Globalization;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
  public class RoomToFullNameConverter : MarkupConverter
  {
    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      return((Rooms)value).FullName();
    }
  }
}
