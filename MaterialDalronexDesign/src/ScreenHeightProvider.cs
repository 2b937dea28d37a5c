/*
 * Markup extension that yields the primary screen height times Ratio, read once when the XAML
 * value is provided.
 */
using System;
using System.Windows;
using System.Windows.Markup;

namespace MaterialDalronexDesign
{
    public class ScreenHeightProvider : MarkupExtension
    {
        public double Ratio { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return SystemParameters.PrimaryScreenHeight * Ratio;
        }
    }
}
