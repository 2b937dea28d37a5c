using Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    //http://stackoverflow.com/questions/10063566/is-there-any-way-to-stack-elements-in-wpf-grid-or-somewhere-even-better
    public class StackingGrid : Grid
    {
        /// <summary>
        /// Children are measured with infinite space, so each reports its natural size and the row
        /// and column sizes the grid defines are ignored.
        /// </summary>
        protected override Size MeasureOverride(Size constraint)
        {
            // Rebuilt on every measure pass; ArrangeOverride reads this matrix, so arrange must
            // follow a measure of the same children and definitions.
            _childGrid = new List<UIElement>[Math.Max(1, RowDefinitions.Count)][];

            Size result = new Size();
            for (int r = 0; r < _childGrid.Length; r++)
                _childGrid[r] = new List<UIElement>[Math.Max(1, ColumnDefinitions.Count)];

            //Measure children, put in grid matrix
            Size infinity = new Size(double.PositiveInfinity, double.PositiveInfinity);
            foreach (UIElement child in Children)
            {
                child.Measure(infinity);

                // A row or column index beyond the defined ones is clamped to the last, so such
                // children stack into the final cell.
                int r = GetRow(child);
                if (r >= _childGrid.Length)
                    r = _childGrid.Length - 1;

                int c = GetColumn(child);
                if (c >= _childGrid[r].Length)
                    c = _childGrid[r].Length - 1;

                List<UIElement> list = _childGrid[r][c];
                if (list != null)
                    list.Add(child);
                else
                    _childGrid[r][c] = new List<UIElement> { child };
            }

            //Find row max sizes.
            for (int r = 0; r < _childGrid.Length; r++)
            {
                Size rowDesiredSize = new Size();
                for (int c = 0; c < _childGrid[r].Length; c++)
                {
                    List<UIElement> list = _childGrid[r][c];
                    if (list == null)
                        continue;

                    // Width adds every child of each cell while height keeps the tallest. For
                    // cells with children of widths 40 and 60 the row asks for 100.
                    rowDesiredSize.Width += list.Sum(x => x.DesiredSize.Width);
                    rowDesiredSize.Height = Math.Max(rowDesiredSize.Height, list.MaxOrDefault(x => x.DesiredSize.Height));
                }

                // The grid is as wide as its widest row and as tall as all rows together.
                result.Width = Math.Max(result.Width, rowDesiredSize.Width);
                result.Height += rowDesiredSize.Height;
            }

            //Done.
            return result;
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            double currentY = 0;
            double maxX = 0;

            for (int r = 0; r < _childGrid.Length; r++)
            {
                // All children of the row in column order, then insertion order; each is laid out
                // side by side, as in measure.
                IEnumerable<UIElement> childrenYSet = _childGrid[r].NotNull().SelectMany(x => x).NotNull();
                Size rowSize = new Size(0, childrenYSet.MaxOrDefault(x => x.DesiredSize.Height));

                //Skip empty row
                if (rowSize.Height <= 0)
                    continue;

                //Make arrangements
                foreach (UIElement child in childrenYSet)
                {
                    // Every child in the row gets the full row height; the x offset grows by each
                    // child's own desired width.
                    child.Arrange(new Rect(rowSize.Width, currentY, child.DesiredSize.Width, rowSize.Height));
                    rowSize.Width += child.DesiredSize.Width;
                }

                //Update vertical offset and max x.
                currentY += rowSize.Height;
                maxX = Math.Max(maxX, rowSize.Width);
            }

            // The returned size is the content extent, not arrangeSize, so the grid may report
            // more or less than it was given.
            return new Size(maxX, currentY);
        }

        private List<UIElement>[][] _childGrid;
    }
}
