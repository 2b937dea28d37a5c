/*
 * Places windows near the mouse on the monitor it is over while keeping them inside that monitor's
 * working area, and caps window height to the same area. The placement extensions hook Loaded
 * because ActualWidth and ActualHeight are only known after layout. The handler then picks the
 * allowed top-left point nearest the cursor.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using Common;

namespace ZenreVex.Common
{
    public static class WindowsPositionHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Rect GetStartingPointBounds(double wndWidth, double wndHeight, Rect workingArea)
        {
            // Gives the range of top-left corners that keep the window inside the area: a
            // 1920x1080 area at the origin with an 800x600 window gives (0, 0, 1120, 480). Max(1,
            // ...) keeps the size positive when the window is larger than the area.
            return new Rect(workingArea.X, workingArea.Y, Math.Max(1, workingArea.Width - wndWidth), Math.Max(1, workingArea.Height - wndHeight));
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point GetStartPointToFitScreen(double wndWidth, double wndHeight)
        {
            var workingArea = WorkingAreaProvider.GetMonitorAreaUnderMouse();
            var curPoint = MousePositionProvider.GetMousePositionOnScreen();

            return GetStartingPointBounds(wndWidth, wndHeight, workingArea).GetNearestPointTo(curPoint);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Window SetOpenToFitWorkingArea(this Window wnd)
        {
            wnd.Loaded += (s, e) =>
            {
                var startPoint = GetStartPointToFitScreen(wnd.ActualWidth, wnd.ActualHeight);
                wnd.Left = startPoint.X;
                wnd.Top = startPoint.Y;
            };

            return wnd;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Window SetOpenToFitWorkingArea(this Window wnd, double dx, double dy)
        {
            wnd.Loaded += (s, e) =>
            {
                var workingArea = WorkingAreaProvider.GetMonitorAreaUnderMouse();
                var curPoint = MousePositionProvider.GetMousePositionOnScreen();

                // Works like the overload above but aims at the cursor shifted by dx and dy,
                // before the point is pulled into the allowed range.
                var startPoint = GetStartingPointBounds(wnd.ActualWidth, wnd.ActualHeight, workingArea).GetNearestPointTo(curPoint.Shift(dx, dy));
                wnd.Left = startPoint.X;
                wnd.Top = startPoint.Y;
            };

            return wnd;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool CanBeMoved(this Window wnd)
        {
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Window ReduceHeightToFitWorkingArea(this Window wnd)
        {
            wnd.MaxHeight = PopupHeightHelper.GetPopupMaxHeight(WorkingAreaProvider.GetMonitorAreaUnderMouse().Height);
            return wnd;
        }
    }
}
