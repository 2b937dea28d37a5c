/*
 * Tracks the centre of a ScrollViewer's visible region in content coordinates and publishes it
 * through the CenterPoint attached property. Setting IsTrackingEnabled to true on a ScrollViewer
 * subscribes to ScrollChanged, and each scroll or viewport change recomputes the point. Other
 * element types and a false value are ignored.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public class VisibleArea
    {
        public static readonly DependencyProperty IsTrackingEnabledProperty;
        public static readonly DependencyProperty CenterPointProperty;

        static VisibleArea()
        {
            // The point stays at (0,0) until the first ScrollChanged fires.
            CenterPointProperty = DependencyProperty.RegisterAttached("CenterPoint", typeof(Point), typeof(VisibleArea), new PropertyMetadata(new Point()));
            IsTrackingEnabledProperty = DependencyProperty.RegisterAttached("IsTrackingEnabled", typeof(bool), typeof(VisibleArea), new PropertyMetadata(false, OnIsTrackingEnabledChanged));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetIsTrackingEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsTrackingEnabledProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetIsTrackingEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(IsTrackingEnabledProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point GetCenterPoint(DependencyObject obj)
        {
            return (Point)obj.GetValue(CenterPointProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetCenterPoint(DependencyObject obj, Point value)
        {
            obj.SetValue(CenterPointProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnIsTrackingEnabledChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // Setting the flag to false does not unsubscribe, and each change to true adds another
            // handler.
            if ((bool)args.NewValue)
            {
                if (obj is ScrollViewer)
                {
                    var sw = obj as ScrollViewer;

                    sw.ScrollChanged += (s, e1) =>
                    {
                        // Example: HorizontalOffset 100, ViewportWidth 400, VerticalOffset 50 and
                        // ViewportHeight 300 give the point (300, 200).
                        SetCenterPoint(obj, new Point(sw.HorizontalOffset + sw.ViewportWidth / 2, sw.VerticalOffset + sw.ViewportHeight / 2));
                    };
                }
            }
        }
    }
}
