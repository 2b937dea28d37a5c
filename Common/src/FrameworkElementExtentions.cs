/*
 * Computes an element's layout slot rectangle in the coordinate space of another visual by passing
 * the slot through the element-to-visual transform.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Common
{
    public static class FrameworkElementExtentions
    {
        public static Rect GetBoundsRelativeTo(this FrameworkElement element, Visual relativeTo)
        {
            return element
                .TransformToVisual(relativeTo)
                .TransformBounds(LayoutInformation.GetLayoutSlot(element));
        }
    }
}
