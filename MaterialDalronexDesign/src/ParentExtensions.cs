using System;
using System.Windows;
using System.Windows.Media;

namespace MaterialDalronexDesign
{
    /// <summary>
    /// Walks up from an element (not counting it) and tells whether an ancestor matches before
    /// the walk reaches stop; stop itself and anything above it are not tested.
    /// </summary>
    public static class ParentExtensions
    {
        public static bool ContainsLogicalParentUntil(this UIElement el, UIElement stop, Func<DependencyObject, bool> predicate)
        {
            return ContainsUntil(LogicalTreeHelper.GetParent(el), stop, predicate, LogicalTreeHelper.GetParent);
        }

        public static bool ContainsParentUntil(this UIElement el, UIElement stop, Func<DependencyObject, bool> predicate)
        {
            return ContainsUntil(VisualTreeHelper.GetParent(el), stop, predicate, VisualTreeHelper.GetParent);
        }

        private static bool ContainsUntil(DependencyObject parent, UIElement stop, Func<DependencyObject, bool> predicate, Func<DependencyObject, DependencyObject> getParent)
        {
            for (; parent != null && parent != stop; parent = getParent(parent))
                if (predicate(parent))
                    return true;
            return false;
        }
    }
}
