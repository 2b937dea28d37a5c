/*
 * Supplies a new, default WPF Window as the root view each time GetRootView is called.
 */
using System.Windows;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataView
{
    public class WindowLogical : FrameworkElementLogical
    {
        public double Left;
        public double Right;
        public bool IsTranparent;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FrameworkElement GetRootView()
        {
            return new Window();
        }
    }
}
