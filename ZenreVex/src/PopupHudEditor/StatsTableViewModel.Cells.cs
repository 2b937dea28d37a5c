/*
 * Keeps the stats table's grid of cells: adding, inserting, replacing, merging and splitting
 * cells, finding and selecting them by grid position, and adjusting their padding when the table
 * is resized. Each cell covers the rectangle from (Column, Row) across ColumnSpan by RowSpan, and
 * the lookups test for overlap with that rectangle. Every addition passes through InsertCell,
 * which wires the cell's events, sets its Parent and can push an undo step. Merge and unmerge wrap
 * their steps in one UndoTransaction so they undo together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Runtime.CompilerServices;
using Common;
using Common.MathAddition;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.PopupHudEditor
{
	public partial class StatsTableViewModel
    {
		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<StatsTableCellViewModel> RemoveCellConsiderSpan(StatsTableCellViewModel cellToRemove, int maxRemovingColumn, int maxRemovingRow)
		{
			// Stays empty on the 1x1 path.
			var allCreated = new List<StatsTableCellViewModel>();
            if (cellToRemove.ColumnSpan == 1 && cellToRemove.RowSpan == 1)
                this.RemoveCell(cellToRemove);
            else
            {
                for (int xi = cellToRemove.Column; xi <= cellToRemove.Column + cellToRemove.ColumnSpan - 1; xi++)
                {
                    for (int yi = cellToRemove.Row; yi <= cellToRemove.Row + cellToRemove.RowSpan - 1; yi++)
                    {
                        if (xi > maxRemovingColumn || yi > maxRemovingRow)
                            allCreated.Add(this.AddCell(this.CreateNewCell(xi, yi)));
                    }
                }
                this.RemoveCell(cellToRemove);
            }
			return allCreated;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatsTableCellViewModel AddCell(StatsTableCellViewModel cell, bool pushUndo = true)
		{
			return this.InsertCell(this.Cells.Count, cell, pushUndo);
		}

	    [MethodImpl(MethodImplOptions.NoInlining)]
		public StatsTableCellViewModel InsertCell(int index, StatsTableCellViewModel cell, bool pushUndo = true)
		{
            if (pushUndo)
                this.UndoRedoManager.Push(new UndoRedoOperation<StatsTableViewModel>(state =>
                {
                    state.Cells.Remove(cell);
                }), this);

            cell.GotFocus				+= this.OnGotFocus;
            cell.LostFocus				+= this.OnLostFocus;
            cell.Selected				+= this.OnCellSelectChanged;
            cell.Unselected				+= this.OnCellSelectChanged;
            cell.DisplayOptionsChanged	+= this.OnCellDisplayOptionsChanged;

            cell.IsHighLightedChanged += this.OnIsCellHighlightedChanged;
            // Parent is assigned and CellAdded is raised only after the insert, so handlers
            // already find the cell in Cells.
            this.Cells.Insert(index, cell);
            cell.Parent = this;
            this.CellAdded?.Invoke(cell);
		    return cell;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatsTableCellViewModel MergeCells(List<StatsTableCellViewModel> cells)
		{
			var topLeftCell = cells.WithMinValue(cell => cell.Column + cell.Row);
			if (IsCellsMakeRectangle(cells))
			{
				using (new UndoTransaction(this.UndoRedoManager, "Merge cells"))
				{
					var rightBottomCell = cells.WithMaxValue(cell => cell.Column + cell.Row);
					// The span runs from the top-left column to the far edge of the bottom-right
					// cell. For example, top-left at column 1 and bottom-right at column 3 with
					// ColumnSpan 1 gives 3 - 1 + 1 = 3.
					topLeftCell.SetColumnSpan(rightBottomCell.Column + rightBottomCell.ColumnSpan - 1 - topLeftCell.Column + 1);
					topLeftCell.SetRownSpan(rightBottomCell.Row + rightBottomCell.RowSpan - 1 - topLeftCell.Row + 1);
					cells.Where(cell => cell != topLeftCell).ForEach(this.RemoveCell);
				}
			}
			return topLeftCell;
		}
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<StatsTableCellViewModel> UnmergeCells(IList<StatsTableCellViewModel> cells)
		{
		    using (new UndoTransaction(this.UndoRedoManager, "UnmergeCells"))
            {
                var newCells = new List<StatsTableCellViewModel>();
                foreach (var cell in cells.Where(cl => cl.IsMerged))
                {
                    // The cell's own position is passed as the limit, so every covered position
                    // except its top-left corner gets a fresh cell.
                    newCells.AddRange(this.RemoveCellConsiderSpan(cell, cell.Column, cell.Row));
					cell.SetColumnSpan(1);
					cell.SetRownSpan(1);
                    // The cell was removed by RemoveCellConsiderSpan, so it is put back at a
                    // position worked out from its neighbours.
                    this.InsertCell(this.GetEstimatedCellIndex(cell.Column, cell.Row), cell);
					newCells.Add(cell);
                }
				return newCells;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public int GetEstimatedCellIndex(int column, int row)
		{
			for (int i = 0; i < this.Cells.Count; i++)
			{
                var cell = this.Cells[i];
				if (column == cell.Column && row == cell.Row + cell.RowSpan)
					return i + 1;
				else if (cell.Row + cell.RowSpan > this.RowsCount && column == cell.Column + 1 && row == 0)
					return i + 1;
			}
            return this.Cells.Count;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatsTableCellViewModel GetCell(int column, int row)
		{
		    return this.Cells.FirstOrDefault(cell => cell.Column <= column && column < cell.Column + cell.ColumnSpan &&
		                                       cell.Row <= row && row < cell.Row + cell.RowSpan);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatsTableCellViewModel ReplaceCell(StatsTableCellViewModel cell)
		{
			// The query is lazy, so ToList collects the overlapping cells before any removal
			// changes Cells.
			this.GetCells(new IntRect(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan)).ToList().ForEach(this.RemoveCell);
		    this.AddCell(cell);
			return cell;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SelectCell(int column, int row, bool toSelect = true)
		{
			this.SelectCell(this.GetCell(column, row), toSelect);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SelectCell(StatsTableCellViewModel cell, bool toSelect = true)
		{
			cell.IsSelected = toSelect;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SelectCells(int minColumn, int minRow, int maxColumn, int maxRow, bool toSelect = true)
		{
			this.Cells.Where(cell => !(cell.Column + cell.ColumnSpan <= minColumn) &&
												  !(maxColumn <= cell.Column) &&
												  !(cell.Row + cell.RowSpan <= minRow) &&
												  !(maxRow <= cell.Row)).ToList().ForEach(cell => cell.IsSelected = toSelect);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<StatsTableCellViewModel> GetCells(IntRect bounds)
		{
			// IntRect's Right and Bottom lie one past the last covered column and row, which
			// matches the exclusive maximum the overload below expects.
			return this.GetCells(bounds.X, bounds.Y, bounds.Right, bounds.Bottom);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<StatsTableCellViewModel> GetCells(int minColumn, int minRow, int maxColumn, int maxRow)
		{
			return this.Cells.Where(cell => !(cell.Column + cell.ColumnSpan <= minColumn) &&
											!(maxColumn <= cell.Column) &&
											!(cell.Row + cell.RowSpan <= minRow) &&
											!(maxRow <= cell.Row));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UnselectAllCells()
		{
			this.SelectedCells.ToList().ForEach(cell => { cell.IsSelected = false; });
			this.SelectedCells.Clear();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnSizeChanged(double widthDelta, double heightDelta)
		{
			foreach (StatsTableCellViewModel cell in this.Cells)
			{
				Thickness newPadding = cell.Padding.Shift(-(widthDelta / 2d) / this.ColumnsCount, -(heightDelta / 2d) / this.RowsCount, -(widthDelta / 2d) / this.ColumnsCount, -(heightDelta / 2d) / this.RowsCount);
				if (newPadding.IsPositive())
					cell.Padding = newPadding;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnWidthChanged(double widthDelta, Directions draggingSide)
		{
			foreach (StatsTableCellViewModel cell in this.Cells)
			{
				Thickness newPadding = cell.Padding.Shift((draggingSide == Directions.Left) ? -(widthDelta / 2d) / this.ColumnsCount : 0d, 0, (draggingSide == Directions.Right) ? -(widthDelta / 2d) / this.ColumnsCount : 0, 0);
				if (newPadding.IsPositive())
					cell.Padding = newPadding;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnHeightChanged(double heightDelta, Directions draggingSide)
		{
			foreach (StatsTableCellViewModel cell in this.Cells)
			{
				Thickness newPadding = cell.Padding.Shift(0, (draggingSide == Directions.Top) ? -(heightDelta / 2d) / this.RowsCount : 0d, 0d, (draggingSide == Directions.Bottom) ? -(heightDelta / 2d) / this.RowsCount : 0d);
				if (newPadding.IsPositive())
					cell.Padding = newPadding;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatsTableCellViewModel CreateNewCell(int column, int row)
		{
			return new StatsTableCellViewModel(this, new StatsTableCell(column, row, new TextCellContent()), this.UndoRedoManager, false);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<StatsTableCellViewModel> GetWideCells()
		{
			return this.Cells.Where(cell => cell.IsWide());
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetColumnsCount(int count)
		{
			// The old value is read from the backing field before the change so the undo step can
			// restore it through the property.
			var oldColumnsCount = this.columnsCount;
			this.UndoRedoManager.Push(new UndoRedoOperation<StatsTableViewModel>(state =>
			{
				state.ColumnsCount = oldColumnsCount;
			}), this);
			this.ColumnsCount = count;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetRowsCount(int count)
		{
			// Captured before RowsCount changes, for the same reason as in SetColumnsCount.
			var oldRowsCount = this.rowsCount;
			this.UndoRedoManager.Push(new UndoRedoOperation<StatsTableViewModel>(state =>
			{
				state.RowsCount = oldRowsCount;
			}), this);
			this.RowsCount = count;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool IsCellsDefault(int startColumn, int startRow, int endColumn, int endRow)
		{
		    return
		        this.Cells.Where(
		               cell =>
		                   (startColumn <= cell.Column && cell.Column <= endColumn) &&
		                   (startRow <= cell.Row && cell.Row <= endRow))
		            .All(cell => cell.IsDefault);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatsTableCellViewModel FocusCell(int column, int row)
		{
			StatsTableCellViewModel cell = this.GetCell(column, row);
			cell.IsFocused = true;
			return cell;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static StatsTableCellViewModel GetTopRightCell(IList<StatsTableCellViewModel> cells)
		{
			int top = cells.Min(cell => cell.Row);
			return  cells.Where(cell => cell.Row == top).WithMaxValue(cell => cell.Column);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateDisplayOptionsMarkerOnSelection()
		{
			// The marker is only handled for selections of 1 to 99 cells; other sizes leave the
			// markers as they are.
			if (SelectedCells.Count < 100 && SelectedCells.Count > 0)
			{
                this.ResetDisplayOptionsMarkers(this.SelectedCells);

                var firstOptions = this.SelectedCells[0].DisplayOptions.GetModel();
				// Markers are already reset at this point, so a default first option set leaves
				// none shown.
				if (firstOptions.IsDefault())
					return;

				// Shows the marker on the top-right cell only when every selected cell's options
				// match the first one's.
				if (!SelectedCells.Any(cell => !cell.DisplayOptions.GetModel().CollectionPropertiesEquals(firstOptions)))
					GetTopRightCell(SelectedCells).IsDisplayOptionsMarkerShown = true;
			}
		}
	}
}
