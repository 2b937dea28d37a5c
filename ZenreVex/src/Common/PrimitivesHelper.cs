/*
 * Builds filled right-triangle polygons that fit inside an edge-by-edge square.
 */
#region

using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

#endregion

namespace ZenreVex.Common
{
    public class PrimitivesHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Polygon CreateTriangleDown(double edge, Brush fill)
        {
            // With edge 10 the vertices are (0,0), (10,10) and (0,10): the lower-left half of the
            // square, because WPF's y axis points down.
            return new Polygon
            {
                Points = new PointCollection {new Point(0, 0), new Point(edge, edge), new Point(0, edge)},
                Fill = fill
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Polygon CreateTriangleUp(double edge, Brush fill)
        {
            // With edge 10 the vertices are (0,0), (10,0) and (10,10): the upper-right half,
            // sharing the same diagonal.
            return new Polygon
            {
                Points = new PointCollection {new Point(0, 0), new Point(edge, 0), new Point(edge, edge)},
                Fill = fill
            };
        }
    }
}
