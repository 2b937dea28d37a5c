/*
 * Turns a drag on one of eight resize thumbs into position and size changes for the element being
 * resized. The thumb's alignment decides which components move. A thumb on the left or top edge
 * shifts that coordinate and takes the same amount off the size, so the opposite edge stays in
 * place. A right or bottom thumb only grows or shrinks the size.
 */
using System;
using System.Windows;

namespace ZenreVex.Common
{
    public class ResizingHelper
    {
        public static DeltaSize GetShiftDeltaSize(double shiftX, double shiftY, HorizontalAlignment thumbHorizontalAlignment, VerticalAlignment thumbVerticalAlightment)
        {
            // For the top-left thumb, a drag of (10, -5) gives (10, -5, -10, 5): the origin moves
            // right and up, the width shrinks by 10 and the height grows by 5.
            if (thumbHorizontalAlignment == HorizontalAlignment.Left && thumbVerticalAlightment == VerticalAlignment.Top)
            {
                return new DeltaSize(shiftX, shiftY, -shiftX, -shiftY);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Center && thumbVerticalAlightment == VerticalAlignment.Top)
            {
                return new DeltaSize(0, shiftY, 0, -shiftY);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Right && thumbVerticalAlightment == VerticalAlignment.Top)
            {
                return new DeltaSize(0, shiftY, shiftX, -shiftY);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Right && thumbVerticalAlightment == VerticalAlignment.Center)
            {
                return new DeltaSize(0, 0, shiftX, 0);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Right && thumbVerticalAlightment == VerticalAlignment.Bottom)
            {
                return new DeltaSize(0, 0, shiftX, shiftY);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Center && thumbVerticalAlightment == VerticalAlignment.Bottom)
            {
                return new DeltaSize(0, 0, 0, shiftY);
            }

            else if (thumbHorizontalAlignment == HorizontalAlignment.Left && thumbVerticalAlightment == VerticalAlignment.Bottom)
            {
                return new DeltaSize(shiftX, 0, -shiftX, shiftY);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Left && thumbVerticalAlightment == VerticalAlignment.Center)
            {
                return new DeltaSize(shiftX, 0, -shiftX, 0);
            }

            // Reached for Center/Center and for any Stretch alignment, since no case above handles
            // them.
            throw new ArgumentException( "GetShiftDeltaSize");
        }
    }
}
