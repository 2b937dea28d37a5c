/*
 * Multi-value converter that gets the display-options view model in values[0] and, optionally, an
 * object in values[1]. It returns the string "Locked" when that object reports the options as
 * hidden. Otherwise it returns a new description view.
 */
namespace ZenreVex.DataView
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using Common;
    using PopupHudEditor;

    public class DisplayOptionsToDescriptionConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Requires at least two values. If values[1] lacks the interface, the options count as
            // visible.
            if (values[1] is IHasIsDisplayOptionsHidden && ((IHasIsDisplayOptionsHidden)values[1]).IsDisplayOptionsHidden)
            {
                return "Locked";
            }

            // A new view is created on every conversion, so each binding update replaces the
            // control.
            return new DisplayOptionsDescriptionView { DisplayOptionsVeiwModel = (DisplayOptionsViewModel)values[0] };
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
          // The binding is one-way only.
          throw new NotSupportedException();
        }
    }
}
