/*
 * Reads the colour of a brush handled as a SolidColorBrush.
 */
using System.Windows.Media;

namespace Common
{
    public static class BrushExtensions
    {
        public static Color ConvertToColor(this Brush brush)
        {
            return brush.Cast<SolidColorBrush>().Color;
        }
    }
}
