/*
 * Forwards an element's MouseLeave event to the IMouseLeaveObserver held in an attached property.
 */
using System.Windows;

namespace Common
{
   /// <summary>
   /// Helper to observe the mouse leaving an element.
   /// </summary>
   public class MouseEventsHelper
   {
      public static readonly DependencyProperty MouseLeaveObserverProperty =
         DependencyProperty.RegisterAttached(
            "MouseLeaveObserver",
            typeof(IMouseLeaveObserver),
            typeof(MouseEventsHelper),
            new PropertyMetadata(
               null,
               handleMouseLeaveObserver
            )
         );

      public static IMouseLeaveObserver GetMouseLeaveObserver(DependencyObject obj) => (IMouseLeaveObserver)obj.GetValue(MouseLeaveObserverProperty);

      public static void SetMouseLeaveObserver(DependencyObject obj, IMouseLeaveObserver value) => obj.SetValue(MouseLeaveObserverProperty, value);


      // ##################################################################################################
      // ##################################################################################################


      private static void handleMouseLeaveObserver(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         // A handler is added only when the property goes from null to an observer, so swapping
         // one observer for another adds no second handler. The handler reads the current observer
         // at event time, so a replacement is used, and clearing the property makes the handler do
         // nothing without removing it.
         if (e.NewValue != null && e.OldValue == null)
         {
            var el = (UIElement)d;
            el.MouseLeave += (s, e1) => GetMouseLeaveObserver(el)?.OnMouseLeave();
         }
      }
   }
}
