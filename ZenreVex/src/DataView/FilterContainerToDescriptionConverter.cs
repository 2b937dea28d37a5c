/*
 * Turns a filter container into the description view of its filter.
 */
namespace ZenreVex.DataView
{
  using System;
  using System.Globalization;
  using System.Windows.Controls;
  using Common;
  using global::Common;

  public class FilterContainerToDescriptionConverter : MarkupConverter
  {
    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      var filterContainer = value as IFilterContainer;
      if (filterContainer == null)
      {
        return null;
      }

      // Returns null when the value is not an IFilterContainer or when the filter lookup yields
      // null.
      return filterContainer.FilterId.GetFilter()?.GetDescriptionView();
    }
  }
}
