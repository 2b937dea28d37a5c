/*
 * Copies the brush and thickness from BorderOptions onto a Border and returns the same Border, so
 * calls can be chained.
 */
using System.Windows.Controls;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Extensions
{
    public static class BorderExtensions
    {
        public static Border WithBorderOptions(this Border border, BorderOptions borderOptions)
        {
            border.BorderBrush = borderOptions.Brush.ToBrush();
            border.BorderThickness = borderOptions.BorderThickness;
            return border;
        }
    }
}
