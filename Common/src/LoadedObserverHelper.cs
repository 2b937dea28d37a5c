/*
 * Notifies an ILoadedObserver when its element is loaded: right away if the element already is,
 * otherwise from the element's Loaded event.
 */
using System.Windows;

namespace Common
{
   /// <summary>
   /// Helper to observe loading an item.
   /// </summary>
   public static class LoadedObserverHelper
   {
      public static readonly DependencyProperty ObserverProperty =
         DependencyProperty.RegisterAttached(
            "Observer",
            typeof(ILoadedObserver),
            typeof(LoadedObserverHelper),
            new PropertyMetadata(
               null,
               handleObserver
            )
         );

      public static ILoadedObserver GetObserver(DependencyObject obj) => (ILoadedObserver)obj.GetValue(ObserverProperty);

      public static void SetObserver(DependencyObject obj, ILoadedObserver value) => obj.SetValue(ObserverProperty, value);


      // ##################################################################################################
      // ##################################################################################################


      private static void handleObserver(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         // Clearing the observer attaches nothing, and a Loaded handler added earlier stays
         // attached but finds no observer.
         if (e.NewValue == null)
            return;

         var el = (FrameworkElement)d;
         if (el.IsLoaded)
         {
            // The element is already loaded, so the observer is called now instead of waiting for
            // the Loaded event.
            GetObserver(el).OnLoaded();
         }
         else
         {
            // The observer is read when Loaded fires; if it was cleared by then, nothing is called.
            el.Loaded += (s, e1) => GetObserver(el)?.OnLoaded();
         }
      }
   }
}
