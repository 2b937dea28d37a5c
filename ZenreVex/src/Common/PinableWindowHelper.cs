/*
 * Attached properties and extension methods decide whether a window stays open. A window marked
 * pinable becomes pinned when the user clicks it (left, right or both) or moves it, and
 * CloseIfNotPinned closes it only while it is not pinned. The fluent methods turn on the click or
 * move triggers and return the same window for chaining. The PinOn*Click property callbacks add or
 * remove the mouse handlers. Pinning happens only in the handlers, and only if IsPinable is true
 * at that moment, so SetIsNotPinable stops later clicks and moves from pinning without detaching
 * anything.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Common;
using Gurock.SmartInspect;

namespace ZenreVex.Common
{
    /// <summary>
    /// Add pin functionalty to a window
    /// </summary>
    public static class PinableWindowHelper
    {
        /// <summary>
        /// IsPinable gates pinning. IsPinned records the result and has no callback, so setting it
        /// does nothing by itself; in this class only CloseIfNotPinned reads it.
        /// </summary>
        public static readonly DependencyProperty IsPinableProperty = DependencyProperty.RegisterAttached("IsPinable", typeof(bool), typeof(PinableWindowHelper), new PropertyMetadata(false));
        public static readonly DependencyProperty IsPinnedProperty = DependencyProperty.RegisterAttached("IsPinned", typeof(bool), typeof(PinableWindowHelper), new PropertyMetadata(false));
        public static readonly DependencyProperty PinOnRightClickProperty = DependencyProperty.RegisterAttached("PinOnRightClick", typeof(bool), typeof(PinableWindowHelper), new PropertyMetadata(false, OnPinOnRightClickChanged));
        public static readonly DependencyProperty PinOnLeftClickProperty = DependencyProperty.RegisterAttached("PinOnLeftClick", typeof(bool), typeof(PinableWindowHelper), new PropertyMetadata(false, OnPinOnLeftClickChanged));

        public static bool GetIsPinable(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsPinableProperty);
        }

        public static void SetIsPinable(DependencyObject obj, bool value)
        {
            obj.SetValue(IsPinableProperty, value);
        }

        public static bool GetIsPinned(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsPinnedProperty);
        }

        public static void SetIsPinned(DependencyObject obj, bool value)
        {
            obj.SetValue(IsPinnedProperty, value);
        }

        public static bool GetPinOnRightClick(DependencyObject obj)
        {
            return (bool)obj.GetValue(PinOnRightClickProperty);
        }

        public static void SetPinOnRightClick(DependencyObject obj, bool value)
        {
            obj.SetValue(PinOnRightClickProperty, value);
        }
        
        private static void OnPinOnRightClickChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The cast means these properties must be set on a Window; on any other element the
            // callback throws InvalidCastException.
            var window = (Window)d;
            // The preview (tunnelling) event reaches the window before any child control, so
            // clicks on the window's content also pin it.
            if ((bool)e.NewValue)
                window.PreviewMouseRightButtonDown += OnMouseButtonDown;
            else
                window.PreviewMouseRightButtonDown -= OnMouseButtonDown;
        }

        public static bool GetPinOnLeftClick(DependencyObject obj)
        {
            return (bool)obj.GetValue(PinOnLeftClickProperty);
        }

        public static void SetPinOnLeftClick(DependencyObject obj, bool value)
        {
            // A null target is ignored here.
            obj?.SetValue(PinOnLeftClickProperty, value);
        }
        
        private static void OnPinOnLeftClickChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var window = (Window)d;
            if ((bool)e.NewValue)
                window.PreviewMouseLeftButtonDown += OnMouseButtonDown;
            else
                window.PreviewMouseLeftButtonDown -= OnMouseButtonDown;
        }

        /// <summary>
        /// Pins on button down, not release. A window that is no longer pinable stays unpinned even
        /// while the handler is attached.
        /// </summary>
        private static void OnMouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (GetIsPinable((Window)sender))
                SetIsPinned((Window)sender, true);
        }

        /// <summary>
        /// Same rule as a click, registered with MovingHelper by ToPinOnMoved.
        /// </summary>
        private static void OnMoved(object sender, MovingHelper.MovedEventArgs e)
        {
            if (GetIsPinable((Window)sender))
                SetIsPinned((Window)sender, true);
        }

        /// <summary>
        /// Close a window if it's not pinned
        /// </summary>
        public static Window CloseIfNotPinned(this Window wnd)
        {
            // Returns the window whether or not it was closed; null only if checking or closing
            // threw, after the exception is logged. For a variable typed exactly Window, overload
            // resolution picks this non-generic version; for a derived window type the generic one
            // below is chosen.
            try
            {
                if (!GetIsPinned(wnd))
                    wnd.Close();
                return wnd;
            }
            catch (Exception ex)
            {
                LogSessions.Main.LogException("in PinableWindowHelper.CloseIfNotPinned", ex);
                return null;
            }
        }

        /// <summary>
        /// Pin a window if it is pinable
        /// </summary>
        public static Window PinIfPinable(this Window wnd)
        {
            // Manual counterpart of the click and move handlers, with the same IsPinable gate.
            if (GetIsPinable(wnd))
                SetIsPinned(wnd, true);

            return wnd;
        }

        /// <summary>
        /// Add a property to a window to make it pinable on a right mouse button click
        /// </summary>
        public static T ToPinOnRightClick<T>(this T wnd) where T : Window
        {
            // Unlike ToPinOnMouseClick, this also sets IsPinable, which the handler needs before a
            // click can pin.
            SetIsPinable(wnd, true);
            SetPinOnRightClick(wnd, true);
            return wnd;
        }

        /// <summary>
        /// Add a property to a window to make it pinable on a left mouse button click
        /// </summary>
        public static T SetPinOnLeftClick<T>(this T wnd) where T : Window
        {
	        // A null window is returned unchanged. The call below has two arguments, so it
	        // resolves to the SetPinOnLeftClick(DependencyObject, bool) property setter, not this
	        // one-argument overload.
	        if (wnd != null)
	        {
		        SetIsPinable(wnd, true);
		        SetPinOnLeftClick(wnd, true);
	        }
            return wnd;
        }

        /// <summary>
        /// Make a window pin on left and right mouse button clicks
        /// </summary>
        public static T ToPinOnMouseClick<T>(this T wnd, bool value = true) where T : Window
        {
            // Only attaches or detaches the click handlers; IsPinable is not set, so a window not
            // already marked pinable will not pin on these clicks. With value false both handlers
            // are removed.
            SetPinOnLeftClick(wnd, value);
            SetPinOnRightClick(wnd, value);
            return wnd;
        }

        /// <summary>
        /// Remove pinable property from a window
        /// </summary>
        public static T SetIsNotPinable<T>(this T wnd) where T : Window
        {
            // The handlers stay attached; they stop pinning because each checks IsPinable on every
            // event.
            SetIsPinable(wnd, false);
            return wnd;
        }

        /// <summary>
        /// Add a property to a window to make it pinable when it has been moved
        /// </summary>
        /// <param name="needCloseOnEscape">the Escape key closes the window too</param>
        public static T ToPinOnMoved<T>(this T wnd, bool value = true, bool needCloseOnEscape = false) where T : Window
        {
            // The Escape handler calls Close directly, so it closes the window even when pinned,
            // and each call with needCloseOnEscape true adds another handler.
            if (needCloseOnEscape)
                wnd.PreviewKeyDown += (s, e) => { if (e.Key == Key.Escape) wnd.Close(); };
            // Passing value as false removes the moved handler; like the click triggers, this does
            // not set IsPinable.
            if (value)
                MovingHelper.AddMovedHandler(wnd, OnMoved);
            else 
                MovingHelper.RemoveMovedHandler(wnd, OnMoved);
            return wnd;
        }

        /// <summary>
        /// Close window if it's not pinned
        /// </summary>
        public static T CloseIfNotPinned<T>(this T wnd) where T : Window
        {
            // Same as the non-generic version, but keeps the derived type for chaining and logs
            // the type name; returns null after logging if anything throws.
            try
            {
                if (!GetIsPinned(wnd))
                    wnd.Close();
                return wnd;
            }
            catch (Exception ex)
            {
                LogSessions.Main.LogException($"in PinableWindowHelper.CloseIfNotPinned<{typeof(T)}>()", ex);
                return null;
            }
        }
    }
}
