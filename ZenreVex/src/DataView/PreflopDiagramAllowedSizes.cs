/*
 * Holds the fixed set of square preflop diagram sizes and answers lookups over it: by Id,
 * smallest, largest, the neighbour one step up or down from a given edge, and the nearest edge.
 * The table is built once in the static constructor and ordered by Edge, so list position follows
 * edge length, not Id; Id 8 (edge 78) sits between Ids 2 and 3. The neighbour and minimum lookups
 * depend on that ascending order.
 */
using Common;
using ZenreVex.Model;
using ZenreVex.Config;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataView
{
    public static class PreflopDiagramAllowedSizes
    {
        /// <summary>
        /// Read directly by other types, such as the brush provider, which builds one brush per
        /// entry.
        /// </summary>
        public static List<PreflopDiagramSize> Sizes;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static PreflopDiagramAllowedSizes()
        {
            Sizes = new List<PreflopDiagramSize>
            {
                new PreflopDiagramSize { Id = 1, Edge = 26.0, ShowCardMarkers = false, ShowGridLines = true, MarginBetwwenCells = false},
                new PreflopDiagramSize { Id = 2, Edge = 52.0, ShowCardMarkers = false, ShowGridLines = true, MarginBetwwenCells = false},
                new PreflopDiagramSize { Id = 8, Edge = 78.0, ShowCardMarkers = false, ShowGridLines = true, MarginBetwwenCells = false, CornerRadius = 4.0},
                new PreflopDiagramSize { Id = 3, Edge = 104.0, ShowCardMarkers = true, ShowGridLines = true},
                new PreflopDiagramSize { Id = 4, Edge = 156.0, ShowCardMarkers = true, ShowGridLines = false},
                new PreflopDiagramSize { Id = 5, Edge = 208.0, ShowCardMarkers = false, ShowGridLines = false, ShowCellAbbreviations = true, CellAbbrFontSize = 9.0},
                new PreflopDiagramSize { Id = 6, Edge = 312.0, ShowCardMarkers = false, ShowGridLines = false, ShowCellAbbreviations = true, CellAbbrFontSize = 14.0, CornerRadius = 3.0},
                new PreflopDiagramSize { Id = 7, Edge = 390.0, ShowCardMarkers = false, ShowGridLines = false, ShowCellAbbreviations = true, CellAbbrFontSize = 14.0, AbbreviationFontWeight = System.Windows.FontWeights.SemiBold, ShowHandsCounts = true, CornerRadius = 4.0},
                new PreflopDiagramSize { Id = 9, Edge = 468.0, ShowCardMarkers = false, ShowGridLines = false, ShowCellAbbreviations = true, CellAbbrFontSize = 19.0, AbbreviationFontWeight = System.Windows.FontWeights.SemiBold, HandsCountFontSizeReduced = 12.0, ShowHandsCounts = true, CornerRadius = 5.0}
            };
            Sizes.SortBy(x => x.Edge);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PreflopDiagramSize GetPreflopDiagramSize(int id)
        {
            // Returns null for an Id not in the table; for example, Id 8 gives the 78 entry.
            return Sizes.FirstOrDefault(x => x.Id == id);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PreflopDiagramSize GetMaxSize()
        {
            // Chooses by Edge, so with the current table this is the 468 entry (Id 9), not the
            // highest Id.
            return Sizes.WithMaxValue(x => x.Edge);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PreflopDiagramSize GetMinSize()
        {
            // Relies on the ascending Edge order, so this is the 26 entry (Id 1).
            return Sizes[0];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PreflopDiagramSize GetNextSizeByEdge(double edge)
        {
            // Edges are matched within 1e-06. An edge not in the table makes FindIndex return -1,
            // so index becomes 0 and the smallest size is returned. For example, 78 is at index 2,
            // giving index 3, which is 104 (Id 3); 468 is at index 8, giving 9, which equals
            // Count, so the result is null.
            var index = Sizes.FindIndex(x => x.Edge.IsAlmostEqual(edge, 1e-06)) + 1;
            if (index < Sizes.Count)
                return Sizes[index];
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PreflopDiagramSize GetPreviosSizeByEdge(double edge)
        {
            // An unmatched edge gives -1 - 1 = -2, and the smallest edge 26 gives -1; both return
            // null. For example, 104 gives index 2, which is 78.
            var index = Sizes.FindIndex(x => x.Edge.IsAlmostEqual(edge, 1e-06)) - 1;
            if (index >= 0)
                return Sizes[index];
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PreflopDiagramSize GetNearestSize(double edge)
        {
            // Picks the entry whose Edge is closest in absolute difference; for example, 100 gives
            // 104 (distance 4) rather than 78 (distance 22).
            return Sizes.WithMinValue(x => Math.Abs(edge - x.Edge));
        }
    }
}
