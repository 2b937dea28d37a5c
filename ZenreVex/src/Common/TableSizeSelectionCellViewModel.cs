/*
 * Bindable state for one cell in a grid, identified by Row and Column, with a selection flag, each
 * property raising its change notification through the ObservableObject base. SelectCell is a
 * settable command, while OnSelectCell marks the cell selected.
 */
using System.Windows.Input;

namespace ZenreVex.Common
{
    public class TableSizeSelectionCellViewModel : global::Common.ObservableObject
    {
        private int row;

        public int Row
        {
            get
            { return row; }
            set
            {
                // There is no equality check, so setting the same value still notifies listeners.
                row = value;
                RaisePropertyChanged("Row");
            }
        }

        private int column;

        public int Column
        {
            get
            { return column; }
            set
            {
                column = value;
                RaisePropertyChanged("Column");
            }
        }

        private bool isSelected;

        public bool IsSelected
        {
            get
            { return isSelected;}
            set
            {
                isSelected = value;
                this.RaisePropertyChanged("IsSelected");
            }
        }

        public ICommand SelectCell { get; set; }

        /// <summary>
        /// Goes through the IsSelected setter, so listeners are notified.
        /// </summary>
        void OnSelectCell() => IsSelected = true;
    }
}
