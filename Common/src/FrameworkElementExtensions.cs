/*
 * Fluent WPF layout helpers. Most of them set margin, padding, max height or alignment on an
 * element and return that same element typed as T, so calls can be chained when building UI in
 * code. The two FindChild overloads walk the visual tree depth-first to find a descendant by name
 * or by type. ShiftMargin builds on WithMargin, and the Point overload builds on the offset
 * overload.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
namespace Common {
    public static class FrameworkElementExtensions {
        #region // withMargin/shiftMargin/padding
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T WithMargin<T>(this T el, double left = 6, double top = 0, double right = 0, double bottom = 0) where T:FrameworkElement {
            el.Margin = new Thickness(left, top, right, bottom);
            return el;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShiftMargin(this FrameworkElement el, double dx, double dy) {            
            el.WithMargin(el.Margin.Left + dx, el.Margin.Top + dy, el.Margin.Right, el.Margin.Bottom);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ShiftMargin(this FrameworkElement el, Point p) {
            el.ShiftMargin(p.X, p.Y);
        }
        #endregion
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T Align<T>(this T el, bool left = true, bool top = true, bool right = false, bool bottom = false) where T : FrameworkElement {
            el.VerticalAlignment = top ? VerticalAlignment.Top : VerticalAlignment.Bottom;
            el.HorizontalAlignment = left ? HorizontalAlignment.Left : HorizontalAlignment.Right;
            return el;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T AlignToLeft<T>(this T el) where T : FrameworkElement {
            el.HorizontalAlignment = HorizontalAlignment.Left;
            return el;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T AlignLeftCenter<T>(this T el) where T : FrameworkElement {
            el.VerticalAlignment = VerticalAlignment.Center;
            el.HorizontalAlignment = HorizontalAlignment.Left;
            return el;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T AlignLeftBottom<T>(this T el) where T : FrameworkElement {
            // A null element is passed through as null instead of throwing, so a chain on a
            // missing element continues; AlignLeftTop, AlignRightCenter and AlignRightTop use the
            // same guard.
            if (el == null) return null;
            el.VerticalAlignment = VerticalAlignment.Bottom;
            el.HorizontalAlignment = HorizontalAlignment.Left;
            return el;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T AlignLeftTop<T>(this T el) where T : FrameworkElement {
            if (el == null) return null;
            el.VerticalAlignment = VerticalAlignment.Top;
            el.HorizontalAlignment = HorizontalAlignment.Left;
            return el;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T AlignRightCenter<T>(this T el) where T : FrameworkElement {
            if(el == null) return null;
            el.VerticalAlignment = VerticalAlignment.Center;
            el.HorizontalAlignment = HorizontalAlignment.Right;
            return el;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T AlignRightTop<T>(this T el) where T : FrameworkElement {
            if(el == null) return null;
            el.VerticalAlignment = VerticalAlignment.Top;
            el.HorizontalAlignment = HorizontalAlignment.Right;
            return el;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T AlignToCenter<T>(this T el) where T : FrameworkElement {
            el.VerticalAlignment = VerticalAlignment.Center;
            el.HorizontalAlignment = HorizontalAlignment.Center;
            return el;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T AlignToStretchCenter<T>(this T el) where T : FrameworkElement
        {
            el.VerticalAlignment = VerticalAlignment.Center;
            // Stretch fills the width the parent offers, while Center keeps the element's natural
            // height in the middle.
            el.HorizontalAlignment = HorizontalAlignment.Stretch;
            return el;
        }
        /// <summary>
        /// Searches depth-first by Name, testing the starting element itself and then each visual
        /// child in index order, and returns the first match; a null or empty name, or no match,
        /// gives null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DependencyObject FindChild(this DependencyObject parent, string name) {

            // confirm parent and name are valid.
            if (parent == null || string.IsNullOrEmpty(name)) return null;
            if (parent is FrameworkElement && (parent as FrameworkElement).Name == name)  return parent;
            DependencyObject result = null;
            // ApplyTemplate builds a templated control's visual children if they don't exist yet,
            // so an element that hasn't been laid out still exposes its template parts to
            // GetChildrenCount.
            if (parent is FrameworkElement) {
                (parent as FrameworkElement).ApplyTemplate();
            }
            for (int i = 0, count = VisualTreeHelper.GetChildrenCount(parent); i < count; i++) {
                result = FindChild(VisualTreeHelper.GetChild(parent, i), name);
                // Stops at the first subtree that yields a match, so later siblings are never
                // visited.
                if (result != null) break;
            }
            return result;
        }
        /// <summary>
        /// Walks the tree the same way as the name search but matches by type; because "is T" also
        /// accepts subclasses, asking for FrameworkElement returns the starting element if it is
        /// one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T FindChild<T>(this DependencyObject parent) where T : DependencyObject {
            if (parent == null) return null;
            if (parent is T ) return (parent as T);
            DependencyObject result = null;
            if (parent is FrameworkElement) {
                (parent as FrameworkElement).ApplyTemplate();
            }
            for (int i = 0, count = VisualTreeHelper.GetChildrenCount(parent); i < count; i++) {
                result = FindChild<T>(VisualTreeHelper.GetChild(parent, i));
                if (result != null) break;
            }
            return result as T;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T WithMaxHeight<T>(this T el, double maxHeight) where T : FrameworkElement {
            el.MaxHeight = maxHeight;
            return el;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T WithPadding<T>(this T el, double left, double top = 0, double right = 0, double bottom = 0) where T : Control {
            el.Padding = new Thickness(left, top, right, bottom);
            return el;
        }
        
    }
}
