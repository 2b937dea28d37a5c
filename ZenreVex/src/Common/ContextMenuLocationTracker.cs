/*
 * Records where the mouse was, relative to a context menu's placement target, at the moment the
 * menu opens, and stores that point on the menu as the attached OpenLocationPoint value. Setting
 * the attached Enable flag to true on a ContextMenu subscribes OnContextMenuOpened to its Opened
 * event, and setting it to false unsubscribes it. The static constructor registers both properties
 * before any accessor or callback can use them.
 */
using System.Windows;
using Common;

namespace ZenreVex.Common
{
    public class ContextMenuLocationTracker
    {
        public static readonly DependencyProperty EnableProperty;

        public static readonly DependencyProperty OpenLocationPointProperty;

        public static bool GetEnable(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableProperty);
        }

        public static void SetEnable(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableProperty, value);
        }

        public static Point GetOpenLocationPoint(DependencyObject obj)
        {
            return (Point)obj.GetValue(OpenLocationPointProperty);
        }

        public static void SetOpenLocationPoint(DependencyObject obj, Point value)
        {
            obj.SetValue(OpenLocationPointProperty, value);
        }

        /// <summary>
        /// Only a ContextMenu with a bool new value is handled; any other owner or value is
        /// ignored. Removing a newly built delegate works because delegates over the same static
        /// method compare equal.
        /// </summary>
        private static void OnEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            System.Windows.Controls.ContextMenu contextMenu = d as System.Windows.Controls.ContextMenu;
            if (contextMenu == null)
            {
                return;
            }
            if (!(e.NewValue is bool))
            {
                return;
            }
            if ((bool)e.NewValue)
            {
                contextMenu.Opened += new RoutedEventHandler(OnContextMenuOpened);
            }
            else
            {
                contextMenu.Opened -= new RoutedEventHandler(OnContextMenuOpened);
            }
        }

        private static void OnContextMenuOpened(object sender, RoutedEventArgs e)
        {
            // Opened is a routed event, so this check ignores notifications that some other
            // element raised and routed to this menu.
            if (sender != e.OriginalSource)
            {
                return;
            }
            System.Windows.Controls.ContextMenu contextMenu = e.OriginalSource as System.Windows.Controls.ContextMenu;
            if (contextMenu == null)
            {
                return;
            }
            // The position is measured against PlacementTarget; for a ScrollViewer target the
            // point is then passed through Shift with the viewer's ContentHorizontalOffset and
            // VerticalOffset.
            Point point = System.Windows.Input.Mouse.GetPosition(contextMenu.PlacementTarget);
            if (contextMenu.PlacementTarget is System.Windows.Controls.ScrollViewer)
            {
                System.Windows.Controls.ScrollViewer scrollViewer = (System.Windows.Controls.ScrollViewer)contextMenu.PlacementTarget;
                point = point.Shift(scrollViewer.ContentHorizontalOffset, scrollViewer.VerticalOffset);
            }
            SetOpenLocationPoint(contextMenu, point);
        }

        static ContextMenuLocationTracker()
        {
            // Enable defaults to false, so a menu does nothing until the flag is set;
            // OpenLocationPoint reads as (0,0) before the first opening.
            EnableProperty = DependencyProperty.RegisterAttached("Enable", typeof(bool), typeof(ContextMenuLocationTracker), new PropertyMetadata(false, new PropertyChangedCallback(OnEnableChanged)));
            OpenLocationPointProperty = DependencyProperty.RegisterAttached("OpenLocationPoint", typeof(Point), typeof(ContextMenuLocationTracker), new PropertyMetadata(new Point()));
        }
    }
}
