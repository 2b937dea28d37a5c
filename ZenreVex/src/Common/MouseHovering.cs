/*
 * Raises a bubbling MouseHover routed event after the pointer has rested on an element for DelayMs
 * milliseconds (default 100). Entering an enabled element starts a one-shot DispatcherTimer tagged
 * with that element and watches PreviewMouseDown. A press during the delay sets
 * MousePressedUntilHoverEvent and suppresses that hover. The mouseEnter flag and uiElement field
 * are static and shared by all enabled elements, so only the most recently entered element can
 * raise the event.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Common;

namespace ZenreVex.Common
{
    public class MouseHovering
    {
        /// <summary>
        /// Bubble routing lets handlers on ancestors receive the hover of any enabled descendant.
        /// </summary>
        public static readonly RoutedEvent MouseHoverEvent = EventManager.RegisterRoutedEvent("MouseHover",
                RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(MouseHovering));

        public static readonly DependencyProperty EnableProperty = DependencyProperty.RegisterAttached("Enable",
            typeof(bool), typeof(MouseHovering), new UIPropertyMetadata(false, Enable_Changed));

        public static readonly DependencyProperty DelayMsProperty = DependencyProperty.RegisterAttached("DelayMs",
            typeof(int), typeof(MouseHovering), new UIPropertyMetadata(100));
        /// <summary>
        /// Records whether a button was pressed between entering the element and the timer firing.
        /// It is reset to false on each enter and after a suppressed timeout.
        /// </summary>
        public static readonly DependencyProperty MousePressedUntilHoverEventProperty = DependencyProperty.RegisterAttached("MousePressedUntilHoverEvent",
            typeof(bool), typeof(MouseHovering), new PropertyMetadata(false));

        /// <summary>
        /// True between a MouseEnter and the next MouseLeave on any enabled element; a timer that
        /// fires after leaving raises nothing.
        /// </summary>
        private static bool mouseEnter;
        private static UIElement uiElement;

        /// <summary>
        /// The Add/Remove…Handler pair lets XAML attach MouseHover handlers as an attached event;
        /// targets that are not UIElements are ignored.
        /// </summary>
        public static void AddMouseHoverHandler(DependencyObject d, RoutedEventHandler handler)
        {
            if (d is UIElement element)
            {
                element.AddHandler(MouseHoverEvent, handler);
            }
        }

        public static void RemoveMouseHoverHandler(DependencyObject d, RoutedEventHandler handler)
        {
            if (d is UIElement element)
            {
                element.RemoveHandler(MouseHoverEvent, handler);
            }
        }

        public static bool GetEnable(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableProperty);
        }

        public static void SetEnable(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableProperty, value);
        }

        public static int GetDelayMs(DependencyObject obj)
        {
            return (int)obj.GetValue(DelayMsProperty);
        }

        public static void SetDelayMs(DependencyObject obj, int value)
        {
            obj.SetValue(DelayMsProperty, value);
        }

        public static bool GetMousePressedUntilHoverEvent(DependencyObject obj)
        {
            return (bool)obj.GetValue(MousePressedUntilHoverEventProperty);
        }

        public static void SetMousePressedUntilHoverEvent(DependencyObject obj, bool value)
        {
            obj.SetValue(MousePressedUntilHoverEventProperty, value);
        }

        private static void Enable_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is UIElement element)
            {
                // Enabling subscribes and disabling unsubscribes; removing a handler that was
                // never added has no effect.
                if (true == (bool)e.NewValue)
                {
                    element.MouseEnter += MouseEnter;
                    element.MouseLeave += MouseLeave;
                }
                else
                {
                    element.MouseEnter -= MouseEnter;
                    element.MouseLeave -= MouseLeave;
                }
            }
        }

        private static void MouseEnter(object sender, MouseEventArgs e)
        {
            mouseEnter = true;
            var element = sender as UIElement;
            if (element == null)
                return;

            uiElement = element;
            element.PreviewMouseDown += PreviewMouseDown;

            SetMousePressedUntilHoverEvent(uiElement, false);

            // The interval is DelayMs read at enter time, so the default of 100 gives a 100 ms
            // TimeSpan. The Tag lets OnTimeout tell whether a newer enter has replaced uiElement.
            var timer = new DispatcherTimer(new TimeSpan(0, 0, 0, 0, GetDelayMs(element)), DispatcherPriority.Send, OnTimeout, Application.Current.Dispatcher);
            timer.Tag = element;
            timer.Start();
        }

        private static void PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!mouseEnter)
                return;

            if (Equals(sender, uiElement))
            {
                SetMousePressedUntilHoverEvent(uiElement, true);

                uiElement.PreviewMouseDown -= PreviewMouseDown;
            }
        }

        private static void OnTimeout(object sender, EventArgs e)
        {
            if (sender is DispatcherTimer dispatcherTimer)
            {
                dispatcherTimer.Stop();

                // Stopping first makes each timer fire at most once. A timer for an element that
                // is no longer the latest entered one exits here.
                if (!dispatcherTimer.Tag.Equals(uiElement))
                    return;

                if (uiElement != null)
                {
                    uiElement.PreviewMouseDown -= PreviewMouseDown;

                    if (!mouseEnter)
                        return;

                    // The event is raised only if no press was seen during the delay; otherwise
                    // the flag is cleared and nothing is raised for this hover.
                    if (!GetMousePressedUntilHoverEvent(uiElement))
                    {
                        uiElement.RaiseEvent(new RoutedEventArgs(MouseHoverEvent, uiElement));
                    }
                    else
                    {
                        SetMousePressedUntilHoverEvent(uiElement, false);
                    }
                }
            }
        }

        private static void MouseLeave(object sender, MouseEventArgs e)
        {
            mouseEnter = false;
            sender.Cast<UIElement>().PreviewMouseDown -= PreviewMouseDown;
        }
    }
}
