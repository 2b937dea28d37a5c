/*
 * Resolves the element under the mouse to the nearest UIElement, climbing logical parents from
 * content elements such as a Run.
 */
using System.Windows;
using System.Windows.Input;


namespace ZenreVex.Common
{
    public class HitTestHelper
    {
        public static UIElement GetElementUnderMouse()
        {
            return FindParentUiElement(Mouse.DirectlyOver);
        }

        public static UIElement FindParentUiElement(object element)
        {
            if (element is UIElement)
            {
                return (UIElement)element;
            }

            // Content elements are not UIElements, so the walk follows Parent; a null parent or
            // one of another type ends with null.
            if (element is FrameworkContentElement)
            {
                return FindParentUiElement(((FrameworkContentElement)element).Parent);
            }

            return null;
        }
    }
}
