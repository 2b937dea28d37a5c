using System;
using System.Windows;
using System.Windows.Input;

namespace Common
{
    /// <summary>Window behaviours set by attached properties: closing on a click (a press and release without dragging), closing after a note is saved.</summary>
    public static class WindowAttachedProperties
    {
        public static readonly DependencyProperty CloseAfterNoteProperty = DependencyProperty.RegisterAttached("CloseAfterNote", typeof(bool), typeof(WindowAttachedProperties), new PropertyMetadata(false));
        static readonly DependencyProperty PressPointProperty = DependencyProperty.RegisterAttached("PressPoint", typeof(Point?), typeof(WindowAttachedProperties));

        public static bool GetCloseAfterNote(Window wnd) => (bool)wnd.GetValue(CloseAfterNoteProperty);

        public static void SetCloseAfterNote(Window wnd, bool value) => wnd.SetValue(CloseAfterNoteProperty, value);

        /// <param name="canClose">asked at the click; null closes always</param>
        public static T ToCloseOnLeftClick<T>(this T wnd, bool value = true, Func<bool> canClose = null) where T : Window
        {
            if (value)
            {
                wnd.PreviewMouseLeftButtonDown += (s, e) => RememberPress(wnd, e);
                wnd.PreviewMouseLeftButtonUp += (s, e) => CloseIfClicked(wnd, e, canClose);
            }
            return wnd;
        }

        /// <param name="canClose">asked at the click; null closes always</param>
        public static T ToCloseOnRightClick<T>(this T wnd, bool value = true, Func<bool> canClose = null) where T : Window
        {
            if (value)
            {
                wnd.PreviewMouseRightButtonDown += (s, e) => RememberPress(wnd, e);
                wnd.PreviewMouseRightButtonUp += (s, e) => CloseIfClicked(wnd, e, canClose);
            }
            return wnd;
        }

        static void RememberPress(Window wnd, MouseButtonEventArgs e) => wnd.SetValue(PressPointProperty, wnd.PointToScreen(e.GetPosition(wnd)));

        // A release far from the press is the end of a drag (the window was moved), not a click.
        static void CloseIfClicked(Window wnd, MouseButtonEventArgs e, Func<bool> canClose)
        {
            var pressed = (Point?)wnd.GetValue(PressPointProperty);
            wnd.ClearValue(PressPointProperty);
            if (pressed == null)
                return;
            var delta = wnd.PointToScreen(e.GetPosition(wnd)) - pressed.Value;
            if (Math.Abs(delta.X) < SystemParameters.MinimumHorizontalDragDistance && Math.Abs(delta.Y) < SystemParameters.MinimumVerticalDragDistance && canClose?.Invoke() != false)
                wnd.Close();
        }
    }
}
