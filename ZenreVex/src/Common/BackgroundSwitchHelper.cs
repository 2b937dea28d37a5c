/*
 * Swaps a FrameworkElement's background on hover. InitialBackground holds the resting brush and
 * SecondaryBackground the hover brush. Assigning SecondaryBackground wires MouseEnter and
 * MouseLeave handlers that animate the background between the two over 300 ms through
 * AnimationExtensions.AnimateBackground.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
    public class BackgroundSwitchHelper
    {
        /// <summary>
        /// Has no change callback, so it can be set before or after SecondaryBackground; it is read
        /// only when the mouse leaves.
        /// </summary>
        public static readonly DependencyProperty InitialBackgroundProperty = DependencyProperty.RegisterAttached("InitialBackground", typeof(Brush), typeof(BackgroundSwitchHelper),
             new PropertyMetadata(null));

        public static readonly DependencyProperty SecondaryBackgroundProperty = DependencyProperty.RegisterAttached("SecondaryBackground", typeof(Brush), typeof(BackgroundSwitchHelper),
            new PropertyMetadata(null, Secondary_Changed));


        public static Brush GetInitialBackground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(InitialBackgroundProperty);
        }

        public static void SetInitialBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(InitialBackgroundProperty, value);
        }

        public static Brush GetSecondaryBackground(DependencyObject obj)
        {
            return (Brush)obj.GetValue(SecondaryBackgroundProperty);
        }

        public static void SetSecondaryBackground(DependencyObject obj, Brush value)
        {
            obj.SetValue(SecondaryBackgroundProperty, value);
        }

        /// <summary>
        /// Runs on each change of SecondaryBackground, including a change to null. The handlers are
        /// static methods that read both brushes from the sender when the event fires, so later
        /// brush changes take effect without rewiring.
        /// </summary>
        private static void Secondary_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as FrameworkElement).MouseEnter += MouseEnter;
            (d as FrameworkElement).MouseLeave += MouseLeave;
        }

        private static void MouseLeave(object sender, MouseEventArgs e)
        {
            AnimationExtensions.AnimateBackground(sender.Cast<UIElement>(), GetInitialBackground(sender as UIElement), 300);
        }

        private static void MouseEnter(object sender, MouseEventArgs e)
        {
            AnimationExtensions.AnimateBackground(sender.Cast<UIElement>(), GetSecondaryBackground(sender as UIElement), 300);
        }
    }
}
