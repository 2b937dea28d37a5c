using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Common
{
   /// <summary>
   /// Helper to observe gaining focus or a mouse click on an item.
   /// </summary>
   public class ListBoxItemHelper
   {
      /// <summary>
      /// A single GotFocus handler is attached while this property holds an observer, and it is
      /// removed when the property is cleared.
      /// </summary>
      public static readonly DependencyProperty ItemFocusedObserverProperty =
         DependencyProperty.RegisterAttached(
            "ItemFocusedObserver",
            typeof(IItemFocusedObserver),
            typeof(ListBoxItemHelper),
            new PropertyMetadata(
               null,
               handleItemFocusedObserver
            )
         );

      public static IItemFocusedObserver GetItemFocusedObserver(DependencyObject obj) => (IItemFocusedObserver)obj.GetValue(ItemFocusedObserverProperty);

      public static void SetItemFocusedObserver(DependencyObject obj, IItemFocusedObserver value) => obj.SetValue(ItemFocusedObserverProperty, value);


      // ##################################################################################################
      // ##################################################################################################


      public static readonly DependencyProperty MouseClickOnItemObserverProperty =
         DependencyProperty.RegisterAttached(
            "MouseClickOnItemObserver",
            typeof(IMouseClickOnItemObserver),
            typeof(ListBoxItemHelper),
            new PropertyMetadata(
               null,
               handleMouseClickOnItemObserver
            )
         );

      public static IMouseClickOnItemObserver GetMouseClickOnItemObserver(DependencyObject obj) => (IMouseClickOnItemObserver)obj.GetValue(MouseClickOnItemObserverProperty);

      public static void SetMouseClickOnItemObserver(DependencyObject obj, IMouseClickOnItemObserver value) => obj.SetValue(MouseClickOnItemObserverProperty, value);


      // ##################################################################################################
      // ##################################################################################################


      private static void handleItemFocusedObserver(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var el = (FrameworkElement)d;
         // The observer is read at event time, so a later replacement is honoured; the handler is
         // removed when the observer is set back to null.
         el.GotFocus -= onItemGotFocus;
         if (e.NewValue != null) el.GotFocus += onItemGotFocus;
      }

      private static void onItemGotFocus(object sender, RoutedEventArgs e)
      {
         var el = (FrameworkElement)sender;
         GetItemFocusedObserver(el)?.OnItemFocused(el.DataContext);
      }

      /// <summary>
      /// Uses the preview (tunnelling) event so the click is seen before child controls can mark it
      /// handled.
      /// </summary>
      private static void handleMouseClickOnItemObserver(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         var el = (FrameworkElement)d;
         // Reports the item's DataContext, so the observer gets the bound data object, not the
         // visual element.
         el.PreviewMouseLeftButtonDown -= onItemMouseDown;
         if (e.NewValue != null) el.PreviewMouseLeftButtonDown += onItemMouseDown;
      }

      private static void onItemMouseDown(object sender, MouseButtonEventArgs e)
      {
         var el = (FrameworkElement)sender;
         GetMouseClickOnItemObserver(el)?.OnMouseClickOnItem(el.DataContext);
      }
   }
}
