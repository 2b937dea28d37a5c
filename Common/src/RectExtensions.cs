/*
 * Extension methods on WPF's Rect for near-equality, containment and overlap tests, point
 * clamping, and deriving new rectangles. Rect is a value type, so every method returns a result
 * and leaves the caller's rectangle unchanged.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;

namespace Common
{
    public static class RectExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsAlmostEqual(this Rect rect, Rect rectToCompare, double deviation = 1E-05)
        {
            // Compares all four components with the double IsAlmostEqual extension and the same
            // deviation, so one component outside it gives false.
            if (rect.Y.IsAlmostEqual(rectToCompare.Y, deviation) && rect.X.IsAlmostEqual(rectToCompare.X, deviation)
                    && rect.Width.IsAlmostEqual(rectToCompare.Width, deviation)
                    && rect.Height.IsAlmostEqual(rectToCompare.Height, deviation))
                return true;
            return false;
        }
        /// <summary>True for a Rect that was never set (all zero).</summary>
        public static bool IsDefault(this Rect rect) => rect == default(Rect);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point Center(this Rect rect)
        {
            return new Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Rect Shift(this Rect rect, double dx, double dy)
        {
            return new Rect(rect.X + dx, rect.Y + dy, rect.Width, rect.Height);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsCoveredBy(this Rect rect, Rect coveringRect)
        {
            // Rect.Contains includes the edges, so a rectangle equal to coveringRect or sharing
            // its edges still counts as covered.
            if (coveringRect.Contains(rect.TopLeft) && coveringRect.Contains(rect.TopRight) &&
                coveringRect.Contains(rect.BottomLeft) && coveringRect.Contains(rect.BottomRight))
                return true;
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Rect GetIntersectionWith(this Rect rect, Rect rect1)
        {
            // Intersect changes only this local copy; with no overlap it becomes Rect.Empty, whose
            // width and height are negative infinity.
            rect.Intersect(rect1);
            return rect;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool OverlayedBy(this Rect rect, Rect rect1)
        {
            Rect inter = rect.GetIntersectionWith(rect1);
            // Both sizes must be strictly positive, so rectangles that only touch along an edge or
            // at a corner are not counted as overlapping.
            return inter.Width > 0 && inter.Height > 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Rect CloneRectangle(this Rect rect)
        {
            return new Rect(rect.X, rect.Y, rect.Width, rect.Height);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Point GetNearestPointTo(
            this Rect rect,
            Point point)
        {
            //find the closest point by adjust point to the rectangle
            double x, y;

            // Each axis is clamped separately into [X, X+Width] and [Y, Y+Height], and a point
            // inside comes back unchanged. Example: rect (0,0,10,10) and point (15,-3) give
            // (10,0).
            x = point.X;
            if (x <= rect.X)
                x = rect.X;
            else if (x >= rect.X + rect.Width)
                x = rect.X + rect.Width;

            y = point.Y;
            if (y <= rect.Y)
                y = rect.Y;
            else if (y >= rect.Y + rect.Height)
                y = rect.Y + rect.Height;

            return new Point(x, y);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Rect Scale(this Rect rect, double scaleX, double scaleY)
        {
            return new Rect(rect.X * scaleX, rect.Y * scaleY, rect.Width * scaleX, rect.Height * scaleY);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Rect SubsctractMargin(this Rect rect, double margin)
        {
            // Example: (0,0,10,10) with margin 2 gives (2,2,6,6). A margin over half the width or
            // height gives a negative size, which the constructor rejects.
            return new Rect(rect.X + margin, rect.Y + margin, rect.Width - 2 * margin, rect.Height - 2 * margin);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Rect ExtentTop(this Rect rect, double delta)
        {
            // Moves the top edge up by delta and keeps the bottom fixed, so (0,10,5,5) with delta
            // 3 gives (0,7,5,8).
            return new Rect(rect.X, rect.Y - delta, rect.Width, rect.Height + delta);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Rect Rounded(this Rect rect, int digit = 0)
        {
            return new Rect(rect.X.Rounded(digit), rect.Y.Rounded(digit), rect.Width.Rounded(digit), rect.Height.Rounded(digit));
        }
    }
}
