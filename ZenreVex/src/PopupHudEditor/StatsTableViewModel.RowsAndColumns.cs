/*
 * Edits the table's grid of cells by whole columns and rows, and also clears, copies, pastes and
 * mass-clones cells. Each public edit opens an UndoTransaction so that one undo reverts it as a
 * whole. Adding a column or row raises the count, moves the later cells along with ShiftCells,
 * then fills the new line. Deleting one lowers the count, narrows the spanning cells, removes the
 * cells in that line and moves the later cells back. RemoveCell and ShiftCells each push their own
 * inverse onto UndoRedoManager, so the order of calls inside a transaction sets the order in which
 * undo replays them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatsTableViewModel
    {
        /// <summary>
        /// Passes the distinct ids of the selected filters to the dialog service. A null result
        /// means the dialog was cancelled, and the method returns before any undo transaction is
        /// opened.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MassCloneExecute()
        {
            var dialog = Workflow.Get<IMassCloneDialogService>();
            var result = dialog.ShowDialog(GetSelectedFilterIds().Distinct().ToList());

            if (result == null) return;

            using (new UndoTransaction(UndoRedoManager, "Mass Clone"))
            {
                var massClone = new MassCloneHelper();
                massClone.CloneSelectedCellsInserted(this, result);
            }
        }

        /// <summary>
        /// Uses a single transaction, so the restore entries that RemoveCell pushes for each cell
        /// come back together in one undo step.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearCells(IEnumerable<StatsTableCellViewModel> cells)
        {
            using (new UndoTransaction(UndoRedoManager, "Clear cells"))
            {
                foreach (var cell in cells)
                    RemoveCell(cell);
            }
        }

        /// <summary>
        /// The smallest column and the smallest row are taken separately and form the origin. Cells
        /// at (3,5) and (4,2) give the origin (3,2). That origin goes to SetPositionRelativeTo and
        /// is also stored in the clipboard data. An empty list makes Min throw
        /// InvalidOperationException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CopyCells(IList<StatsTableCellViewModel> cells, bool toCut = false)
        {
            var minColumn = cells.Min(c => c.Column);
            var minRow = cells.Min(c => c.Row);

            var cellsLst = cells.Select(c => c.Cell).ToList();
            cellsLst.ForEach(c => c.SetPositionRelativeTo(minColumn, minRow));
            cellsLst.ForEach(c => c.SetDefaultColor());
            var data = new CopyStatsTableCellsData(cellsLst, toCut, this, minColumn, minRow);

            ZenreVex.Common.Buffer.SetData(data);
        }

        /// <summary>
        /// Expects cells positioned from (0,0) and places them at the focused cell. If the largest
        /// column is 1 and the largest row is 2, the block is 2 wide and 3 high. Pasted at (4,5),
        /// it covers columns 4 to 5 and rows 5 to 7. An empty list makes Max throw.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PasteCells(IList<StatsTableCell> cells)
        {
            using (new UndoTransaction(UndoRedoManager, "Paste cells"))
            {
                var width = cells.Max(c => c.Column) + 1;
                var height = cells.Max(c => c.Row) + 1;

                var column = FocusedCell.Column;
                var row = FocusedCell.Row;

                var endColumn = column + width - 1;
                var endRow = row + height - 1;

                // When IsCellsDefault is false for the target stretch of a row, AddRow inserts a
                // fresh row at that index and pushes the existing row down. The check
                // rowToIsertIndex <= RowsCount matches AddRow's guard, which throws for larger
                // indexes.
                for (var rowToIsertIndex = row; rowToIsertIndex <= endRow; rowToIsertIndex++)
                {
                    var posIsDefault = IsCellsDefault(column, rowToIsertIndex, endColumn, rowToIsertIndex);
                    if (!posIsDefault && rowToIsertIndex <= RowsCount)
                        AddRow(rowToIsertIndex);
                }

                // Each call adds one row until endRow is a valid index. With RowsCount 6 and
                // endRow 7, it runs twice.
                while (endRow + 1 > RowsCount)
                    AddRow(RowsCount - 1);

                while (endColumn + 1 > ColumnsCount)
                    AddColumn(ColumnsCount - 1);

                foreach (var cell in cells)
                {
                    // The view model wraps cell.CloneByProto() instead of the clipboard cell, and
                    // the relative position is then offset by the focused cell.
                    StatsTableCellViewModel cellVm = new StatsTableCellViewModel(this, cell.CloneByProto(), UndoRedoManager);
                    cellVm.Column += column;
                    cellVm.Row += row;

                    // remove cell
                    if (cellVm.ColumnSpan == 1 && cellVm.RowSpan == 1)
                    {
                        RemoveCell(GetCell(cellVm.Column, cellVm.Row));
                    }
                    else
                    {
                        Cells.Where(c => c.Column >= cellVm.Column && c.Column < cellVm.Column + cellVm.ColumnSpan &&
                                         c.Row >= cellVm.Row && c.Row < cellVm.Row + cellVm.RowSpan)
                            .ToList().ForEach(RemoveCell);

                    }

                    AddCell(cellVm, true);
                }
            }
        }

        /// <summary>
        /// Example with index 2 in a table of 3 rows: cells at column 2 and beyond move one column
        /// right. In each row, a cell that starts at column 1 widens by one. A row with no cell
        /// starting at column 1 gets a new empty text cell at (2, row), and so does every row when
        /// the index is 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddColumn(int index)
        {
            using (new UndoTransaction(UndoRedoManager, "Add column"))
            {
                var args = new {index};

                SetColumnsCount(ColumnsCount + 1);

                ShiftCells(args.index, 0, 1, 0);

                // Taken after the shift, so the list holds only the cells to the left of the new
                // column.
                var tmpCells = Cells.Where(c => c.Column < args.index).ToList();
                var cellsIncrementedByAdd = new List<StatsTableCellViewModel>();

                for(int i = 0; i < RowsCount; i++)
                {
                    var arg = new { i };
                    var currentCell = tmpCells.FirstOrDefault(c => c.Column == args.index - 1 && c.Row == arg.i);

                    if (currentCell != null && !cellsIncrementedByAdd.Contains(currentCell))
                    {
                        currentCell.IncrementColumnSpan();
                        cellsIncrementedByAdd.Add(currentCell);
                    }
                    else if (currentCell == null)
                        AddCell(new StatsTableCellViewModel(this, new StatsTableCell(args.index, arg.i, new TextCellContent()),
                            UndoRedoManager), true);
                }
            }
        }

        /// <summary>
        /// A spanning cell covers a column when Column &lt;= index &lt; Column + ColumnSpan. A cell
        /// at column 1 with span 3 covers columns 1 to 3, so deleting column 2 leaves it with span
        /// 2. The UncheckRemovedCells entry is pushed before the removals and the shift. Undo
        /// therefore runs it after those steps have been reverted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteColumn(int index)
        {
            using (new UndoTransaction(UndoRedoManager, "Delete column"))
            {
                SetColumnsCount(ColumnsCount - 1);

                // decrement wide cells
                GetWideCells()
                    .Where(c => c.Column <= index && c.Column + c.ColumnSpan > index).ToList()
                        .ForEach(c => c.SetColumnSpan(c.ColumnSpan - 1));

                UndoRedoManager.Push<StatsTableViewModel>(
                    (_this, param) => _this.DispatchAction(() => { _this.UncheckRemovedCells(); }), this,
                    "");

                // A spanning cell that starts at this column is narrowed above and then removed
                // here.
                Cells.Where(c => c.Column == index).ToList().ForEach(RemoveCell);

                ShiftCells(index + 1, 0, -1, 0);
            }
        }

        /// <summary>
        /// An empty list makes Max throw before any transaction is opened. All cells in every
        /// listed column are removed before the spans are narrowed, so only cells that survive are
        /// adjusted.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteColumns(List<int> indexes)
        {
            var amountToRemove = indexes.Count;
            var maxColumn = indexes.Max();

            using (new UndoTransaction(UndoRedoManager, "Delete Columns"))
            {
                SetColumnsCount(ColumnsCount - amountToRemove);
                var cellsToRemove = Cells.Where(c => indexes.Contains(c.Column)).ToList();
                cellsToRemove.ForEach(RemoveCell);

                // Indexes are sorted descending, so each span decrement and shift below can use its
                // original index, as only columns right of it have been taken out before it.
                indexes.SortByDesc(i => i);
                var wideCells = GetWideCells();

                foreach (var index in indexes)
                {
                    // decrement wide cells
                    wideCells.Where(c => c.Column <= index && c.Column + c.ColumnSpan > index).ToList()
                        .ForEach(c => c.SetColumnSpan(c.ColumnSpan - 1));
                }

                // The shifts run in descending order. Deleting columns 1 and 3 first shifts from
                // column 4 left by one, then from column 2 left by one. The original column 4 ends
                // up at column 2.
                indexes.ForEach(i => ShiftCells(i + 1, 0, -1, 0));
            }
        }

        /// <summary>
        /// The index may equal RowsCount, which appends a row. In that case ShiftCells moves
        /// nothing and the cells of the last row grow downward or get empty cells below them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddRow(int index)
        {
            if (index > RowsCount) throw new InvalidOperationException($"Trying to add row with {nameof(index)} = {index} into table with RowCount = {RowsCount}");

            using (new UndoTransaction(UndoRedoManager, "Add row"))
            {
                var args = new {index};
                SetRowsCount(RowsCount + 1);

                ShiftCells(0, args.index, 0, 1);

                // Taken after the shift, so the list holds only the rows above the inserted one.
                var tmpCells = Cells.Where(c => c.Row < args.index).ToList();
                var cellsIncrementedByAdd = new List<StatsTableCellViewModel>();

                for (var i = 0; i < ColumnsCount; i++)
                {
                    var arg = new { i };
                    var currentCell = tmpCells.FirstOrDefault(c => c.Row == args.index - 1 && c.Column == arg.i);

                    if (currentCell != null && !cellsIncrementedByAdd.Contains(currentCell))
                    {
                        currentCell.IncrementRowSpan();
                        cellsIncrementedByAdd.Add(currentCell);
                    }
                    else if (currentCell == null)
                        AddCell(new StatsTableCellViewModel(this, new StatsTableCell(arg.i, args.index, new TextCellContent()), UndoRedoManager), true);
                }
            }
        }

        /// <summary>
        /// Mirrors DeleteColumn on rows: the count drops, covering cells lose one row of span, the
        /// undo hook is pushed, then the row's cells are removed and later rows move up.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteRow(int index)
        {
            using (new UndoTransaction(UndoRedoManager, "Delete row"))
            {
                SetRowsCount(RowsCount - 1);

                // decrement wide cells
                GetWideCells()
                    .Where(c => c.Row <= index && c.Row + c.RowSpan > index).ToList()
                        .ForEach(c => c.SetRownSpan(c.RowSpan - 1));

                UndoRedoManager.Push<StatsTableViewModel>(
                    (_this, param) => _this.DispatchAction(() => { _this.UncheckRemovedCells(); }),
                    this, "");

                Cells.Where(c => c.Row == index).ToList().ForEach(RemoveCell);

                ShiftCells(0, index + 1, 0, -1);
            }
        }

        /// <summary>
        /// An empty list makes Max throw before the transaction opens. The removals come first,
        /// then span narrowing per index, then the shifts.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DeleteRows(List<int> indexes)
        {
            var amountToRemove = indexes.Count;
            var maxRow = indexes.Max();

            using (new UndoTransaction(UndoRedoManager, "Delete Rows"))
            {
                SetRowsCount(RowsCount - amountToRemove);
                var cellsToRemove = Cells.Where(c => indexes.Contains(c.Row)).ToList();

                cellsToRemove.ForEach(RemoveCell);

                // Sorted descending for the same reason as in DeleteColumns.
                indexes.SortByDesc(i => i);
                var wideCells = GetWideCells();

                foreach (var index in indexes)
                {
                    // decrement wide cells
                    wideCells.Where(c => c.Row <= index && c.Row + c.RowSpan > index).ToList()
                        .ForEach(c => c.SetRownSpan(c.RowSpan - 1));
                }

                // As with columns, deleting rows 1 and 3 shifts from row 4 first and then from row
                // 2, so row 4 ends at row 2.
                indexes.ForEach(i => ShiftCells(0, i + 1, 0, -1));
            }
        }

        /// <summary>
        /// Moves every cell in the quarter of the grid where Column &gt;= startColumn and Row &gt;=
        /// startRow. Cells to the left of startColumn stay put even when their row is below
        /// startRow. For example, ShiftCells(0, 3, 0, 1) records ShiftCells(0, 4, 0, -1) for undo.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShiftCells(int startColumn, int startRow, int dx, int dy)
        {
            var args = new { startColumn, dx, startRow, dy };

            // Records the inverse shift (negated dx and dy, start moved by dx and dy, where the
            // first shifted cells end up) before moving anything, so undo moves the same cells
            // back. Undo entries run last-pushed-first, so this reverse shift runs after the
            // reverse of any later steps in the same transaction.
            UndoRedoManager.Push<StatsTableViewModel>((_this, param) =>
            {
                _this.DispatchAction(() => _this.ShiftCells(args.startColumn + args.dx, args.startRow + args.dy, -args.dx, -args.dy));
                _this.OnModified();
            }, this, "");

            Func<StatsTableCellViewModel, bool> predicate = x => x.Column >= args.startColumn && x.Row >= args.startRow;
            // Only Column and Row change here, not the membership of Cells, so enumerating the
            // live query while editing does not invalidate it.
            using (var enumerator = Cells.Where(predicate).GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var cell = enumerator.Current;
                    cell.Column += args.dx;
                    cell.Row += args.dy;
                }
            }
        }

        /// <summary>
        /// A null cell is ignored, which lets callers pass the result of a GetCell lookup directly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveCell(StatsTableCellViewModel cell)
        {
            var args = new {cell };
            if (args.cell == null) return;

            // The position is kept so that undo can put the cell back at the same place in Cells
            // and keep the order of the other cells.
            var index = Cells.IndexOf(args.cell);

            PreviewCellDeleted?.Invoke(args.cell);

            // The flag is cleared while the table's selection handlers are still attached, before
            // they are unhooked below.
            args.cell.IsSelected = false;

            Cells.Remove(args.cell);

            args.cell.Selected -= OnCellSelectChanged;
            args.cell.Unselected -= OnCellSelectChanged;

            args.cell.GotFocus -= OnGotFocus;
            args.cell.LostFocus -= OnLostFocus;

            args.cell.DisplayOptionsChanged -= OnCellDisplayOptionsChanged;
            args.cell.IsHighLightedChanged -= OnIsCellHighlightedChanged;

            cellsBuffer.RemoveIfExists(args.cell);
            HighlightedCells.RemoveIfExists(args.cell);

            // The undo entry puts the cell back in Cells, reattaches the same six handlers and
            // calls OnModified.
            UndoRedoManager.Push<StatsTableViewModel>((_this, param) =>
                {
                    _this.Cells.Insert(index, args.cell);

                    args.cell.Selected += OnCellSelectChanged;
                    args.cell.Unselected += OnCellSelectChanged;

                    args.cell.GotFocus += OnGotFocus;
                    args.cell.LostFocus += OnLostFocus;

                    args.cell.DisplayOptionsChanged += OnCellDisplayOptionsChanged;
                    args.cell.IsHighLightedChanged += OnIsCellHighlightedChanged;

                    _this.OnModified();
                },
                this,
                "");

            // Raised only after the cell is out of Cells and its undo entry is recorded, whereas
            // PreviewCellDeleted fires before any change.
            CellRemoved?.Invoke(args.cell);
        }
    }
}
