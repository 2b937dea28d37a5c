/*
 * Builds a WPF TabItem titled with Header, so Header must be set first; AddChild sets the tab's
 * Content, replacing any earlier child, and rootView must be a TabItem.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
    public class TabItemLogical : FrameworkElementLogical
    {
        public string Header;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement GetRootView()
        {
            return new TabItem { Header = Header };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void AddChild(FrameworkElement rootView, FrameworkElement child)
        {
            ((TabItem)rootView).Content = child;
        }
    }
}
