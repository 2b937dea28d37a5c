/*
 * Pre-builds bitmap-cached brushes for every preflop diagram size, keyed by size Id, so a diagram
 * can paint from a cached view instead of building it each time. The static constructor walks the
 * size table, which runs that table's own initialisation first. Each size gets a background brush;
 * only sizes that show cell abbreviations get a foreground brush.
 */
using Common;
using ZenreVex.Poker;
using HandEvaluator;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Media;
using ZenreVex.Config;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public class PreflopDiagramBrushProvider
    {
        /// <summary>
        /// Keyed by size Id; Dictionary.Add would throw if two sizes shared an Id.
        /// </summary>
        public static Dictionary<int, BitmapCacheBrush> Backgrounds;
        public static Dictionary<int, BitmapCacheBrush> Foregrounds;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static PreflopDiagramBrushProvider()
        {
            Backgrounds = new Dictionary<int, BitmapCacheBrush>();
            Foregrounds = new Dictionary<int, BitmapCacheBrush>();

            foreach (var item in PreflopDiagramAllowedSizes.Sizes)
            {
                // The background view is fixed to a square of Edge by Edge and snaps to device
                // pixels, in both its own cache and the brush cache.
                Backgrounds.Add(item.Id, new BitmapCacheBrush
                {
                    Target = new PreflopDiagramBackgroundView(item)
                    {
                        Width = item.Edge,
                        Height = item.Edge,
                        CacheMode = new BitmapCache { SnapsToDevicePixels = true },
                    },
                    BitmapCache = new BitmapCache { SnapsToDevicePixels = true },
                });

                // With the current table, only Ids 5, 6, 7 and 9 get a foreground.
                if (item.ShowCellAbbreviations)
                {
                    // Unlike the background, the foreground view gets no explicit size and does
                    // not snap to device pixels.
                    Foregrounds.Add(item.Id, new BitmapCacheBrush
                    {
                        Target = new PreflopDiagramForegroundView(item)
                        {
                            CacheMode = new BitmapCache { SnapsToDevicePixels = false }
                        },
                        BitmapCache = new BitmapCache { SnapsToDevicePixels = false },
                    });
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BitmapCacheBrush GetBackgroundBrush(int sizeId)
        {
            // Throws KeyNotFoundException for an Id that has no entry.
            return Backgrounds[sizeId];
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static BitmapCacheBrush GetForegroundBrush(int sizeId)
        {
            // Returns null instead of throwing for sizes without abbreviations, such as Ids 1 to 4
            // and 8.
            if (Foregrounds.ContainsKey(sizeId))
                return Foregrounds[sizeId];
            return null;
        }
    }
}
