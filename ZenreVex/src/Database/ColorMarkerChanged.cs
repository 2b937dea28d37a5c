/*
 * Prism aggregator event whose subscribers receive a PlayerColorMarker payload.
 */
using ZenreVex.Model;

namespace ZenreVex.Database
{
    public class ColorMarkerChanged: Microsoft.Practices.Prism.Events.CompositePresentationEvent<PlayerColorMarker> { }
}
