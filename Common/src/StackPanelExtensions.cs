/*
 * Fluent helpers for filling a WPF StackPanel in code. Each one adds an element to the panel's
 * Children and returns either the panel or the new element, so calls can be chained.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace Common
{
    public static class StackPanelExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static StackPanel WithChildren(this StackPanel sp, params object[] pars)
        {
            // Each item is cast to UIElement, so an argument that is not a UIElement throws
            // InvalidCastException.
            foreach (object p in pars.NotNull())
                sp.Children.Add((UIElement)p);
            return sp;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static StackPanel AddHorizontalStackPanel(this StackPanel sp)
        {
            // Returns the new inner panel rather than sp, so chained calls that follow add to the
            // horizontal row.
            StackPanel result = new StackPanel { Orientation = Orientation.Horizontal };
            sp.Children.Add(result);
            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T AddChild<T>(this StackPanel sp, T child)
            where T : UIElement
        {
            sp.Children.Add(child);
            return child;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TextBlock AddTextBlock(this StackPanel sp, string text)
        {
            TextBlock result = new TextBlock { Text = text };
            sp.Children.Add(result);
            return result;
        }
    }
}
