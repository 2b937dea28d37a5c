/*
 * Keeps the state of a grid used to pick a table size: the cells, the grid dimensions and the
 * selected row and column counts. Picking a cell selects every cell from the top-left corner up to
 * it. The size read back from the selected cells is raised to listeners through
 * UserSelectedTableSize.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace ZenreVex.Common
{
    public class TableSizeSelectionGridViewModel : global::Common.ObservableObject
    {
        public event EventHandler<TableSizeEventArgs> UserSelectedTableSize;
        
        public TableSizeSelectionCellViewModel LeftTopCell;

        private int rows;
        public int Rows { get { return this.rows; } set { this.rows = value; this.RaisePropertyChanged("Rows"); } }

        private int columns;
        public int Columns { get { return this.columns; } set { this.columns = value; this.RaisePropertyChanged("Columns"); } }

        private int selectedRows;
        public int SelectedRows { get { return this.selectedRows; } set { this.selectedRows = value; this.RaisePropertyChanged("SelectedRows"); } }

        private int selectedColumns;
        public int SelectedColumns { get { return this.selectedColumns; } set { this.selectedColumns = value; this.RaisePropertyChanged("SelectedColumns"); } }

        private ObservableCollection<TableSizeSelectionCellViewModel> cells;
        public ObservableCollection<TableSizeSelectionCellViewModel> Cells { get { return this.cells; } set { this.cells = value; this.RaisePropertyChanged("Cells"); } }

        public ICommand ClickCommand { get; set; }

        public ICommand UnselectAllCommand { get; set; }


        public global::Common.RelayCommand<TableSizeSelectionCellViewModel> SelectCellCommand { get; set; }

        public void SelectCells(int maxColumn, int maxRow)
        {
            // Indexes are zero-based, so each count is one more than the highest index; picking
            // column 2, row 1 gives 2 rows by 3 columns.
            this.SelectedRows = maxRow + 1;
            this.SelectedColumns = maxColumn + 1;

            foreach (var cell in this.Cells)
            {
                // Cells inside the rectangle from (0,0) to the given corner are selected and all
                // others cleared, so a smaller pick replaces a larger one.
                if (cell.Row <= maxRow && cell.Column <= maxColumn)
                    cell.IsSelected = true;
                else
                    cell.IsSelected = false;
            }
        }

        public void UnselectAll()
        {
            this.SelectedRows = 0;
            this.SelectedColumns = 0;
            foreach (var cell in this.Cells)
            {
                cell.IsSelected = false;
            }
        }

        public ICommand SelectCommand { get; set; }

        


        private TableSize getCurrentTableSizeSelection()
        {
            // Width and height are the largest selected column and row plus one; with no cell
            // selected, Max on the empty sequence throws InvalidOperationException.
            int width = this.Cells.Where(x => x.IsSelected).Max(x => x.Column) + 1;
            int height = this.Cells.Where(x => x.IsSelected).Max(x => x.Row) + 1;
            return new TableSize(width, height);
        }
        

        private void userSelectedTableSize()
        {
            // Nothing is raised when there are no subscribers.
            UserSelectedTableSize?.Invoke(this, new TableSizeEventArgs() { TableSize = getCurrentTableSizeSelection() });
        }

        private bool leftTopCellIsSelected()
        {
            // LeftTopCell is a public field; if it is still null, this throws
            // NullReferenceException.
            return LeftTopCell.IsSelected;
        }

        private void SelectCellAction(TableSizeSelectionCellViewModel leftTopCell)
        {
            // The passed cell's column and row become the far corner of the selected rectangle.
            SelectCells(leftTopCell.Column, leftTopCell.Row);
        }
    }
}
