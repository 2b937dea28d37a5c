/*
 * Lazily builds and caches frozen geometries for split preflop cells as static, shared state.
 * Entries are keyed first by the diagram edge, truncated to int, and then by the cell index
 * Row*13+Column in a 169-slot array. Three shapes are provided: a lower-left raise triangle, an
 * upper-right call triangle, and that call triangle united with a clipped circle. Each shape is
 * built at the origin and then placed on its cell with a TranslateTransform.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace ZenreVex.DataView
{
    public class PreflopDiagramGeomertiesCache
    {
        public static Dictionary<int, Geometry[]> RaiseTriangles;
        public static Dictionary<int, Geometry[]> CallTriangles;
        public static Dictionary<int, Geometry[]> CallTringlesWithEllipse;

        public static Geometry GetRaiseTriangle(PreflopDiagramCellRenderData cell)
        {
            return GetGeometry(cell, RaiseTriangles, CreateRaiseTriangle);
        }

        public static Geometry GetCallTriangle(PreflopDiagramCellRenderData cell)
        {
            return GetGeometry(cell, CallTriangles, CreateCallTriangle);
        }

        public static Geometry GetCallTriangleWithEllipse(PreflopDiagramCellRenderData cell)
        {
            return GetGeometry(cell, CallTringlesWithEllipse, CreateCallWithEllipseGeometry);
        }

        private static Geometry GetGeometry(PreflopDiagramCellRenderData a, Dictionary<int, Geometry[]> dic, Func<double, int, int, Geometry> createGeometryFunc)
        {
            // For example, row 2 and column 5 give index 31; with 13 rows and 13 columns the index
            // range is 0 to 168.
            int i = a.Row * 13 + a.Column;

            Geometry[] geos;
            // The cast truncates, so edges of 260.2 and 260.9 share one array, and each slot keeps
            // the geometry built from the CellEdge of the first cell that requested it.
            if (!dic.TryGetValue((int) a.Size.Edge, out geos))
            {
                geos = new Geometry[169];
                dic.Add((int) a.Size.Edge, geos);
            }

            Geometry geometry = geos[i];

            if (geometry == null)
            {
                // Each shape is built once per edge and cell; later requests return the same
                // instance.
                geometry = createGeometryFunc(a.CellEdge, a.Column, a.Row);
                geos[i] = geometry;
            }

            return geometry;
        }

        static PreflopDiagramGeomertiesCache()
        {
            RaiseTriangles = new Dictionary<int, Geometry[]>();
            CallTriangles = new Dictionary<int, Geometry[]>();
            CallTringlesWithEllipse = new Dictionary<int, Geometry[]>();
        }

        /// <summary>
        /// The closed figure runs through (0,0), (0,e) and (e,e), covering the half of the cell
        /// below the top-left to bottom-right diagonal.
        /// </summary>
        public static Geometry CreateRaiseTriangle(double cellEdge, int column, int row)
        {
            var l1 = new LineSegment(new Point(0, cellEdge), true);
            var l2 = new LineSegment(new Point(cellEdge, cellEdge), true);

            PathGeometry triangle = new PathGeometry(new[] { new PathFigure(new Point(0, 0), new PathSegment[] { l1, l2 }, true) });

            Translate(triangle, cellEdge, column, row);
            // Freezing makes the cached instance unmodifiable from then on.
            triangle.Freeze();

            return triangle;
        }

        /// <summary>
        /// The closed figure runs through (0,0), (e,0) and (e,e), covering the half above the same
        /// diagonal.
        /// </summary>
        public static Geometry CreateCallTriangle(double cellEdge, int column, int row)
        {
            var l1 = new LineSegment(new Point(cellEdge, 0), true);
            var l2 = new LineSegment(new Point(cellEdge, cellEdge), true);

            PathGeometry triangle = new PathGeometry(new[] { new PathFigure(new Point(0, 0), new PathSegment[] { l1, l2}, true) });

            Translate(triangle, cellEdge, column, row);
            triangle.Freeze();

            return triangle;
        }

        /// <summary>
        /// For e=30 the radius is 10 and the centre is (25,25). The circle is intersected with the
        /// lower-right quarter (15 to 30), which cuts it at the cell's right and bottom edges. The
        /// inner triangle is built at the origin so that only the combined shape is translated.
        /// </summary>
        public static Geometry CreateCallWithEllipseGeometry(double cellEdge, int column, int row)
        {
            double radius = cellEdge/3;
            var ellipseForFullDoubleCell = new EllipseGeometry(new Point(cellEdge/2 + radius, cellEdge/2 + radius), radius, radius);
            var rectangleClipGeo = new RectangleGeometry(new Rect(cellEdge / 2, cellEdge / 2, cellEdge / 2, cellEdge / 2));
            var clipEllipseForFullDoubleCell = new CombinedGeometry(GeometryCombineMode.Intersect, ellipseForFullDoubleCell, rectangleClipGeo);
            var callWithEllipse = new CombinedGeometry(GeometryCombineMode.Union, clipEllipseForFullDoubleCell, CreateCallTriangle(cellEdge, 0, 0));
            Translate(callWithEllipse, cellEdge, column, row);
            callWithEllipse.Freeze();

            return callWithEllipse;
        }

        /// <summary>
        /// Replaces any existing Transform on the geometry and returns the same instance.
        /// </summary>
        public static Geometry Translate(Geometry geo, double cellEdge, int column, int row)
        {
            geo.Transform = new TranslateTransform(cellEdge * column, cellEdge * row);
            return geo;
        }
    }
}
