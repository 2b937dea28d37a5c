/*
 * XAML markup extension that yields the screen height scaled by Ratio. For example, Ratio 0.5 on a
 * 1080-high screen gives 540, and an unset Ratio stays 0 and yields 0.
 */
using System;
using System.Windows.Markup;
using System.Windows;
using System.Runtime.CompilerServices;
using Common;

namespace ZenreVex.Common
{
    public class ScreenHeightProvider : MarkupExtension
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return ScreenSizeProvider.GetScreenSize().Height * Ratio;
        }

        private double _ratio;
        public double Ratio
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _ratio; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _ratio = value; }
        }
    }
}
