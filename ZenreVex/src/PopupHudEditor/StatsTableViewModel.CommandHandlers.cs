/*
 * Supplies the stats table's command handlers, keyboard handling and cell-neighbour lookups.
 * Nearly every handler reads the shared selection state, SelectedCells and FocusedCell. The
 * execute handlers pass that state to table-editing methods such as AddColumn, DeleteRows,
 * MergeCells and CopyCells. Clipboard predicates look in Buffer for copied cell data or a
 * CellStyle. Grid positions are an origin column and row plus spans, so neighbours and insert
 * positions are computed as origin plus span.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using Buffer = ZenreVex.Common.Buffer;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatsTableViewModel
    {
        /// <summary>
        /// Builds a separate table view model from cells the helper clones out of this table's
        /// model, sharing this table's undo manager and attached to the given parent.
        /// </summary>
        public ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent,
                                       MassCloneHelper massCloneHelper)
        {
            return new StatsTableViewModel(
                massCloneHelper.CloneCells(GetModel().Cells, dialogResult, false),
                UndoRedoManager,
                parent);
        }

        /// <summary>
        /// The only way to get false is an exception, so a normal return is always true.
        /// </summary>
        public bool CheckOverlay()
        {
            if (HasOverlayedCells())
                throw new InvalidOperationException("Last operation caused overlay of two or more cells");
            return true;
        }

        /// <summary>
        /// Each unordered pair is tested once because j starts after i, so a cell is never tested
        /// against itself; 4 cells give 6 tests.
        /// </summary>
        public bool HasOverlayedCells()
        {
            for (int i = 0; i < Cells.Count; i++)
            {
                for (int j = i + 1; j < Cells.Count; j++)
                {
                    var first = Cells[i];
                    var second = Cells[j];
                    if (first.Intersects(second.Column, second.Row, second.ColumnSpan, second.RowSpan))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Keeps HighlightedCells in step with each cell's IsHighLighted flag, with no duplicate
        /// entries.
        /// </summary>
        private void OnIsCellHighlightedChanged(StatsTableCellViewModel cell)
        {
            if (cell.IsHighLighted)
            {
                if (!HighlightedCells.Contains(cell))
                    HighlightedCells.Add(cell);
            }
            else if (HighlightedCells.Contains(cell))
            {
                HighlightedCells.RemoveIfExists(cell);
            }
        }

        public void UnhighlightAllCells()
        {
            // The loop runs over a copy, so HighlightedCells may change while each flag is
            // cleared.
            HighlightedCells.ToList().ForEach(cell => cell.IsHighLighted = false);
        }

        /// <summary>
        /// Returns true when the key was handled and false to let it pass on. A Ctrl or Alt
        /// shortcut whose command cannot execute matches no case and falls to default.
        /// </summary>
        bool IKeyboardScope.OnKeyPressed(KeyEventArgs e)
        {
            switch (e.Key)
            {
                case (Key.Delete):
                    // Delete clears the selected cells whatever modifiers are held.
                    ClearCells(SelectedCells);
                    break;
                case (Key.X)
                    when Keyboard.Modifiers == ModifierKeys.Alt && CloneAndReplaceCommand.CanExecute(FocusedCell):
                    CloneAndReplaceCommand.Execute(FocusedCell);
                    break;
                case Key.X when Keyboard.Modifiers == ModifierKeys.Control && CutCommand.CanExecute(null):
                    CutCommand.Execute(null);
                    break;
                case Key.V when Keyboard.Modifiers == ModifierKeys.Control && PasteCommand.CanExecute(null):
                    PasteCommand.Execute(null);
                    break;
                case Key.C when Keyboard.Modifiers == ModifierKeys.Control && CopyCommand.CanExecute(null):
                    CopyCommand.Execute(null);
                    break;
                // Arrow keys move focus to the adjacent cell. The key stays unhandled when no cell
                // starts exactly at that edge.
                case var key when key.IsArrow() && FocusedCell != null:
                    StatsTableCellViewModel neighbourCell = null;
                    if (key == Key.Left)
                        neighbourCell = GetLeftNeightbour(FocusedCell);
                    else if (key == Key.Up)
                        neighbourCell = GetUpperNeightbour(FocusedCell);
                    else if (key == Key.Right)
                        neighbourCell = GetRightNeightbour(FocusedCell);
                    else if (key == Key.Down)
                        neighbourCell = GetBottomNeightbour(FocusedCell);
                    if (neighbourCell == null)
                        return false;
                    FocusCell(neighbourCell.Column, neighbourCell.Row);
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Matches the cell whose right edge, Column plus ColumnSpan, meets this cell's column on
        /// the same origin row. For a cell at column 3, a cell at column 1 with span 2 matches. A
        /// cell spanning into this row from a higher origin row is not found.
        /// </summary>
        public StatsTableCellViewModel GetLeftNeightbour(StatsTableCellViewModel cell)
        {
            return Cells.FirstOrDefault(c => c.Column + c.ColumnSpan == cell.Column && c.Row == cell.Row);
        }

        /// <summary>
        /// Matches a cell in the same origin column whose bottom edge, Row plus RowSpan, equals
        /// this cell's row.
        /// </summary>
        public StatsTableCellViewModel GetUpperNeightbour(StatsTableCellViewModel cell)
        {
            return Cells.FirstOrDefault(c => c.Column == cell.Column && c.Row + c.RowSpan == cell.Row);
        }

        public StatsTableCellViewModel GetRightNeightbour(StatsTableCellViewModel cell)
        {
            // The right neighbour starts just past this cell's span: a cell at column 2 with span
            // 2 looks for column 4.
            return Cells.FirstOrDefault(c => c.Column == cell.Column + cell.ColumnSpan && c.Row == cell.Row);
        }

        public StatsTableCellViewModel GetBottomNeightbour(StatsTableCellViewModel cell)
        {
            // The bottom neighbour starts at this cell's Row plus RowSpan, in the same origin
            // column.
            return Cells.FirstOrDefault(c => c.Column == cell.Column && c.Row == cell.Row + cell.RowSpan);
        }

        /// <summary>
        /// Wraps a model cell in a view model bound to this table and its undo manager, then adds
        /// it.
        /// </summary>
        private void processAdd(StatsTableCell source)
        {
            AddCell(new StatsTableCellViewModel(this, source, UndoRedoManager, false), false);
        }

        private bool MassCloneCanExecute()
        {
            // Enabled when at least one selected cell holds filter content, either a single
            // container or a multi-entity one.
            return SelectedCells.Any(x => {
                var content = x.Content;
                return content is IFilterContainer ||
                    content is IMultiEntityContainer<Filter>;
            });
        }

        private void AddColumnLeftExecute()
        {
            AddColumn(FocusedCell.Column);
        }

        private bool AddColumnLeftCanExecute()
        {
            // ColumnsCount itself passes this check.
            return FocusedCell != null && FocusedCell.Column <= FocusedCell.ParentTable.ColumnsCount;
        }

        private void AddColumnRightExecute()
        {
            // Column + 1 + ColumnSpan - 1 reduces to Column + ColumnSpan, the first column after
            // the cell: column 2 with span 3 inserts at 5.
            AddColumn(FocusedCell.Column + 1 + FocusedCell.ColumnSpan - 1);
        }

        private bool AddColumnRightCanExecute()
        {
            // Allows an insert position equal to ColumnsCount, which places the new column after
            // the last one.
            return FocusedCell != null && FocusedCell.Column + 1 + FocusedCell.ColumnSpan - 1 <= FocusedCell.ParentTable.ColumnsCount;
        }

        private bool DeleteColumnCanExecute()
        {
            // At least one column must remain.
            return FocusedCell != null && ColumnsCount > 1;
        }

        private void DeleteColumnsExecute()
        {
            // Passes one selected cell per distinct column, so a column is listed once however
            // many of its cells are selected.
            DeleteColumns(SelectedCells.Distinct(x => x.Column).ToList());
        }

        private bool DeleteColumnsCanExecute()
        {
            // Needs more than one selected cell; a single cell does not enable this command.
            return SelectedCells != null && SelectedCells.Count > 1;
        }

        private void AddRowAboveExecute()
        {
            AddRow(FocusedCell.Row);
        }

        private bool AddRowAboveCanExecute()
        {
            return FocusedCell != null && FocusedCell.Row <= FocusedCell.ParentTable.RowsCount;
        }

        private void AddRowBelowExecute()
        {
            // Uses Row + RowSpan, the first row below the focused cell's span.
            AddRow(FocusedCell.Row + 1 + FocusedCell.RowSpan - 1);
        }

        private bool AddRowBelowCanExecute()
        {
            return FocusedCell != null && FocusedCell.Row + 1 + FocusedCell.RowSpan - 1 <= FocusedCell.ParentTable.RowsCount;
        }

        private bool DeleteRowCanExecute()
        {
            return FocusedCell != null && RowsCount > 1;
        }

        private void DeleteRowsExecute()
        {
            // Passes one selected cell per distinct row.
            DeleteRows(SelectedCells.Distinct(x => x.Row).ToList());
        }

        private bool DeleteRowsCanExecute()
        {
            return SelectedCells != null && SelectedCells.Count > 1;
        }

        private void MergeCellsExecute()
        {
            MergeCells(SelectedCells.ToList());
        }

        private bool MergeCellsCanExecute()
        {
            // Merging needs at least two selected cells that together form a rectangle.
            return SelectedCells != null && SelectedCells.Count > 1 && IsCellsMakeRectangle(SelectedCells);
        }

        private void UnmergeCellsExecute()
        {
            UnmergeCells(SelectedCells.ToList());
        }

        private bool UnmergeCellsCanExecute()
        {
            // Unmerging needs at least one selected cell spanning more than one column or row.
            return !IsSelectionEmpty && SelectedCells.Any(x => x.ColumnSpan > 1 || x.RowSpan > 1);
        }

        private void CopyExecute()
        {
            CopyCells(SelectedCells, false);
        }

        private bool CopyCanExecute()
        {
            return SelectedCells.Count > 0;
        }

        private void CutExecute()
        {
            // Cut goes through the same copy path as Copy, with the flag set to true.
            CopyCells(SelectedCells, true);
        }

        private bool CutCanExecute()
        {
            return SelectedCells.Count > 0;
        }

        private bool PasteCanExecute()
        {
            // Paste needs copied cell data in the buffer and a focused cell.
            return Buffer.GetData<CopyStatsTableCellsData>() != null
                && FocusedCell != null;
        }

        private bool CopyStyleCanExecute()
        {
            return FocusedCell != null
                && FocusedCell.HasStyle();
        }

        private bool PasteStyleCanExecute()
        {
            // Pasting a style needs a copied CellStyle and at least one target cell.
            return SelectedCells.Count > 0
                && Buffer.HasData<CellStyle>();
        }

        private void ClearExecute()
        {
            ClearCells(SelectedCells);
        }

        private bool ClearCanExecute()
        {
            return SelectedCells.Count > 0;
        }

        private bool canChangeCellContent()
        {
            return FocusedCell != null;
        }

        private void AddNicknameExecute(StatsTableCellViewModel cell)
        {
            // Replaces the cell's content with new, empty nickname content tied to this cell and
            // the undo manager.
            cell.Content = new NicknameCellContentViewModel(new NicknameCellContent(), UndoRedoManager, cell, true);
        }

        private void changeCellContentToText(StatsTableCellViewModel cell)
        {
            // Unlike the nickname handler, this one goes through SetContent rather than assigning
            // Content directly.
            cell.SetContent(new TextCellContentViewModel(new TextCellContent(), UndoRedoManager, cell, true));
        }

        private void contextAddLeftColumn(int column)
        {
            // Passes column + 1 and -1 as the first and third arguments; contextAddTopRow passes
            // its values in the second and fourth instead.
            ShiftCells(column + 1, 0, -1, 0);
        }

        private void contextAddTopRow(int row)
        {
            ShiftCells(0, row + 1, 0, -1);
        }

        private void deleteCell(StatsTableCellViewModel cell)
        {
            // Passes the last column and row the cell occupies: a cell at column 2 with span 3
            // ends at column 4.
            RemoveCellConsiderSpan(cell, cell.Column + cell.ColumnSpan - 1, cell.Row + cell.RowSpan - 1);
        }

        private bool canDeleteCell(StatsTableCellViewModel cell)
        {
            // Allowed only when the cell's origin lies inside the current column and row counts.
            return cell.Column < ColumnsCount && cell.Row < RowsCount;
        }

        private bool canInsertCell(StatsTableCellViewModel cell)
        {
            return cell.Column < ColumnsCount && cell.Row < RowsCount;
        }

        private void cellActualSizesChanged(StatsTableCellViewModel cell)
        {
            // Recomputes the table size over every row and column, not only the cell that changed.
            ActualHeight = GetRowsActualHeight(0, RowsCount);
            ActualWidth = GetColumnsActualWidth(0, ColumnsCount);
        }

        private void HandleAlignmentDialog_AlignmentChanged(object sender, EventArgs e)
        {
            // One undo transaction covers every selected cell, so a single undo reverts the whole
            // alignment change. The values come from the table-level alignment dialog.
            using (new UndoTransaction(UndoRedoManager, "Set alignment"))
                SelectedCells.ForEach(cell => {
                    cell.AlignmentDialog.SetAlignment(AlignmentDialog.GetVerticalAlignment(),
                                                      AlignmentDialog.GetHorizontalAlignment());
                });
        }
    }
}
