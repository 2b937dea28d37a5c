/*
 * Pushes an element's rendered size into an attached IActualSizeObserver. Once an observer is set
 * on a FrameworkElement, a SizeChanged handler copies ActualHeight and ActualWidth into it on
 * every layout size change.
 */
using System.Windows;

namespace ZenreVex.Common
{
    public class ActualSizeHelper
    {
        public static readonly DependencyProperty ActualSizeObserverProperty
          = DependencyProperty.RegisterAttached("ActualSizeObserver", typeof(IActualSizeObserver), typeof(ActualSizeHelper), new PropertyMetadata(null, ChangedActualSizeObserver));

        public static IActualSizeObserver GetActualSizeObserver(DependencyObject obj)
        {
            return (IActualSizeObserver)obj.GetValue(ActualSizeObserverProperty);
        }
        public static void SetActualSizeObserver(DependencyObject obj, IActualSizeObserver value)
        {
            obj.SetValue(ActualSizeObserverProperty, value);
        }

        private static void ChangedActualSizeObserver(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            //オブジェクトを取得
            FrameworkElement el = d as FrameworkElement;

            // Reads the newly set value back from the element, so clearing the property to null
            // attaches nothing.
            var observer = GetActualSizeObserver(d);
            if (observer == null)
                return;

            //UI要素のActualSizeが変化した時に、更新を行うイベントを追加
            el.SizeChanged += delegate (object s, SizeChangedEventArgs e1)
            {
                // The observer is captured when the handler is added, and values are copied only
                // when SizeChanged fires, not at attach time.
                observer.ActualHeight = el.ActualHeight;
                observer.ActualWidth = el.ActualWidth;
            };
        }
    }
}
