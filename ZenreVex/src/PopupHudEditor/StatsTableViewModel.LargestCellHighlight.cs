/*
 * Queries a stats table's grid of cells and restyles them around a stored largest-cell style. A
 * cell is placed by its starting Row and Column and covers Column through Column + ColumnSpan - 1,
 * and likewise for rows. HighlightLargestCellsIfNeed scans rows for a cell whose style model
 * matches largestCellStyle and then calls HighlightLargestCell, which recomputes that style from a
 * group of cells and resets the rest to NormalCellStyle. GetCells(Rect) maps an area onto column
 * and row bounds and passes them to the index-based overload.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using ZenreVex.BackendBridge;
using ZenreVex.ClipboardUtils;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo;
using ZenreVex.Model;
using ZenreVex.Properties;
using Point = System.Windows.Point;
using Common;
using System.Windows;
using ZenreVex.DataGridUtility;
using Size = System.Windows.Size;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatsTableViewModel
    :
        ViewModelBase<StatsTable>,
        IDropReceiver<PostflopDiagramDragInfo>,
        IActualSizeObserver,
        IMultipleFiltersContainer,
        IMassCloneable,
        IKeyboardScope
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<StatsTableCellViewModel> GetCellsByColumn(int column)
        {
            // Matches only cells that start in this column; a cell spanning into it from an
            // earlier column is not returned.
            return Children.Where(x => x.Column == column).ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<StatsTableCellViewModel> GetCellsByRow(int row)
        {
            // Likewise only cells whose first row is row, not cells spanning down into it.
            return Children.Where(x => x.Row == row).ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<StatsTableCellViewModel> GetCellsInside(int minColumn, int maxColumn, int minRow, int maxRow)
        {
            // Bounds are inclusive and a cell must lie wholly inside: a cell at column 2 with
            // ColumnSpan 3 covers columns 2 to 4, so it is kept only when minColumn <= 2 and
            // maxColumn >= 4.
            return Children.Where(x => minColumn <= x.Column && x.Column + x.ColumnSpan - 1 <= maxColumn &&
                                       minRow <= x.Row && x.Row + x.RowSpan - 1 <= maxRow)
                .ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void HighlightLargestCell(StatsTableCellViewModel cell)
        {
            List<StatsTableCellViewModel> cellsToHighlight = new List<StatsTableCellViewModel>();

            // Collects one cell per merged group, skipping a cell when IsMergedWith reports it
            // merged with one already collected.
            ForEachCellWithSameStats(x =>
            {
                if (!cellsToHighlight.Exists(y => y.IsMergedWith(x)))
                    cellsToHighlight.Add(x);
            });
            
            // Max uses the cells' own ordering; the winner's DisplayOptions becomes the style
            // HighlightLargestCellsIfNeed compares against.
            largestCellStyle = cellsToHighlight.Max().DisplayOptions;

            // Collected cells keep their style; every other child is reset to NormalCellStyle.
            foreach (StatsTableCellViewModel otherCell in Children.Where(x => !cellsToHighlight.Contains(x)))
                ChangeCellStyle(otherCell, NormalCellStyle);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<StatsTableCellViewModel> GetTableNeighbours(StatsTableCellViewModel cell)
        {
            List<StatsTableCellViewModel> cells = new List<StatsTableCellViewModel>();

            // Finds at most one neighbour per side, aligned on the same starting row or column:
            // for a cell at column 3, row 1, ColumnSpan 2, the right neighbour must start at
            // column 5 in row 1.
            StatsTableCellViewModel left = Children.FirstOrDefault(x => x.Column + x.ColumnSpan == cell.Column && cell.Row == x.Row && x != cell);
            StatsTableCellViewModel top = Children.FirstOrDefault(x => x.Row + x.RowSpan == cell.Row && cell.Column == x.Column && x != cell);
            StatsTableCellViewModel right = Children.FirstOrDefault(x => x.Column == cell.Column + cell.ColumnSpan && cell.Row == x.Row && x != cell);
            StatsTableCellViewModel bottom = Children.FirstOrDefault(x => x.Row == cell.Row + cell.RowSpan && cell.Column == x.Column && x != cell);

            // Results come in left, top, right, bottom order, with missing sides left out.
            if (left != null)
                cells.Add(left);
            if (top != null)
                cells.Add(top);
            if (right != null)
                cells.Add(right);
            if (bottom != null)
                cells.Add(bottom);

            return cells;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void HighlightLargestCellsIfNeed()
        {
            int top = 0;
            // Walks row indices from 0 and stops at the first index where no cell starts, so a row
            // covered only by cells spanning down from above ends the scan.
            while (true)
            {
                // Only the first cell starting in each row is checked.
                StatsTableCellViewModel cell = Children.FirstOrDefault(x => x.Row == top);
                if (cell == null)
                    return;

                // largestCellStyle must already hold a style here, since its model is read on
                // every pass.
                if (cell.DisplayOptions.GetModel().EqualsByReflection(largestCellStyle.GetModel()))
                    HighlightLargestCell(cell);

                top++;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<StatsTableCellViewModel> GetCells(Rect area)
        {
            // Start at the extremes so the first intersecting column or row sets both minimum and
            // maximum.
            int minColumn = int.MaxValue;
            int maxColumn = int.MinValue;
            int minRow = int.MaxValue;
            int maxRow = int.MinValue;

            bool wasColumnIntersectionFound = false;
            bool wasRowIntersectionFound = false;

            for (int column = 0; column < ColumnsCount; column++)
            {
                if (!IsColumnIntersectsWith(column, area))
                    continue;

                minColumn = Math.Min(minColumn, column);
                maxColumn = Math.Max(maxColumn, column);
                wasColumnIntersectionFound = true;
            }

            // Rows are scanned only once some column intersects the area.
            if (wasColumnIntersectionFound)
            {
                for (int row = 0; row < RowsCount; row++)
                {
                    if (!IsRowIntersectsWith(row, area))
                        continue;

                    minRow = Math.Min(minRow, row);
                    maxRow = Math.Max(maxRow, row);
                    wasRowIntersectionFound = true;
                }
            }

            // As an iterator nothing runs until enumeration; without both a column and a row hit
            // the sequence is empty, and columns 2 to 4 with row 1 lead to GetCells(2, 1, 5, 2).
            if (!(wasColumnIntersectionFound && wasRowIntersectionFound))
                yield break;

            // This overload takes its bounds as column, row, column, row, unlike GetCellsInside,
            // with the maximum one past the last column and row.
            foreach (StatsTableCellViewModel cell in GetCells(minColumn, minRow, maxColumn + 1, maxRow + 1))
                yield return cell;
        }
    }
}
