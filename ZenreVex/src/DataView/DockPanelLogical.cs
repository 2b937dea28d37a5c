/*
 * Builds a WPF DockPanel as the root view, and AddChild appends each child to that panel's
 * Children in call order, so rootView must be a DockPanel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataView
{
    public class DockPanelLogical : FrameworkElementLogical
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement GetRootView()
        {
            return new DockPanel();
        }

        /// <summary>
        /// Adds the child to rootView, the DockPanel that GetRootView makes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            (rootView as DockPanel).Children.Add(child);
        }
    }
}
