/*
 * Prism event whose payload pairs a HudMenuLogical with a Point Delta, for subscribers reacting to
 * HUD menu moves.
 */
using ZenreVex.DataView;
using Microsoft.Practices.Prism.Events;
using System.Windows;

namespace ZenreVex.Hud
{
    public class HudMenuMoved : CompositePresentationEvent<HudMenuMovedEventArgs>
    {
    }
    public class HudMenuMovedEventArgs
    {
        public HudMenuLogical HudMenuLogical;
        public Point Delta;
    }
}
