/*
 * Ties an element's Visibility to IsEnabled. Once Enable is set to true, a disabled element is
 * Collapsed and takes no layout space, and an enabled one is Visible. This holds both immediately
 * and on every later IsEnabledChanged.
 */
using System.Windows;

namespace ZenreVex.Common
{
    public class CollapseOnDisabled
    {
        public static readonly DependencyProperty EnableProperty = DependencyProperty.RegisterAttached("Enable", typeof(bool), typeof(CollapseOnDisabled),
            new PropertyMetadata(false, Enable_Changed));

        public static bool GetEnable(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableProperty);
        }

        public static void SetEnable(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableProperty, value);
        }

        private static void Enable_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UIElement el = d as UIElement;
            if ((bool)e.NewValue)
            {
                // Applies the rule at once, because IsEnabledChanged fires only on a later change
                // and an element that starts disabled would otherwise stay visible.
                if (!el.IsEnabled)
                    el.Visibility = Visibility.Collapsed;
                else
                    el.Visibility = Visibility.Visible;

                el.IsEnabledChanged += delegate (object s, DependencyPropertyChangedEventArgs args)
                {
                    if (el.IsEnabled)
                        el.Visibility = Visibility.Visible;
                    else
                        el.Visibility = Visibility.Collapsed;
                };
            }
        }
    }
}
