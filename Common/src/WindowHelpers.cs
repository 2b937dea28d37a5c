using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace Common
{
    public static class WorkingAreaProvider
    {
        /// <summary>The working area (without the task bar) of the monitor under the mouse, in device-independent units.</summary>
        public static Rect GetMonitorAreaUnderMouse() => WindowPositionHelper.GetWorkArea(WindowPositionHelper.GetMousePosition());
    }

    public static class ScreenSizeProvider
    {
        /// <summary>The primary screen's size in device-independent units.</summary>
        public static Size GetScreenSize() => new Size(SystemParameters.PrimaryScreenWidth, SystemParameters.PrimaryScreenHeight);
    }

    public static class OpenWindowHelper
    {
        /// <summary>Brings the open window of type T to the front, or shows the one create makes when none is open.</summary>
        public static T OpenWindowOrActivate<T>(Func<T> create) where T : Window
        {
            var window = Application.Current.Windows.OfType<T>().FirstOrDefault();
            if (window == null)
            {
                window = create();
                window.Show();
            }
            else if (window.WindowState == WindowState.Minimized)
                window.WindowState = WindowState.Normal;
            window.Activate();
            return window;
        }
    }

    /// <summary>Tells whether the mouse has moved over an element since monitoring was turned on.</summary>
    public static class MouseMoveMonitor
    {
        public static readonly DependencyProperty ToMonitorMouseMoveProperty = DependencyProperty.RegisterAttached("ToMonitorMouseMove", typeof(bool), typeof(MouseMoveMonitor), new PropertyMetadata(false, OnToMonitorMouseMoveChanged));
        public static readonly DependencyProperty MouseMovedOnceProperty = DependencyProperty.RegisterAttached("MouseMovedOnce", typeof(bool), typeof(MouseMoveMonitor), new PropertyMetadata(false));
        static readonly DependencyProperty LastPositionProperty = DependencyProperty.RegisterAttached("LastPosition", typeof(Point?), typeof(MouseMoveMonitor));

        public static void SetToMonitorMouseMove(UIElement element, bool value) => element.SetValue(ToMonitorMouseMoveProperty, value);

        public static bool GetMouseMovedOnce(UIElement element) => (bool)element.GetValue(MouseMovedOnceProperty);

        static void OnToMonitorMouseMoveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)d;
            element.MouseMove -= OnMouseMove;
            element.ClearValue(MouseMovedOnceProperty);
            element.ClearValue(LastPositionProperty);
            if ((bool)e.NewValue)
                element.MouseMove += OnMouseMove;
        }

        // WPF also raises MouseMove when an element appears under a still mouse, so only a change of position counts.
        static void OnMouseMove(object sender, MouseEventArgs e)
        {
            var element = (UIElement)sender;
            var position = element.PointToScreen(e.GetPosition(element));
            var last = (Point?)element.GetValue(LastPositionProperty);
            if (last != null && last != position)
                element.SetValue(MouseMovedOnceProperty, true);
            element.SetValue(LastPositionProperty, position);
        }
    }

    public static class FileDialogHelper
    {
        public const string ImageFilter = "Images (*.png;*.jpg;*.jpeg;*.bmp;*.gif;*.ico)|*.png;*.jpg;*.jpeg;*.bmp;*.gif;*.ico|All files (*.*)|*.*";
    }

    public static class ThreadHelper
    {
        public static bool IsSTAThread() => Thread.CurrentThread.GetApartmentState() == ApartmentState.STA;
    }

    public static class UniqueNameHelper
    {
        /// <summary>baseName when no existing name equals it, else "baseName(n)" with the smallest free n from 2.</summary>
        public static string CreateNewName(string baseName, ICollection<string> existingNames)
        {
            if (!existingNames.Contains(baseName))
                return baseName;
            var n = 2;
            while (existingNames.Contains($"{baseName}({n})"))
                n++;
            return $"{baseName}({n})";
        }
    }

    public static class ConfigHelper
    {
        /// <summary>Debug builds log objects field by field.</summary>
#if DEBUG
        public static readonly bool Debug_LogDebugMessages = true;
#else
        public static readonly bool Debug_LogDebugMessages = false;
#endif
    }
}
