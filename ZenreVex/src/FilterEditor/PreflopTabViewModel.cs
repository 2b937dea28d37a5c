/*
 * Two view models for a filter editor: a grid of preflop range cells mapped to and from a bool
 * array, and a tab holding that grid plus the hand details. The grid's SetModel builds one cell
 * per array slot, using PreflopDiagramHelper to turn each index into a column and row, and
 * subscribes to every cell's PropertyChanged so IsFullPreflopRange is recomputed whenever a cell
 * changes. GetModel walks the same index-to-position mapping to write the selections back. The tab
 * listens to HandDetails.IsDefaultChanged and the grid's IsFullChanged, and UpdateIsDefault sets
 * IsDefault from both.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.DataView;
using ZenreVex.Model;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace ZenreVex.FilterEditor
{
    public partial class PreflopRangeDialogViewModel : ViewModelBase<bool[]>, ISelectionScope
    {
        /// <summary>
        /// Raised only when IsFullPreflopRange actually flips. Starting from an empty delegate
        /// means it can be invoked with no subscribers.
        /// </summary>
        public event Action IsFullChanged = () => { };
        private ObservableCollection<PreflopRangeCellViewModel> cells;
        private bool isFullPreflopRange;
        private ICommand selectAllCommand;
        private ICommand unselectAllCommand;
        private ICommand invertCommand;

        public PreflopRangeDialogViewModel(bool[] model, object parent) : base(model, false, parent)
        {
            // Cells must exist before SetModel runs, because SetModel adds to this collection
            // rather than replacing it.
            Cells = new ObservableCollection<PreflopRangeCellViewModel>();
            InitCommands();
            SetModel(model);
        }

        public override void SetModel(bool[] model)
        {
            // The model array needs at least 169 entries; slot i becomes the cell at GetColumn(i),
            // GetRow(i).
            for (int index = 0; index < 169; index++)
            {
                PreflopRangeCellViewModel cell = new PreflopRangeCellViewModel(
                    PreflopDiagramHelper.GetColumn(index),
                    PreflopDiagramHelper.GetRow(index), model[index]);
                Cells.Add(cell);
                cell.PropertyChanged += OnCellPropertyChanged;
                // Recomputed after each cell is added, so the flag covers only the cells added so
                // far; e.g. if model[0] is false it stays false for the rest of the loop.
                UpdateFull();
            }
        }

        /// <summary>
        /// Fills the caller's array in place and returns that same array. Each slot is found
        /// through GetCell, a linear search over Cells.
        /// </summary>
        public override bool[] GetModel(bool[] model)
        {
            for (int index = 0; index < 169; index++)
                model[index] = GetCell(PreflopDiagramHelper.GetColumn(index), PreflopDiagramHelper.GetRow(index)).IsSelected;

            return model;
        }

        public ObservableCollection<PreflopRangeCellViewModel> Cells
        {
            get
            {
                return cells;
            }

            set
            {
                cells = value;
                RaisePropertyChanged(nameof(Cells));
            }
        }

        public Boolean IsFullPreflopRange
        {
            get
            {
                return isFullPreflopRange;
            }

            set
            {
                // IsFullChanged fires only on a real change, while the property notification is
                // raised on every set.
                bool changed = isFullPreflopRange != value;
                isFullPreflopRange = value;
                if (changed)
                {
                    IsFullChanged();
                }

                RaisePropertyChanged(nameof(IsFullPreflopRange));
            }
        }

        public ICommand SelectAllCommand
        {
            get
            {
                return selectAllCommand;
            }

            set
            {
                selectAllCommand = value;
            }
        }

        public ICommand UnselectAllCommand
        {
            get
            {
                return unselectAllCommand;
            }

            set
            {
                unselectAllCommand = value;
            }
        }

        public ICommand InvertCommand
        {
            get
            {
                return invertCommand;
            }

            set
            {
                invertCommand = value;
            }
        }

        void InitCommands()
        {
            // Each command wraps a private method that edits the cells directly.
            UnselectAllCommand = new RelayCommand(UnselectAll);
            SelectAllCommand = new RelayCommand(SelectAll);
            InvertCommand = new RelayCommand(Invert);
        }

        private void Invert()
        {
            // Every cell change that raises PropertyChanged reruns UpdateFull over all cells.
            Cells.ForEach(x => { x.IsSelected = !x.IsSelected; });
        }

        private void SelectAll()
        {
            // Only cells not yet selected are written, so already-selected cells raise no change.
            Cells.Where(x => x.IsSelected == false).ForEach(x => { x.IsSelected = true; });
        }

        public PreflopRangeCellViewModel GetCell(int column, int row)
        {
            // Returns null when no cell has that column and row.
            return Cells.FirstOrDefault(x => x.Column == column && x.Row == row);
        }

        private void UnselectAll()
        {
            Cells.ForEach(x => { x.IsSelected = false; });
        }

        public void OnSelectionInitiated(SelectionInitiatedArgs args)
        {
            // Toggles the cell that started the selection through SetIsSelected rather than the
            // IsSelected setter.
            PreflopRangeCellViewModel cell = args.Source.Cast<PreflopRangeCellViewModel>();
            cell.SetIsSelected(!cell.IsSelected);
        }

        void UpdateFull()
        {
            // All returns true on an empty collection, so an empty grid counts as full.
            IsFullPreflopRange = Cells.All(x => x.IsSelected);
        }

        private void OnCellPropertyChanged(object o, System.ComponentModel.PropertyChangedEventArgs e)
        {
            UpdateFull();
        }
    }

    public class PreflopTabViewModel : ViewModelBase<Filter>, ISelectable
    {
        #region Variables
        /// <summary>
        /// Raised only when IsSelected goes from false to true, not on deselection or on repeated
        /// true.
        /// </summary>
        public event Action<PreflopTabViewModel> Selected = (a) => { };
        UndoRedoManager undoRedoManager;
        bool isSelected;
        HandDetailsViewModel handDetails;
        PreflopRangeDialogViewModel preflopRange;
        bool isDefault;
        #endregion

        public UndoRedoManager UndoRedoManager
        {
            get
            {
                return undoRedoManager;
            }

            set
            {
                undoRedoManager = value;
            }
        }

        public PreflopTabViewModel(Filter model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        public override void SetModel(Filter model)
        {
            // Rebuilt on each SetModel; the event subscriptions below attach to the new instances.
            HandDetails = new HandDetailsViewModel(model.HandOptions, true, null);
            HandDetails.IsDefaultChanged += UpdateIsDefault;

            PreflopRange = new PreflopRangeDialogViewModel(model.HandStregth.PreflopRange, null);
            PreflopRange.IsFullChanged += UpdateIsDefault;

            // Needed for the initial state, since the subscribed events only fire on later
            // changes.
            UpdateIsDefault();
        }

        public override Filter GetModel(Filter model)
        {
            model.HandOptions = HandDetails.GetModel();
            model.HandStregth.PreflopRange = PreflopRange.GetModel();
            // Derived from the written array rather than from the view model's flag; one false
            // entry makes it false.
            model.HandStregth.IsFullPreflopRange = model.HandStregth.PreflopRange.All(x => x);
            return model;
        }

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }

            set
            {
                bool changed = isSelected != value;
                isSelected = value;
                // Property change is still raised on every set, even when the value is unchanged.
                if (changed && value)
                {
                    Selected(this);
                }

                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        public HandDetailsViewModel HandDetails
        {
            get
            {
                return handDetails;
            }

            set
            {
                handDetails = value;
                RaisePropertyChanged(nameof(HandDetails));
            }
        }

        public PreflopRangeDialogViewModel PreflopRange
        {
            get
            {
                return preflopRange;
            }

            set
            {
                preflopRange = value;
                RaisePropertyChanged(nameof(PreflopRange));
            }
        }

        public bool IsDefault
        {
            get
            {
                return isDefault;
            }

            set
            {
                isDefault = value;
                RaisePropertyChanged(nameof(IsDefault));
            }
        }

        #region Functions

        private void UpdateIsDefault()
        {
            // Default only if both hold: e.g. default hand details with one unselected cell gives
            // false.
            IsDefault = HandDetails.IsDefault && PreflopRange.IsFullPreflopRange;
        }

        #endregion
    }
}
