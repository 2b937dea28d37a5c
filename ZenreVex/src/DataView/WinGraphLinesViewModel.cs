/*
 * Holds the graph's points and series visibility flags, and tracks which point the pointer is
 * nearest. HighlightPoint maps a horizontal position, expressed as a fraction of the graph width,
 * to a point and publishes it through HighlightedPoint with change notification. UnhighlightPoint
 * clears it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;

namespace ZenreVex.DataView
{
    public class WinGraphLinesViewModel : ObservableObject
    {
        public List<WinGraphPoint> Points { get; set; }

        public bool IsNetWonVisible { get; set; }
        public bool IsAllinEvVisible { get; set; }
        public bool IsWonAtSdVisible { get; set; }
        public bool IsWonWithoutSdVisible { get; set; }

        public WinGraphLinesViewModel(List<WinGraphPoint> points, bool isNetWonVisible, bool isAllinEvVisible, bool isWonAtSdVisible, bool isWonWithoutSdVisible)
        {
            Points = points;
            IsNetWonVisible = isNetWonVisible;
            IsAllinEvVisible = isAllinEvVisible;
            IsWonAtSdVisible = isWonAtSdVisible;
            IsWonWithoutSdVisible = isWonWithoutSdVisible;
        }

        /// <summary>
        /// Null means no point is highlighted; only this property raises change notification.
        /// </summary>
        private WinGraphPoint? highlightedPoint;
        public WinGraphPoint? HighlightedPoint
        {
            get => highlightedPoint;
            set
            {
                highlightedPoint = value;
                RaisePropertyChanged(nameof(HighlightedPoint));
            }
        }

        public void HighlightPoint(double pointX)
        {
            // Points must be non-null here.
            if(Points.Count == 0) return;
            if (Points.Count == 1 || pointX <= 0)
            {
                HighlightedPoint = Points[0];
                return;
            }

            // Positions at or beyond either end clamp to the first or last point without
            // searching.
            if (pointX >= 1)
            {
                HighlightedPoint = Points.Last();
                return;
            }

            var closest = double.MaxValue;

            // Stops when distance starts growing, which presumes points ordered by X; for X 0,
            // 0.5, 1 and pointX 0.6, distances 0.6, 0.1, 0.4 give Points[1]. Equal distances keep
            // searching, so 0.25 also yields Points[1].
            for (var i = 0; i < Points.Count; i++)
            {
                var dist = Math.Abs(Points[i].X - pointX);
                if (dist > closest)
                {
                    HighlightedPoint = Points[i - 1];
                    return;
                }
                else
                {
                    closest = dist;
                }
            }

            // Reached when distance never grew, meaning the last point was closest.
            HighlightedPoint = Points.Last();
        }
        
        public void UnhighlightPoint()
        {
            HighlightedPoint = null;
        }
    }
}
