/*
 * Sets up an element to open a popup window tree on mouse hover. It stores the window factory on
 * the element, turns on hover tracking with the helper's hover handler, and sets a delay when one
 * is given. It also hooks MouseLeave to the helper's root-leave handler. The two constructors do
 * the same work for UIElement and FrameworkContentElement, since MouseLeave is declared separately
 * on each.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ZenreVex.Common;
using HandEvaluator;

namespace ZenreVex.DataView
{
    public class PopupTreeController
    {
        readonly Func<Window> getPopupWindowFunc;

        public PopupTreeController(UIElement el, Func<Window> getPopupWindowFunc, int mouseHoverDelayMs = 0)
        {
            PopupTreeHelper.SetCreatePopupFunc(el, getPopupWindowFunc);
            MouseHovering.SetEnable(el, true);
            MouseHovering.AddMouseHoverHandler(el, PopupTreeHelper.OnMouseHovered);
            // A delay of 0 keeps whatever delay MouseHovering already uses.
            if (mouseHoverDelayMs != 0)
                MouseHovering.SetDelayMs(el, mouseHoverDelayMs);

            el.MouseLeave += PopupTreeHelper.OnMousLeaveRootElement;
        }

        public PopupTreeController(FrameworkContentElement el, Func<Window> getPopupWindowFunc, int mouseHoverDelayMs = 0)
        {
            PopupTreeHelper.SetCreatePopupFunc(el, getPopupWindowFunc);
            MouseHovering.SetEnable(el, true);
            MouseHovering.AddMouseHoverHandler(el, PopupTreeHelper.OnMouseHovered);
            if (mouseHoverDelayMs != 0)
                MouseHovering.SetDelayMs(el, mouseHoverDelayMs);

            el.MouseLeave += PopupTreeHelper.OnMousLeaveRootElement;
        }
    }
}
