/*
 * Defines two attached properties that let an element be told when its parent window loads or
 * closes. Setting either property to a non-null observer subscribes OnElementLoaded to the
 * element's Loaded event. On the first Loaded, that handler unsubscribes itself. It then hooks the
 * parent window's Closing event if a closing observer is set, and calls the loaded observer at
 * once if one is set. The element must be a FrameworkElement; the casts throw otherwise.
 */
using System.Runtime.CompilerServices;
using System.Windows;

namespace Common
{
    public class ParentWindowObserverHelper
    {
        /// <summary>
        /// Provides access to the value of the supplementary property specified below
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IParentWindowClosingObserver GetClosingObserver(DependencyObject obj)
            => (IParentWindowClosingObserver)obj.GetValue(ClosingObserverProperty);
        
        /// <summary>
        /// Provides access to the value of the supplementary property specified below
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetClosingObserver(DependencyObject obj, IParentWindowClosingObserver value)
            => obj.SetValue(ClosingObserverProperty, value);
        
        /// <summary>
        /// Its change callback is shared with LoadedObserverProperty, so setting either observer
        /// schedules the same one-time Loaded handling.
        /// </summary>
        public static readonly DependencyProperty ClosingObserverProperty
            = DependencyProperty.RegisterAttached("ClosingObserver",
                                                  typeof(IParentWindowClosingObserver),
                                                  typeof(ParentWindowObserverHelper),
                                                  new PropertyMetadata(null, OnObserverChanged));
        
        /// <summary>
        /// Provides access to the value of the supplementary property specified below
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IParentWindowLoadedObserver GetLoadedObserver(DependencyObject obj)
            => (IParentWindowLoadedObserver)obj.GetValue(LoadedObserverProperty);
        
        /// <summary>
        /// Provides access to the value of the supplementary property specified below
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetLoadedObserver(DependencyObject obj, IParentWindowLoadedObserver value)
            => obj.SetValue(LoadedObserverProperty, value);
        
        public static readonly DependencyProperty LoadedObserverProperty
            = DependencyProperty.RegisterAttached("LoadedObserver",
                                                  typeof(IParentWindowLoadedObserver),
                                                  typeof(ParentWindowObserverHelper),
                                                  new PropertyMetadata(null, OnObserverChanged));
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnObserverChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Attaching either property to an object that is not a FrameworkElement throws
            // InvalidCastException here.
            var el = (FrameworkElement)d;
            
            // Clearing an observer to null does not unsubscribe; a pending handler still runs and
            // checks each observer itself.
            if (e.NewValue != null)
            {
                // Removing before adding keeps at most one subscription when both observers are
                // set, or one is set again, before the element loads.
                el.Loaded -= OnElementLoaded;
                el.Loaded += OnElementLoaded;
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnElementLoaded(object sender, RoutedEventArgs e)
        {
            var el = (FrameworkElement)sender;
            
            if (el == null)
            {
                return;
            }
            
            // The handler removes itself so it runs once per subscription, even though Loaded can
            // fire again when the element is reattached to the visual tree.
            el.Loaded -= OnElementLoaded;
            
            Window parentWindow = null;
            
            if (GetClosingObserver(el) != null)
            {
                parentWindow = el.FindParentWindow();
                
                if (parentWindow != null)
                {
                    // The lambda reads the closing observer again when the window closes, so it
                    // calls whichever observer is set then, or none if the property was cleared.
                    parentWindow.Closing += (s1, e2) =>
                    {
                        GetClosingObserver(el)?.OnParentWindowClosing();
                    };
                }
            }
            
            var observer = GetLoadedObserver(el);
            
            if (observer == null)
            {
                return;
            }
            
            // The loaded observer is called during the element's Loaded event.
            observer.OnParentWindowLoaded();
        }
    }
}
