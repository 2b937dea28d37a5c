using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;

namespace Common
{
    /// <summary>Finding, reading and moving other programs' windows through user32.</summary>
    public static class WinApiHelper
    {
        delegate bool EnumWindowsProc(IntPtr hwnd, IntPtr lParam);

        [StructLayout(LayoutKind.Sequential)]
        struct RECT { public int Left, Top, Right, Bottom; }

        [StructLayout(LayoutKind.Sequential)]
        struct POINT { public int X, Y; }

        [DllImport("user32.dll")] static extern bool EnumWindows(EnumWindowsProc proc, IntPtr lParam);
        [DllImport("user32.dll")] static extern bool EnumThreadWindows(int threadId, EnumWindowsProc proc, IntPtr lParam);
        [DllImport("user32.dll", CharSet = CharSet.Unicode)] static extern int GetWindowText(IntPtr hwnd, StringBuilder text, int count);
        [DllImport("user32.dll", CharSet = CharSet.Unicode)] static extern int GetWindowTextLength(IntPtr hwnd);
        [DllImport("user32.dll", CharSet = CharSet.Unicode)] static extern int GetClassName(IntPtr hwnd, StringBuilder name, int count);
        [DllImport("user32.dll")] static extern bool IsWindowVisible(IntPtr hwnd);
        [DllImport("user32.dll", EntryPoint = "IsWindow")] static extern bool IsWindowNative(IntPtr hwnd);
        [DllImport("user32.dll")] static extern bool GetClientRect(IntPtr hwnd, out RECT rect);
        [DllImport("user32.dll")] static extern bool ClientToScreen(IntPtr hwnd, ref POINT point);
        [DllImport("user32.dll", EntryPoint = "MoveWindow")] static extern bool MoveWindowNative(IntPtr hwnd, int x, int y, int width, int height, bool repaint);
        [DllImport("user32.dll")] static extern uint GetDpiForSystem();

        /// <summary>Device pixels per DPI-independent unit.</summary>
        public static double DpiScale => GetDpiForSystem() / 96d;

        public static string GetWindowTitle(IntPtr hwnd)
        {
            var text = new StringBuilder(GetWindowTextLength(hwnd) + 1);
            GetWindowText(hwnd, text, text.Capacity);
            return text.ToString();
        }

        static string GetClassName(IntPtr hwnd)
        {
            var name = new StringBuilder(256);
            GetClassName(hwnd, name, name.Capacity);
            return name.ToString();
        }

        static IntPtr Find(Func<string, bool> titlePredicate, string className, bool visibleOnly)
        {
            var found = IntPtr.Zero;
            EnumWindows((hwnd, _) =>
            {
                if ((visibleOnly && !IsWindowVisible(hwnd)) || (className != null && GetClassName(hwnd) != className) || !titlePredicate(GetWindowTitle(hwnd)))
                    return true;
                found = hwnd;
                return false;
            }, IntPtr.Zero);
            return found;
        }

        /// <summary>The first visible top-level window whose title matches (and class, when given), else IntPtr.Zero.</summary>
        public static IntPtr FindTable(Func<string, bool> titlePredicate, string className = null) => Find(titlePredicate, className, true);

        /// <summary>Like FindTable, but hidden windows count too (Pacific keeps its table windows hidden while they load).</summary>
        public static IntPtr FindTablePacific(Func<string, bool> titlePredicate, string className = null) => Find(titlePredicate, className, false);

        public static IEnumerable<IntPtr> GetWindowsByProcess(string processName)
        {
            var result = new List<IntPtr>();
            foreach (var process in Process.GetProcessesByName(processName))
                foreach (ProcessThread thread in process.Threads)
                    EnumThreadWindows(thread.Id, (hwnd, _) => { result.Add(hwnd); return true; }, IntPtr.Zero);
            return result;
        }

        public static bool IsWindow(IntPtr hwnd) => IsWindowNative(hwnd);

        /// <summary>The window's client area on screen in DPI-independent units, or null when it has none.</summary>
        public static Rect? GetClientArea(IntPtr hwnd)
        {
            var origin = new POINT();
            if (!GetClientRect(hwnd, out var rect) || !ClientToScreen(hwnd, ref origin))
                return null;
            var scale = DpiScale;
            return new Rect(origin.X / scale, origin.Y / scale, (rect.Right - rect.Left) / scale, (rect.Bottom - rect.Top) / scale);
        }

        public static bool MoveWindow(IntPtr hwnd, int x, int y, int width, int height, bool repaint) => MoveWindowNative(hwnd, x, y, width, height, repaint);

        public static int FromDpiPixelsToPixels(this int dpiPixels) => (int)Math.Round(dpiPixels * DpiScale);

        public static double FromDpiPixelsToPixels(this double dpiPixels) => dpiPixels * DpiScale;
    }

    /// <summary>This application's open windows.</summary>
    public static class AppWindowsHelper
    {
        public static IEnumerable<Window> FindWindows(Func<Window, bool> predicate) => Application.Current.Windows.OfType<Window>().Where(predicate).ToList();

        public static Window FindWindow(Func<Window, bool> predicate) => FindWindows(predicate).FirstOrDefault();

        public static void CloseWindows(Func<Window, bool> predicate)
        {
            foreach (var window in FindWindows(predicate)) window.Close();
        }

        public static void CloseWindowsOfType<T>() where T : Window => CloseWindows(x => x is T);
    }
}
