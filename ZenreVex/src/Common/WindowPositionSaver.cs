/*
 * Saves and restores window placement per window type. Enabling the flag on a Window applies its
 * saved placement once the native handle exists, and stores the placement again while the window
 * closes. The key is the window's full type name, so all windows of one class share one saved
 * entry.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Interop;

namespace ZenreVex.Common
{
    public class WindowPositionSaver
    {
        public static readonly DependencyProperty EnableProperty;

        static WindowPositionSaver()
        {
            EnableProperty = DependencyProperty.RegisterAttached("Enable", typeof(bool), typeof(WindowPositionSaver), new PropertyMetadata(false, OnEnableChanged));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetEnable(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetEnable(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnEnableChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // obj must be a Window. A false value adds nothing and leaves handlers that were
            // attached earlier in place.
            if ((bool)args.NewValue)
            {
                (obj as Window).SourceInitialized += OnSourceInitialized;
                (obj as Window).Closing += OnWindowClosing;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnWindowClosing(object sender, System.EventArgs e)
        {
            var d = sender as Window;
            // This runs during Closing, while the handle is still valid, and the store is written
            // out straight away.
            ConfigWindowsPositions.I.SetPlacement(d.GetType().ToString(),
                WindowPlacement.GetPlacement(new WindowInteropHelper(d).Handle));
            ConfigWindowsPositions.I.Save();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnSourceInitialized(object sender, System.EventArgs e)
        {
            var d = sender as Window;
            // SourceInitialized is the first point where the window handle exists, so the
            // placement is applied before the window is shown.
            WindowPlacement.SetPlacement(new WindowInteropHelper(d).Handle, ConfigWindowsPositions.I.GetPlacement(d.GetType().ToString()));
        }
    }
}
