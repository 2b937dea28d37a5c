/*
 * Extension helpers that walk up the WPF visual or logical tree to find ancestors by type, by
 * predicate or by DataContext type, plus two small layout builders. Most searches start at the
 * parent; FindParentsWithDataContext and FindParentWindow also test the element itself. Walks that
 * cast each parent with 'as FrameworkElement' or 'as UIElement' stop at the first ancestor not of
 * that type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
namespace Common
{
    public static class UIElementExtensions
    {
        #region Public methods
        #region Find in Parent / Logical Elements
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T FindParentsDataContext<T>(this UIElement el)
            where T : class
        {
            // The loop climbs only while the current ancestor's context is null or not a T, and
            // returns null if the tree ends first.
            var TempEl = VisualTreeHelper.GetParent(el) as FrameworkElement;
            var DataContext = TempEl?.DataContext as T;
            while (DataContext == null && TempEl != null)
            {
                TempEl = VisualTreeHelper.GetParent(TempEl) as FrameworkElement;
                if (TempEl != null)
                    DataContext = TempEl.DataContext as T;
            };

            return DataContext;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T FindParentLogical<T>(this DependencyObject el)
            where T : DependencyObject
        {
            var Parent = LogicalTreeHelper.GetParent(el);
            while (!(Parent is T) && Parent != null)
            {
                Parent = LogicalTreeHelper.GetParent(Parent);
            }
            return Parent as T;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T FindParent<T>(this DependencyObject el)
           where T : DependencyObject
        {
            // The element itself is never tested, so calling this on a T still returns an
            // ancestor.
            var Parent = VisualTreeHelper.GetParent(el);
            while (!(Parent is T) && Parent != null)
            {
                Parent = VisualTreeHelper.GetParent(Parent);
            }
            return Parent as T;
        }


        /// <summary>
        /// Lazy: ancestors are visited only as the sequence is enumerated, nearest first, and every
        /// match is yielded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<UIElement> FindParens(this UIElement el, Func<UIElement, bool> predicate)
        {
            var Parent = VisualTreeHelper.GetParent(el) as UIElement;
            while (Parent != null)
            {
                if (predicate(Parent))
                {
                    yield return Parent;
                }
                Parent = VisualTreeHelper.GetParent(Parent) as UIElement;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static UIElement FindParent(this UIElement el, Func<UIElement, bool> predicate)
        {
            var Parent = VisualTreeHelper.GetParent(el) as UIElement;
            // Returns null when no ancestor matches or a non-UIElement parent is reached.
            while (Parent != null && !predicate(Parent))
            {
                Parent = VisualTreeHelper.GetParent(Parent) as UIElement;
            }
            return Parent;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FrameworkElement FindParentWithDataContext<T>(this UIElement el)
        {
            // A UIElement ancestor that is not a FrameworkElement fails the predicate but does not
            // end the walk.
            return el.FindParent(x => (x is FrameworkElement && ((FrameworkElement)x).DataContext is T)) as FrameworkElement;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<T> FindAllParentsDataContexts<T>(this FrameworkElement el)
        {
            List<T> DataContextsList = new List<T>();
            var Parent = el;
            while (Parent != null)
            {
                Parent = VisualTreeHelper.GetParent(Parent) as FrameworkElement;
                // Parent is advanced before the test, so el's own context is skipped; the Contains
                // check keeps one entry per context, e.g. a Grid and its Window sharing context A
                // give [A].
                if (Parent != null && Parent.DataContext is T && !DataContextsList.Contains(Parent.DataContext.Cast<T>()))
                    DataContextsList.Add(Parent.DataContext.Cast<T>());
            };

            return DataContextsList;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<UIElement> FindParentsWithDataContext<T>(this FrameworkElement el)
        {
            // Elements sharing an inherited context are each yielded.
            var Parent = el;
            while (Parent != null)
            {
                if (Parent?.DataContext is T)
                    yield return Parent;
                Parent = VisualTreeHelper.GetParent(Parent) as FrameworkElement;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Window FindParentWindow(this UIElement el)
        {
            // Window.GetWindow returns null when the element is not hosted in a window.
            if (el is Window)
                return (Window)el;
            else
                return Window.GetWindow(el);
        }


        #endregion

        #region Others

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ScrollViewer PackedIntoScrollViewer(this UIElement el, bool focusable = true)
        {
            // Only vertical scrolling is set to Auto; the horizontal bar keeps the ScrollViewer
            // default.
            return new ScrollViewer() { VerticalScrollBarVisibility = ScrollBarVisibility.Auto, Content = el, Focusable = focusable };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T WithDock<T>(this T el, Dock dock)
                where T : UIElement
        {
            // The Dock value matters only once el is a child of a DockPanel; returning el allows
            // chaining.
            DockPanel.SetDock(el, dock);
            return el;
        }
        #endregion
        #endregion
    }
}
