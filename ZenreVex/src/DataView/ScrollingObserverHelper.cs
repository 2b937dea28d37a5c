/*
 * Attaches an IVerticalScrollingObserver to a WPF element through an attached property. Setting a
 * non-null value subscribes to the ScrollChanged event of the element's ScrollViewer. Each
 * downward scroll then passes the extent height, vertical offset and viewport height to the
 * observer.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Common;

namespace ZenreVex.DataView
{
    public class ScrollingObserverHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        static ScrollingObserverHelper()
        {
            VerticalScrollingObserverProperty = DependencyProperty.RegisterAttached("VerticalScrollingObserver", typeof(IVerticalScrollingObserver), typeof(ScrollingObserverHelper), new PropertyMetadata(null, OnVerticalScrollingObserverChanged));
        }

        public static readonly DependencyProperty VerticalScrollingObserverProperty;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IVerticalScrollingObserver GetVerticalScrollingObserver(DependencyObject obj)
        {
            return (IVerticalScrollingObserver)obj.GetValue(VerticalScrollingObserverProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetVerticalScrollingObserver(DependencyObject obj, IVerticalScrollingObserver value)
        {
            obj.SetValue(VerticalScrollingObserverProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnVerticalScrollingObserverChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
                return;

            // The element itself is used when it is a ScrollViewer. Otherwise it must be a
            // FrameworkElement, or the cast throws, and FindChild supplies the viewer.
            ScrollViewer scrollViewer = (d as ScrollViewer) ?? FrameworkElementExtensions.FindChild<ScrollViewer>((FrameworkElement)d);

            if (scrollViewer == null)
                return;

            scrollViewer.ScrollChanged += (sender, args) =>
            {
                // The observer is read again on every scroll rather than captured, so the
                // property's current value is used. Only a positive VerticalChange, meaning a
                // downward scroll, is reported.
                IVerticalScrollingObserver observer = GetVerticalScrollingObserver(d);
                if (args.VerticalChange > 0d && observer != null)
                    observer.OnVerticalScroll(scrollViewer.ExtentHeight, scrollViewer.VerticalOffset, scrollViewer.ViewportHeight);
            };
        }
    }
}
