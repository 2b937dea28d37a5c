using System.Runtime.InteropServices;
using System.Windows;

namespace Common
{
    public static class MousePositionProvider
    {
        [StructLayout(LayoutKind.Sequential)]
        struct POINT
        {
            public int X;
            public int Y;
        }

        [DllImport("user32.dll")]
        static extern bool GetCursorPos(out POINT point);

        /// <summary>The cursor position in screen pixels.</summary>
        public static Point GetMousePositionOnScreen()
        {
            GetCursorPos(out var p);
            return new Point(p.X, p.Y);
        }
    }
}
