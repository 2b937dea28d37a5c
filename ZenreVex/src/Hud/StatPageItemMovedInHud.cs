/*
 * Prism event whose payload pairs a StatPageItemViewLogical with a Point Delta, for subscribers
 * reacting to a stat page item moving in the HUD.
 */
using ZenreVex.DataView;
using Microsoft.Practices.Prism.Events;
using System.Windows;

namespace ZenreVex.Hud
{
    public class StatPageItemMovedInHud : CompositePresentationEvent<StatPageItemMovedInHudEventArgs>
    {
    }
    public class StatPageItemMovedInHudEventArgs
    {
        public ZenreVex.DataView.StatPageItemViewLogical StatPageItemViewLogical;
        public Point Delta;
    }
}
