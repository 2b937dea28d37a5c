using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace HudBase
{
    /// <summary>
    /// Puts HUD overlay windows over table windows (owned by them, so they stay above the table)
    /// and reports when a table window moves, changes size or closes.
    /// </summary>
    public class HudBaseController
    {
        public event Action<IntPtr> WindowSizeChanged = delegate { };
        public event Action<IntPtr> WindowMoved = delegate { };
        public event Action<IntPtr> WindowClosed = delegate { };

        private const uint EVENT_OBJECT_DESTROY = 0x8001, EVENT_OBJECT_LOCATIONCHANGE = 0x800B, WINEVENT_OUTOFCONTEXT = 0;
        private const int OBJID_WINDOW = 0;
        private const int WS_POPUP = unchecked((int)0x80000000), WS_VISIBLE = 0x10000000;
        private const int WS_EX_TOOLWINDOW = 0x80, WS_EX_NOACTIVATE = 0x08000000;

        private delegate void WinEventProc(IntPtr hook, uint eventType, IntPtr hwnd, int idObject, int idChild, uint thread, uint time);

        [StructLayout(LayoutKind.Sequential)]
        private struct RECT { public int Left, Top, Right, Bottom; }

        [DllImport("user32.dll")] private static extern IntPtr SetWinEventHook(uint eventMin, uint eventMax, IntPtr module, WinEventProc proc, uint processId, uint threadId, uint flags);
        [DllImport("user32.dll")] private static extern bool GetWindowRect(IntPtr hwnd, out RECT rect);
        [DllImport("user32.dll")] private static extern bool SetForegroundWindow(IntPtr hwnd);

        /// <summary>Last known rectangle per tracked table window.</summary>
        private readonly Dictionary<IntPtr, RECT> tables = new Dictionary<IntPtr, RECT>();
        private WinEventProc winEventProc;

        /// <summary>
        /// Creates the overlay window for a table, with the content inside; gaps are the margins
        /// (in pixels) the overlay reaches beyond the table's client area. Must run on the UI
        /// thread.
        /// </summary>
        public HwndSource ShowHudBaseOnWindow(IntPtr tableHwnd, FrameworkElement content, double gapX, double gapY, bool activate)
        {
            var parameters = new HwndSourceParameters("HudBase")
            {
                ParentWindow = tableHwnd,
                WindowStyle = WS_POPUP | WS_VISIBLE,
                ExtendedWindowStyle = WS_EX_TOOLWINDOW | (activate ? 0 : WS_EX_NOACTIVATE),
                UsesPerPixelOpacity = true,
                PositionX = -(int)gapX,
                PositionY = -(int)gapY
            };

            var hwndSource = new HwndSource(parameters) { RootVisual = content, SizeToContent = SizeToContent.Manual };
            hwndSource.CompositionTarget.BackgroundColor = Colors.Transparent;
            if (activate)
                SetForegroundWindow(hwndSource.Handle);

            Track(tableHwnd);
            return hwndSource;
        }

        private void Track(IntPtr tableHwnd)
        {
            lock (tables)
            {
                if (winEventProc == null)
                {
                    winEventProc = OnWinEvent;
                    SetWinEventHook(EVENT_OBJECT_DESTROY, EVENT_OBJECT_DESTROY, IntPtr.Zero, winEventProc, 0, 0, WINEVENT_OUTOFCONTEXT);
                    SetWinEventHook(EVENT_OBJECT_LOCATIONCHANGE, EVENT_OBJECT_LOCATIONCHANGE, IntPtr.Zero, winEventProc, 0, 0, WINEVENT_OUTOFCONTEXT);
                }

                GetWindowRect(tableHwnd, out var rect);
                tables[tableHwnd] = rect;
            }
        }

        private void OnWinEvent(IntPtr hook, uint eventType, IntPtr hwnd, int idObject, int idChild, uint thread, uint time)
        {
            if (idObject != OBJID_WINDOW || idChild != 0)
                return;

            bool moved = false, resized = false, closed = false;
            lock (tables)
            {
                if (!tables.TryGetValue(hwnd, out var old))
                    return;

                if (eventType == EVENT_OBJECT_DESTROY)
                {
                    tables.Remove(hwnd);
                    closed = true;
                }
                else if (GetWindowRect(hwnd, out var rect))
                {
                    tables[hwnd] = rect;
                    resized = rect.Right - rect.Left != old.Right - old.Left || rect.Bottom - rect.Top != old.Bottom - old.Top;
                    moved = !resized && (rect.Left != old.Left || rect.Top != old.Top);
                }
            }

            if (closed)
                WindowClosed(hwnd);
            if (resized)
                WindowSizeChanged(hwnd);
            if (moved)
                WindowMoved(hwnd);
        }
    }
}
