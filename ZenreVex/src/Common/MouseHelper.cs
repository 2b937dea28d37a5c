/*
 * Returns the cursor position in screen coordinates by reading it relative to the main window and
 * converting it with PointToScreen, so it needs a shown main window.
 */
#region

using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;

#endregion

namespace ZenreVex.Common
{
    public class MouseHelper 
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point GetMousePositionOnScreen()
        {
            var position = Mouse.GetPosition(Application.Current.MainWindow);
            return Application.Current.MainWindow.PointToScreen(position);
        }
    }
}
