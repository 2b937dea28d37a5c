/*
 * Two WPF layout panels. SimpleGrid places every child on the same rectangle. StatsPagePanel
 * measures each child at its natural size, puts all of them at the origin as ElementSlot entries,
 * then keeps pushing overlapping pairs right or down until no two bounds intersect, and reports
 * the extent of the result as its size. ArrangeOverride only replays the Slots computed by the
 * last MeasureOverride, so it depends on measure running first. Slots must be assigned before the
 * first measure, since MeasureOverride clears it but never creates it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;

namespace ZenreVex.Common
{
    public class SimpleGrid : Panel
    {
        protected override Size MeasureOverride(Size availableSize)
        {
            // Width and height are maximised separately, so children of 100x20 and 40x60 give
            // 100x60.
            Size maxSize = new Size();
            foreach (UIElement child in InternalChildren)
            {
                child.Measure(availableSize);

                var size = child.DesiredSize;
                maxSize.Height = Math.Max(size.Height, maxSize.Height);
                size = child.DesiredSize;
                maxSize.Width = Math.Max(size.Width, maxSize.Width);
            }

            return maxSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (UIElement child in InternalChildren)
                child.Arrange(new Rect(finalSize));

            return finalSize;
        }
    }

    public class StatsPagePanel : Panel
    {
        public double MinGapBetweenElements
        {
            get { return (double)GetValue(MinGapBetweenElementsProperty); }
            set { SetValue(MinGapBetweenElementsProperty, value); }
        }

        public static readonly DependencyProperty MinGapBetweenElementsProperty = DependencyProperty.Register(
            "MinGapBetweenElements", typeof(double), typeof(StatsPagePanel), new PropertyMetadata(2.0));

        public List<ElementSlot> Slots;

        protected override Size MeasureOverride(Size availableSize)
        {
            Slots.Clear();

            // Infinite space lets each child report its natural size, unaffected by the panel.
            var src = new Size(double.PositiveInfinity, double.PositiveInfinity);
            foreach (FrameworkElement child in Children)
            {
                child.Measure(src);
                // All slots start at the origin, so at first every pair intersects.
                Slots.Add(new ElementSlot { Element = child, Bounds = new Rect(child.DesiredSize) });
            }

            ArrangeRectangles(Slots);

            if (Slots.Count == 0)
                return new Size();

            // The desired size reaches the right-most and bottom-most edges after separation.
            return new Size(
                Slots.Max(x => x.Bounds.X + x.Bounds.Width),
                Slots.Max(x => x.Bounds.Y + x.Bounds.Height));
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            foreach (var slot in Slots)
            {
                slot.Element.Arrange(new Rect(
                    slot.Bounds.X - slot.Element.Margin.Left,
                    slot.Bounds.Y - slot.Element.Margin.Top,
                    slot.Bounds.Width + slot.Element.Margin.Left,
                    slot.Bounds.Height + slot.Element.Margin.Top));
            }

            return finalSize;
        }

        #region Arrange elements algorithm

        /// <summary>
        /// Moves made earlier in a pass change the bounds that later pairs in the same pass are
        /// separated from, so pairs are found again after each pass until none remain.
        /// </summary>
        private void ArrangeRectangles(List<ElementSlot> slots)
        {
            // Checks intersecting pairs
            var intersectingPairs = GetIntersectingPairs(slots);

            // Loop until we dont have any intersecting pairs
            while (intersectingPairs.Count > 0)
            {
                foreach (var pair in intersectingPairs)
                    SeparatePair(pair);

                // Checks for pairs again
                intersectingPairs = GetIntersectingPairs(slots);
            }
        }

        private List<IntersectingPair> GetIntersectingPairs(List<ElementSlot> slots)
        {
            var intersectingPairs = new List<IntersectingPair>();
            for (int a = 0; a < slots.Count; a++)
            {
                ElementSlot slotA = slots[a];
                // Starting b at a + 1 visits each unordered pair once, so n slots need n(n-1)/2
                // checks.
                for (int b = a + 1; b < slots.Count; b++)
                {
                    if (slots[b].Bounds.IntersectsWith(slotA.Bounds))
                        intersectingPairs.Add(new IntersectingPair
                        {
                            Slots = new List<ElementSlot>
                            {
                                slotA,
                                slots[b]
                            }
                        });
                }
            }

            return intersectingPairs;
        }

        private void SeparatePair(IntersectingPair pair)
        {
            var movingVector = GetMinGapVector(pair.Slots[0], pair.Slots[1]);

            // Only one slot of the pair moves, and because ElementSlot is a class the change shows
            // up in Slots.
            movingVector.Slot.Bounds = movingVector.Slot.Bounds.Shift(movingVector.Vector.X, movingVector.Vector.Y);
        }

        /// <summary>
        /// Builds two candidate moves, nA past nB and nB past nA, each to the right or down
        /// depending on where the intersection starts relative to the other rectangle, and returns
        /// the smaller one. For example, with A at (0,0,100,20), B at (0,0,40,60) and a gap of 2,
        /// both offsets are (0,0), so moving A right by 40+2=42 beats moving B right by 100+2=102.
        /// </summary>
        private MovingVector GetMinGapVector(ElementSlot nA, ElementSlot nB)
        {
            var intersection = nA.Bounds.GetIntersectionWith(nB.Bounds);
            var intersectionVectorA = new Vector(intersection.X - nA.Bounds.X, intersection.Y - nA.Bounds.Y);
            var intersectionVectorB = new Vector(intersection.X - nB.Bounds.X, intersection.Y - nB.Bounds.Y);
            var vectors = new List<MovingVector>();

            // Because the bounds overlap, each distance is positive, so slots only ever move right
            // or down.
            if (intersectionVectorB.X >= intersectionVectorB.Y)
            {
                vectors.Add(new MovingVector
                {
                    Slot = nA,
                    Vector = new Vector(nB.Bounds.Right - nA.Bounds.Left + MinGapBetweenElements, 0)
                });
            }
            else
            {
                vectors.Add(new MovingVector
                {
                    Slot = nA,
                    Vector = new Vector(0, nB.Bounds.Bottom - nA.Bounds.Top + MinGapBetweenElements)
                });
            }

            if (intersectionVectorA.X >= intersectionVectorA.Y)
            {
                vectors.Add(new MovingVector
                {
                    Slot = nB,
                    Vector = new Vector(nA.Bounds.Right - nB.Bounds.Left + MinGapBetweenElements, 0)
                });
            }
            else
            {
                vectors.Add(new MovingVector
                {
                    Slot = nB,
                    Vector = new Vector(0, nA.Bounds.Bottom - nB.Bounds.Top + MinGapBetweenElements)
                });
            }

            return vectors.WithMinValue(x => x.Vector.LengthSquared);
        }
        #endregion
    }

    /// <summary>
    /// Links a child to its working bounds during layout; Bounds is rewritten in place as slots are
    /// separated.
    /// </summary>
    public class ElementSlot
    {
        public FrameworkElement Element;
        public Rect Bounds;

        public override string ToString()
        {
            return Bounds.ToString();
        }
    }
    /// <summary>
    /// One candidate move: the slot to shift and by how much.
    /// </summary>
    public class MovingVector
    {
        public ElementSlot Slot;
        public Vector Vector;

        public override string ToString()
        {
            return $"{Vector.X},{Vector.Y}";
        }
    }
    /// <summary>
    /// GetIntersectingPairs always fills Slots with exactly two entries, which ToString relies on.
    /// </summary>
    public class IntersectingPair
    {
        public List<ElementSlot> Slots;

        public override string ToString()
        {
            return Slots[0].ToString() + " x " + Slots[1];
        }
    }
}
