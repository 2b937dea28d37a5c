/*
 * Works out the layout and selection visuals of a stats table grid, and handles cell selection,
 * focus, borders and dropping postflop diagrams into cells. Column and row sizes come from the
 * cells' ActualWidth and ActualHeight, and offsets are sums of the preceding columns or rows;
 * these feed the column, row and cell bounds and the area hit tests. Cell handlers keep
 * SelectedCells, FocusedCell and AlignmentDialog in step with each cell's own state. OnDragOver
 * and Receive share cellsBuffer: each drag-over stores the cells it highlighted so the next
 * drag-over or the drop can clear them. Multi-step edits run inside an UndoTransaction so they
 * undo as one step.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatsTableViewModel
    {
        #region Rectangles methods

        #region UpdateSelectionBorders

        /// <summary>
        /// Sets SelectionBorderThickness only on selected cells that are merged to a previous cell;
        /// each edge is 0 where the neighbouring grid position holds a selected unmerged cell, so
        /// the selection outline is drawn only on its outer edges.
        /// </summary>
        public void UpdateSelectionBorders()
        {
            // Grid of flags indexed [column][row], sized from the current ColumnsCount and
            // RowsCount.
            bool[][] cells = null;

            IEnumerator<StatsTableCellViewModel> selectedCells;

            // The loop body runs once and leaves through the break at its end.
            for (;;)
            {
                cells = new bool[ColumnsCount][];

                for (int i = 0; i < ColumnsCount; ++i)
                    cells[i] = new bool[RowsCount];

                // Only cells that are not merged to a previous cell are marked in the grid.
                selectedCells = SelectedCells.Where(c => !c.IsMergedToPrevious).GetEnumerator();

                while (selectedCells.MoveNext())
                {
                    StatsTableCellViewModel cell = selectedCells.Current;
                    cells[cell.Column][cell.Row] = true;
                }

                selectedCells = SelectedCells.Where(c => c.IsMergedToPrevious).GetEnumerator();

                while (selectedCells.MoveNext())
                {
                    StatsTableCellViewModel cell = selectedCells.Current;
                    int i = cell.Column, j = cell.Row;
                    // Thickness takes left, top, right, bottom, so the values are the left (column
                    // i-1), top (row j-1), right (column i+1) and bottom (row j+1) neighbours.
                    // Index checks keep edge cells from reading outside the grid. Example: with
                    // the left neighbour marked and no others, the thickness is (0,1,1,1).
                    double t = i != 0 && cells[i - 1][j] ? 0 : 1, r = j != 0 && cells[i][j - 1] ? 0 : 1, b = i != ColumnsCount - 1 && cells[i + 1][j] ? 0 : 1,
                            l = j != RowsCount - 1 && cells[i][j + 1] ? 0 : 1;
                    cell.SelectionBorderThickness = new Thickness(t, r, b, l);
                }

                break;
            }
        }

        #endregion

        #region Actual size methods

        /// <summary>
        /// Uses the first cell with ColumnSpan 1 that starts in this column; failing that, the cell
        /// with the smallest span, where the first one found wins a tie. Example: cells with spans
        /// 3 and 2 and widths 90 and 60 give 60. With no cells starting here the result is 0.
        /// </summary>
        public double GetColumnActualWidth(int column)
        {
            int columnSpan = int.MaxValue;
            double result = 0;

            foreach (StatsTableCellViewModel cell in Cells.Where(c => c.Column == column))
            {
                if (cell.ColumnSpan == 1)
                    return cell.ActualWidth;

                // The >= keeps the earlier cell when a later one has the same span.
                if (cell.ColumnSpan >= columnSpan)
                    continue;

                columnSpan = cell.ColumnSpan;
                result = cell.ActualWidth;
            }

            return result;
        }

        /// <summary>
        /// Sums the widths of columns startColumn through startColumn + columnSpan - 1; a span of 0
        /// gives 0.
        /// </summary>
        public double GetColumnsActualWidth(int startColumn, int columnSpan)
        {
            double result = 0;

            for (int c = startColumn; c < startColumn + columnSpan; ++c)
                result += GetColumnActualWidth(c);

            return result;
        }

        /// <summary>
        /// Mirrors GetColumnActualWidth for rows: a cell with RowSpan 1 wins, then the smallest
        /// span, and 0 when no cell starts in the row.
        /// </summary>
        public double GetRowActualHeight(int row)
        {
            int rowSpan = int.MaxValue;
            double result = 0;

            foreach (StatsTableCellViewModel cell in Cells.Where(c => c.Row == row))
            {
                if (cell.RowSpan == 1)
                    return cell.ActualHeight;

                if (cell.RowSpan >= rowSpan)
                    continue;

                rowSpan = cell.RowSpan;
                result = cell.ActualHeight;
            }

            return result;
        }

        public double GetRowsActualHeight(int startRow, int rowSpan)
        {
            double result = 0;

            for (int r = startRow; r < startRow + rowSpan; ++r)
                result += GetRowActualHeight(r);

            return result;
        }

        /// <summary>
        /// The left edge is the sum of the widths of all earlier columns and the top edge the sum
        /// of the heights of all earlier rows; the size is the cell's own actual size. Example:
        /// column widths 30 and 40 put a cell in column 2 at x = 70.
        /// </summary>
        public Rect GetCellBounds(StatsTableCellViewModel cell)
        {
            double x, y;
            if (cell.Column == 0)
                x = 0;
            else
            {
                x = 0;
                for (int c = 0; c < cell.Column; ++c)
                    x += GetColumnActualWidth(c);
            }

            if (cell.Row == 0)
                y = 0;
            else
            {
                y = 0;
                for (int r = 0; r < cell.Row; ++r)
                    y += GetRowActualHeight(r);
            }

            return new Rect(x, y, cell.ActualWidth, cell.ActualHeight);
        }

        #endregion

        #region Set default properties

        /// <summary>
        /// Clears the table's own actual size first, then asks every cell to reset its own.
        /// </summary>
        public void SetDefaultActualSize()
        {
            // Columns
            ActualWidth = 0;

            // Rows
            ActualHeight = 0;

            // Cells
            Cells.ForEach(x => x.SetDefaultActualSize());
        }

        #endregion

        #region Boundses

        /// <summary>
        /// Returns a strip that covers the whole table height, placed at the column's summed
        /// offset.
        /// </summary>
        public Rect GetColumnBounds(int column)
        {
            double x;

            if (column == 0)
                x = 0;
            else
            {
                x = 0;

                for (int c = 0; c < column; ++c)
                    x += GetColumnActualWidth(c);
            }

            return new Rect(x, 0, GetColumnActualWidth(column), ActualHeight);
        }

        /// <summary>
        /// Returns a strip that covers the whole table width, placed at the row's summed offset.
        /// </summary>
        public Rect GetRowBounds(int row)
        {
            double y;

            if (row == 0)
                y = 0;
            else
            {
                y = 0;

                for (int r = 0; r < row; ++r)
                    y += GetRowActualHeight(r);
            }

            return new Rect(0, y, ActualWidth, GetRowActualHeight(row));
        }

        /// <summary>
        /// WPF Rect.IntersectsWith counts shared edges as intersecting, so a column that only
        /// touches the area is reported.
        /// </summary>
        public bool IsColumnIntersectsWith(int col, Rect area)
        {
            return area.IntersectsWith(GetColumnBounds(col));
        }

        public bool IsRowIntersectsWith(int row, Rect area)
        {
            return area.IntersectsWith(GetRowBounds(row));
        }

        /// <summary>
        /// Yields lazily, so bounds are measured at enumeration time; each column's test runs once,
        /// before its rows are tested.
        /// </summary>
        public IEnumerable<StatsTableCellViewModel> GetCellsIntersectingWith(Rect area)
        {
            for (int c = 0; c < ColumnsCount; c++)
            {
                if (!IsColumnIntersectsWith(c, area))
                    continue;
                for (int r = 0; r < RowsCount; r++)
                {
                    if (IsRowIntersectsWith(r, area))
                        yield return GetCell(c, r);
                }
            }
        }

        #endregion

        #endregion

        #region Cells methods

        #region SetBorderToSelectedCells

        /// <summary>
        /// Runs every cell change inside one undo transaction. Each cell's thickness is worked out
        /// against the whole selection, so shared inner edges can differ from outer ones; when
        /// borderOptions is null, the template's value is used for that calculation.
        /// </summary>
        public void SetBorderToSelectedCells(BorderOptions borderOptions, Template<BorderOptions> template = null)
        {
            using (new UndoTransaction(UndoRedoManager, "SetBorderToSelectedCells"))
            {
                foreach (StatsTableCellViewModel cell in SelectedCells)
                    cell.SetBorder(StatsTableBorderHelper.GetBorderThickness(cell, SelectedCells, borderOptions ?? template.Value), borderOptions, template);
            }
        }

        #endregion

        #region HandleCells_SelectedPropertyChanged

        /// <summary>
        /// Mirrors the cell's IsSelected flag into SelectedCells; the add and remove helpers keep
        /// the list free of duplicates.
        /// </summary>
        void OnCellSelectChanged(StatsTableCellViewModel sender)
        {
            if (sender.IsSelected)
                SelectedCells.AddIfNotContains(sender);
            else
                SelectedCells.RemoveIfExists(sender);

            // With no focused cell, a new table-level alignment dialog is created and hooked up.
            if (FocusedCell == null)
                AddAlignmentDialogEventHandlers();
        }

        #endregion

        #region HandleCells_FocusedPropertyChanged

        // After cell focused in one cell slave's is unfocuses
        void OnGotFocus(StatsTableCellViewModel sender)
        {
            // The old focused cell is cleared before the new one is stored, so only one cell stays
            // focused.
            if (FocusedCell != null && FocusedCell.IsFocused)
                FocusedCell.IsFocused = false;

            FocusedCell = sender;
            // A focused cell also counts as selected, and the alignment dialog switches to that
            // cell's own dialog.
            SelectedCells.AddIfNotContains(sender);
            AlignmentDialog = sender.AlignmentDialog;
        }

        #endregion

        #region HandleCells_FocusableKeyboardElementDisposed

        void OnLostFocus(StatsTableCellViewModel sender)
        {
            // Ignores lost-focus from a cell that is no longer the focused one, so a late event
            // cannot clear a newer focus.
            if (sender != FocusedCell)
                return;

            FocusedCell = null;
        }

        #endregion

        #region HandleSelectedCellsCountChanged

        /// <summary>
        /// Runs on every change to SelectedCells and refreshes IsSelectionEmpty and the
        /// display-options marker.
        /// </summary>
        void HandleSelectedCellsCountChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            IsSelectionEmpty = SelectedCells.Count == 0;
            UpdateDisplayOptionsMarkerOnSelection();
        }

        #endregion

        #region UnhighlightCells

        void UnhighlightCells(IEnumerable<StatsTableCellViewModel> cells)
        {
            cells.ForEach(x => x.SetHighlighted(false));
        }

        #endregion

        void HandleCellChanged(StatsTableCellViewModel sender)
        {
        }

        #endregion

        #region DropControl methods

        #region OnDragOver

        /// <summary>
        /// Highlights the cells the diagram would cover and unhighlights the cells from the
        /// previous call that are no longer covered. It returns true in every case.
        /// </summary>
        public bool OnDragOver(PostflopDiagramDragInfo dragInfo)
        {
            IntRect cellsToHighlight;

            List<StatsTableCellViewModel> cellsToHighlighted = null;

            for (;;)
            {
                cellsToHighlight = GetCellsToInsertPostlopDiagram(dragInfo);

                cellsToHighlighted = GetCells(cellsToHighlight).ToList();
                break;
            }

            cellsToHighlighted.ForEach(x => x.SetHighlighted(true));
            // Unhighlight
            cellsBuffer.Where(x => !cellsToHighlighted.Contains(x)).ForEach(x => x.SetHighlighted(false));

            // Stored so the next drag-over or Receive can clear these highlights.
            cellsBuffer = cellsToHighlighted;

            return true;
        }

        #endregion

        #region Receive

        /// <summary>
        /// The target rectangle is computed before the table grows, so its start is clamped to the
        /// old size while its width and height are those of the diagram.
        /// </summary>
        public void Receive(PostflopDiagramDragInfo dragInfo)
        {
            using (new UndoTransaction(UndoRedoManager, "ReceivePostlopDiagram"))
            {
                IntRect cellsToReceive = GetCellsToInsertPostlopDiagram(dragInfo);

                // Adds columns and rows until the table is at least as large as the diagram.
                while (ColumnsCount < cellsToReceive.Width)
                    AddColumn(ColumnsCount - 1);

                while (RowsCount < cellsToReceive.Height)
                    AddRow(RowsCount - 1);

                // Merges the covered cells into one cell and places the diagram content in that
                // cell.
                StatsTableCellViewModel cell = MergeCells(GetCells(cellsToReceive).ToList());

                cell.SetContent(new PostflopDiagramCellContentViewModel(dragInfo.Diagram, cell, UndoRedoManager, true));

                // Clears the drag highlight, then sets stretch alignment and zero padding so the
                // diagram fills the merged cell.
                cellsBuffer.ForEach(x => x.SetHighlighted(false));
                cell.SetAlignment(System.Windows.HorizontalAlignment.Stretch, System.Windows.VerticalAlignment.Stretch);
                cell.SetPadding(new Thickness());
            }
        }

        #endregion

        #region GetCellsToInsertPostlopDiagram

        public IntRect GetCellsToInsertPostlopDiagram(PostflopDiagramDragInfo dragInfo)
        {
            // Shifts the start left by how far the diagram would overflow the last column, but not
            // below 0. Example: 5 columns, drop at 4, 3 wide gives 4 + min(0, 5 - 7) = 2, covering
            // columns 2 to 4; with 2 columns, drop at 1, 3 wide, the start is clamped to 0.
            int columnToStart = Math.Max(0, dragInfo.DropColumn + Math.Min(0, ColumnsCount - (dragInfo.DropColumn + dragInfo.Columns)));
            int rowToStart = Math.Max(0, dragInfo.DropRow + Math.Min(0, RowsCount - (dragInfo.DropRow + dragInfo.Rows)));

            return new IntRect(columnToStart, rowToStart, dragInfo.Columns, dragInfo.Rows);
        }

        #endregion

        #endregion

        #region Other methods

        #region GetEstimatedSize

        /// <summary>
        /// Estimates the size from a fixed base size per cell plus the default cell padding,
        /// multiplied by the column and row counts.
        /// </summary>
        public static Size GetEstimatedTableSize(int columns, int rows)
        {
            return new Size(
                columns * (25d + StatsTableCell.Default.Padding.Left + StatsTableCell.Default.Padding.Right),
                rows * (19d + StatsTableCell.Default.Padding.Top + StatsTableCell.Default.Padding.Bottom));
        }

        #endregion

        /// <summary>
        /// OfType skips null content and content that is not an IFilterContainer; repeated ids are
        /// kept.
        /// </summary>
        public IEnumerable<int> GetFilterIds()
        {
            return Cells
                .Select(x => x.Content)
                .OfType<IFilterContainer>()
                .Select(x => x.FilterId);
        }

        public IEnumerable<int> GetSelectedFilterIds()
        {
            return SelectedCells
                .Select(x => x.Content)
                .OfType<IFilterContainer>()
                .Select(x => x.FilterId);
        }

        /// <summary>
        /// If cells make rectangle - returns true, else false
        /// </summary>
        public static bool IsCellsMakeRectangle(IList<StatsTableCellViewModel> cells)
        {
            // Fewer than two cells never counts as a rectangle.
            if (cells.Count <= 1)
                return false;

            // Builds the bounding box, using spans so merged cells extend it to their last column
            // and row.
            int minColumn = int.MaxValue, minRow = int.MaxValue, maxColumn = 0, maxRow = 0;

            foreach (StatsTableCellViewModel cell in cells)
            {
                if (cell.Column < minColumn)
                    minColumn = cell.Column;

                if (cell.Row < minRow)
                    minRow = cell.Row;

                if (cell.Column + cell.ColumnSpan - 1 > maxColumn)
                    maxColumn = cell.Column + cell.ColumnSpan - 1;

                if (cell.Row + cell.RowSpan - 1 > maxRow)
                    maxRow = cell.Row + cell.RowSpan - 1;
            }

            // The extent can be negative only when a span is below one.
            if (maxColumn - minColumn < 0 || maxRow - minRow < 0)
                return false;

            // Every grid position inside the bounding box must fall within some cell's span; a
            // single gap returns false.
            for (int column = minColumn; column <= maxColumn; column++)
                for (int row = minRow; row <= maxRow; row++)
                    if (!cells.Any(x => (x.Column == column || (column >= x.Column && column <= x.Column + x.ColumnSpan - 1))
                                              && (x.Row == row || (row >= x.Row && row <= x.Row + x.RowSpan - 1))))
                        return false;

            // Each cell must touch an edge of the bounding box or meet one of four neighbour
            // tests: a cell in the previous column covering its row, a cell ending at its last
            // column covering its row, a cell ending in the row above covering its column, or a
            // cell starting in its last row covering its column.
            return cells.All(x => x.Column == minColumn || x.Row == minRow ||
                                  x.Column + x.ColumnSpan - 1 == maxColumn || x.Row + x.RowSpan - 1 == maxRow ||
                                  cells.Any(some => some.Column == x.Column - 1 && some.Row <= x.Row && x.Row < some.Row + some.RowSpan) ||
                                  cells.Any(some => some.Column + some.ColumnSpan - 1 == x.Column + x.ColumnSpan - 1 && some.Row <= x.Row && x.Row < some.Row + some.RowSpan) ||
                                  cells.Any(some => some.Column <= x.Column && x.Column < some.Column + some.ColumnSpan && some.Row + some.RowSpan - 1 == x.Row - 1) ||
                                  cells.Any(some => some.Column <= x.Column && x.Column < some.Column + some.ColumnSpan && some.Row == x.Row + x.RowSpan - 1));
        }

        #region Undo\Redo methods

        #region Alignment

        /// <summary>
        /// Each call creates a new dialog, which replaces the current one, and subscribes to its
        /// AlignmentChanged event.
        /// </summary>
        void AddAlignmentDialogEventHandlers()
        {
            AlignmentDialog = new AlignmentDialogViewModel();
            AlignmentDialog.AlignmentChanged += HandleAlignmentDialog_AlignmentChanged;
        }

        #endregion

        #endregion

        #endregion
    }
}
