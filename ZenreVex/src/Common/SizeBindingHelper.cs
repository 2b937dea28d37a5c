/*
 * Copies an element's actual rendered size into the attached Size property so bindings can read
 * it. Setting Enabled to true subscribes to the element's SizeChanged and Loaded events, and both
 * write ActualWidth and ActualHeight into Size.
 */
using System.Windows;
using System.Security.Policy;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    using System.Runtime.CompilerServices;

    public class SizeBindingHelper
    {
        public static readonly DependencyProperty EnabledProperty =
        DependencyProperty.RegisterAttached(
            "Enabled", typeof(bool), typeof(SizeBindingHelper),
            new PropertyMetadata(false, OnEnabledChanged));

        /// <summary>
        /// Stays at 0 by 0 until one of the handlers added by Enabled first runs.
        /// </summary>
        public static readonly DependencyProperty SizeProperty =
        DependencyProperty.RegisterAttached(
            "Size", typeof(Size), typeof(SizeBindingHelper),
            new PropertyMetadata(default(Size)));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Size GetSize(DependencyObject obj)
        {
            return (Size)obj.GetValue(SizeProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetSize(DependencyObject obj, Size value)
        {
            obj.SetValue(SizeProperty, value);
        }

        /// <summary>
        /// Сетит размер, когда FrameworkElement готов его получить
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var el = (FrameworkElement)d;
            // Only a true value subscribes; the cast throws if the property is set on anything
            // that is not a FrameworkElement.
            if ((bool)e.NewValue)
            {
                el.SizeChanged += (s, e1) => SetSize(el, new Size(el.ActualWidth, el.ActualHeight));
                // Loaded writes the current actual size again once the element is in the tree,
                // which covers the case where no size change arrives after subscribing.
                el.Loaded += (s, e1) => SetSize(el, new Size(el.ActualWidth, el.ActualHeight));
            }
        }
    }
}
