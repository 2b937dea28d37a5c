/*
 * Fades an element instead of hiding it when it is disabled. Setting Enable to true subscribes to
 * IsEnabledChanged, and each later change animates opacity over 300 ms with an exponential ease:
 * to 1.0 when enabled, to 0.3 when disabled.
 */
using System.Windows;
using System.Windows.Media.Animation;
using Common;

namespace ZenreVex.Common
{
    public class AnimateOpacityOnDisabled
    {
        public static readonly DependencyProperty EnableProperty = DependencyProperty.RegisterAttached("Enable", typeof(bool), typeof(AnimateOpacityOnDisabled),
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
            // Only a change to true subscribes; setting false adds or removes nothing. The current
            // opacity stays as it is until IsEnabled next changes.
            if ((bool)e.NewValue)
            {
                (d as UIElement).IsEnabledChanged += delegate (object sender, DependencyPropertyChangedEventArgs args)
                {
                    if ((bool)args.NewValue)
                        sender.Cast<UIElement>().AnimateOpacity(1.0d, 300, new ExponentialEase { EasingMode = EasingMode.EaseInOut });
                    else
                        sender.Cast<UIElement>().AnimateOpacity(0.3d, 300, new ExponentialEase { EasingMode = EasingMode.EaseInOut });
                };
            }
        }
    }
}
