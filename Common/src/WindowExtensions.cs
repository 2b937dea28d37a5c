/*
 * Hooks the window's Closed event to run the given action, or GC.Collect when none is given, and
 * returns the window for chaining.
 */
using System;
using System.Windows;

namespace Common
{
    public static class WindowExtensions
    {
        public static T ToForceGCOnClosed<T>(this T wnd, Action force = null) where T : Window
        {
            wnd.Closed += (s, e) =>
            {
                if (force != null)
                    force();
                else
                    GC.Collect();
            };
            return wnd;
        }
    }
}
