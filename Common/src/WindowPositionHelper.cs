using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace Common
{
    /// <summary>Places windows at the mouse and keeps them inside the work area of their monitor.</summary>
    public static class WindowPositionHelper
    {
        [StructLayout(LayoutKind.Sequential)]
        struct RECT { public int Left, Top, Right, Bottom; }

        [StructLayout(LayoutKind.Sequential)]
        struct MONITORINFO { public int Size; public RECT Monitor; public RECT Work; public uint Flags; }

        [StructLayout(LayoutKind.Sequential)]
        struct POINT { public int X, Y; }

        [DllImport("user32.dll")] static extern IntPtr MonitorFromPoint(POINT point, uint flags);
        [DllImport("user32.dll")] static extern bool GetMonitorInfo(IntPtr monitor, ref MONITORINFO info);

        /// <summary>The work area (without the task bar) of the monitor nearest to the point, both in DPI-independent units.</summary>
        internal static Rect GetWorkArea(Point point)
        {
            var scale = WinApiHelper.DpiScale;
            var info = new MONITORINFO { Size = Marshal.SizeOf<MONITORINFO>() };
            if (!GetMonitorInfo(MonitorFromPoint(new POINT { X = (int)(point.X * scale), Y = (int)(point.Y * scale) }, 2), ref info))
                return SystemParameters.WorkArea;
            return new Rect(info.Work.Left / scale, info.Work.Top / scale, (info.Work.Right - info.Work.Left) / scale, (info.Work.Bottom - info.Work.Top) / scale);
        }

        internal static Point GetMousePosition()
        {
            var p = MousePositionProvider.GetMousePositionOnScreen();
            var scale = WinApiHelper.DpiScale;
            return new Point(p.X / scale, p.Y / scale);
        }

        /// <summary>Moves the window so that it lies inside the work area of the monitor at anchor.</summary>
        static void FitToMonitor(Window wnd, Point anchor)
        {
            var area = GetWorkArea(anchor);
            wnd.Left = Math.Max(area.Left, Math.Min(wnd.Left, area.Right - wnd.ActualWidth));
            wnd.Top = Math.Max(area.Top, Math.Min(wnd.Top, area.Bottom - wnd.ActualHeight));
        }

        static T PlaceOnLoaded<T>(T wnd, Func<Point, Point> getTopLeft) where T : Window
        {
            wnd.WindowStartupLocation = WindowStartupLocation.Manual;
            var mouse = GetMousePosition();
            wnd.Left = mouse.X;
            wnd.Top = mouse.Y;
            wnd.Loaded += (s, e) =>
            {
                var topLeft = getTopLeft(mouse);
                wnd.Left = topLeft.X;
                wnd.Top = topLeft.Y;
                FitToMonitor(wnd, mouse);
            };
            return wnd;
        }

        /// <summary>Opens the window centred on the mouse, inside the monitor.</summary>
        public static T SetOpenInCenterMouse<T>(this T wnd) where T : Window =>
            PlaceOnLoaded(wnd, mouse => new Point(mouse.X - wnd.ActualWidth / 2, mouse.Y - wnd.ActualHeight / 2));

        /// <summary>Opens the window with its top left corner at the mouse shifted by (dx, dy), inside the monitor.</summary>
        public static T SetToOpenNearMouseToFitMonitor<T>(T wnd, double dx = 0, double dy = 0) where T : Window =>
            PlaceOnLoaded(wnd, mouse => new Point(mouse.X + dx, mouse.Y + dy));

        public static void SetOpenNearMouseToFitMonitor(this Window wnd, bool value)
        {
            if (value) SetToOpenNearMouseToFitMonitor(wnd);
        }

        /// <summary>Keeps the window inside its monitor whenever its size changes.</summary>
        public static void SetAdjustPositionToFitMonitor(Window wnd, bool value)
        {
            if (value) wnd.SizeChanged += (s, e) => FitToMonitor(wnd, new Point(wnd.Left, wnd.Top));
        }
    }
}
