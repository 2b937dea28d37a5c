using System.Collections.Generic;
using System.Windows;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Points of one graph line with its colour.
    /// </summary>
    public class GraphLineData
    {
        public List<Point> Points;
        public string Brush;
    }

    /// <summary>
    /// A titled mark at a relative X of the graph.
    /// </summary>
    public class GraphLineMarker
    {
        public double Offset;
        public string Title;
    }
}
