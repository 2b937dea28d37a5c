/*
 * Opens the marked-hands window, or brings it forward if it is already open, so there is one such
 * window at a time.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using Common;

namespace ZenreVex.MarkedHands
{
    public class MarkedHandsService
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OpenMarkedHandsWindow()
        {
            Window window = AppWindowsHelper.FindWindow(x => x.GetType() == typeof(MarkedHandsWindow));

            if (window != null)
            {
                // A minimized window is restored first, because activating it alone would leave it
                // minimized.
                if (window.WindowState == WindowState.Minimized)
                    window.WindowState = WindowState.Normal;

                window.Activate();
                return;
            }

            // Each new window gets a new view model, which starts loading the marked hands as soon
            // as it is constructed.
            var markedHandsWindow = new MarkedHandsWindow()
            {
                DataContext = new MarkedHandsWindowViewModel()
            };

            WindowPositionHelper.SetOpenInCenterMouse(markedHandsWindow).Show();
        }
    }
}
