using System;
using System.Windows;
using System.Windows.Input;

namespace ZenreVex.Common
{
    /// <summary>An element that draws its parts itself and tells which part lies under a point.</summary>
    public interface IDrawnElementsHitTester
    {
        object GetHitedDrawnElement(Point point);
    }

    public class DrawnElementEventArgs : RoutedEventArgs
    {
        public object DrawnElement { get; }

        public DrawnElementEventArgs(RoutedEvent routedEvent, object drawnElement) : base(routedEvent)
        {
            DrawnElement = drawnElement;
        }
    }

    /// <summary>Raises MouseHoverDrawnElement when the mouse moves onto another drawn part of an IDrawnElementsHitTester.</summary>
    public static class DrawnElementMouseEvents
    {
        public static readonly RoutedEvent MouseHoverDrawnElementEvent = EventManager.RegisterRoutedEvent("MouseHoverDrawnElement", RoutingStrategy.Bubble, typeof(EventHandler<DrawnElementEventArgs>), typeof(DrawnElementMouseEvents));
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(DrawnElementMouseEvents), new PropertyMetadata(false, OnEnabledChanged));
        private static readonly DependencyProperty HoveredProperty = DependencyProperty.RegisterAttached("Hovered", typeof(object), typeof(DrawnElementMouseEvents));

        public static bool GetEnabled(DependencyObject obj) => (bool)obj.GetValue(EnabledProperty);

        public static void SetEnabled(this UIElement element, bool value) => element.SetValue(EnabledProperty, value);

        public static void AddMouseHoverDrawnElementHandler(this UIElement element, EventHandler<DrawnElementEventArgs> handler) => element.AddHandler(MouseHoverDrawnElementEvent, handler);

        private static void OnEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = (UIElement)d;
            element.MouseMove -= OnMouseMove;
            element.MouseLeave -= OnMouseLeave;
            if ((bool)e.NewValue)
            {
                element.MouseMove += OnMouseMove;
                element.MouseLeave += OnMouseLeave;
            }
        }

        private static void OnMouseMove(object sender, MouseEventArgs e)
        {
            var element = (UIElement)sender;
            var hited = ((IDrawnElementsHitTester)element).GetHitedDrawnElement(e.GetPosition(element));
            if (Equals(hited, element.GetValue(HoveredProperty)))
                return;
            element.SetValue(HoveredProperty, hited);
            if (hited != null)
                element.RaiseEvent(new DrawnElementEventArgs(MouseHoverDrawnElementEvent, hited));
        }

        private static void OnMouseLeave(object sender, MouseEventArgs e) => ((UIElement)sender).ClearValue(HoveredProperty);
    }
}
