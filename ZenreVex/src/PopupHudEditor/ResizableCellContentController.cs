/*
 * Turns a drag-resize of a cell's content into cell merging in the stats table. OnDragStarted
 * records the parent cell's bounds. OnDragDelta highlights the cells whose centres lie inside the
 * resized container. OnDragCompleted clears the highlight, undoes the old merge, merges the
 * covered cells and moves the content to the anchor cell. Container bounds are relative to the
 * starting cell and are shifted by the recorded bounds, so OnDragStarted must run before the other
 * two.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public class ResizableCellContentController : IDragObserver
    {
        private IResizableCellContent cellContent;
        public IResizableCellContent CellContent
        {
            get => cellContent;
            set => cellContent = value;
        }

        private StatsTableViewModel ParentTable => CellContent.ParentCell.ParentTable;
        private StatsTableCellViewModel ParentCell => CellContent.ParentCell;
        /// <summary>
        /// Table-space bounds of the parent cell at drag start, used to shift the container's
        /// cell-relative bounds into table coordinates.
        /// </summary>
        private Rect initialCellBounds;
        private List<StatsTableCellViewModel> cellsToHightlight = new List<StatsTableCellViewModel>();

        public void OnDragCompleted()
        {
            cellsToHightlight.ForEach(x => x.IsHighLighted = false);
            // A container within 12.5 of the cell's width and 9.5 of its height counts as not
            // resized, so the layout is left alone. For example, a width of 110 against 100 and a
            // height of 55 against 50 returns here.
            if (Math.Abs(CellContent.ResizingContainerBounds.Width - ParentCell.ActualWidth) < 12.5 &&
                Math.Abs(CellContent.ResizingContainerBounds.Height - ParentCell.ActualHeight) < 9.5)
                return;

            double columnWidth = ParentTable.GetColumnActualWidth(ParentCell.Column);
            double rowHeight = ParentTable.GetRowActualHeight(ParentCell.Row);

            // The cell is reset to its own column and row size and any earlier merge is undone, so
            // every freed cell gets its grid size back before the new merge.
            ParentCell.ActualWidth = columnWidth;
            ParentCell.ActualHeight = rowHeight;
            foreach (var cell in ParentTable.UnmergeCells(ParentCell))
            {
                cell.ActualWidth = ParentTable.GetColumnActualWidth(cell.Column);
                cell.ActualHeight = ParentTable.GetRowActualHeight(cell.Row);
            }

            var cellsArea = GetCellsIntersectinWith(true);
            if (cellsArea.Count > 0)
            {
                // The cell with the smallest Column + Row becomes the anchor. Of (2,1), (3,1) and
                // (2,2) it picks (2,1), whose sum is 3.
                var cell = cellsArea.WithMinValue(x => x.Column + x.Row);
                if (ParentCell != cell)
                {
                    // When the anchor is another cell, the old cell gets fresh text content and
                    // the resizable content moves to the anchor.
                    ParentCell.SetContent(new TextCellContentViewModel(new TextCellContent(), ParentCell.UndoRedoManager, CellContent, true));
                    cell.SetContent(CellContent as ViewModelBase);
                }

                ParentTable.MergeCells(cellsArea);
                CellContent.SetParentCell(cell);
                cell.SetPadding(new Thickness(1));

                (CellContent as PostflopDiagramCellContentViewModel).ContainerMargin = new Thickness(0);
            }
        }

        public void OnDragStarted()
        {
            initialCellBounds = ParentTable.GetCellBounds(ParentCell);
        }

        public void OnDragDelta()
        {
            var cells = GetCellsIntersectinWith();
            // This local shadows the field. The field still holds the previous set until the last
            // line, so only cells that dropped out of the area are unhighlighted.
            var cellsToHightlight = cells;
            var resizableContainerBounds = CellContent.ResizingContainerBounds.GetModel().Shift(initialCellBounds.X, initialCellBounds.Y);

            // The highlighting rectangle follows the container only while it stays inside the
            // original cell; beyond that its last value is kept.
            if (resizableContainerBounds.IsCoveredBy(initialCellBounds))
                CellContent.HighlightingRectBounds = new RectViewModel(resizableContainerBounds.Shift(-initialCellBounds.X, -initialCellBounds.Y));
            this.cellsToHightlight.Where(x => !cellsToHightlight.Contains(x)).ForEach(x => x.IsHighLighted = false);
            cellsToHightlight.ForEach(x => x.IsHighLighted = true);
            this.cellsToHightlight = cellsToHightlight;
        }

        private List<StatsTableCellViewModel> GetCellsIntersectinWith(bool includeParentCell = false)
        {
            var intersectedCells = new List<StatsTableCellViewModel>();
            var resizableContainerBounds = CellContent.ResizingContainerBounds.GetModel().Shift(initialCellBounds.X, initialCellBounds.Y);

            foreach (var cell in ParentTable.GetCellsIntersectingWith(resizableContainerBounds))
            {
                if (cell == ParentCell && !includeParentCell)
                    continue;

                var cellBounds = ParentTable.GetCellBounds(cell);
                // A cell counts only when its centre lies inside the container. A container
                // reaching 40% into a neighbour leaves that neighbour out.
                if (resizableContainerBounds.Contains(cellBounds.Center()))
                    intersectedCells.Add(cell);
            }

            return intersectedCells;
        }
    }
}
