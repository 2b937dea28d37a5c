/*
 * Keeps an editable grid of stats cells in sync with a StatsTable model. SetModel wraps each model
 * cell in a cell view model and copies the row count, column count and HUD flag; GetModel writes
 * them back into a model passed in. Selection lives in SelectedCells, whose CollectionChanged
 * handler is attached in the constructor. Focus changes go through FocusedCell, which raises
 * GotFocusedCell or LostFocusedCell. Commands are held in fields and exposed as properties. The
 * constructor builds the collections and commands before loading the model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatsTableViewModel : ViewModelBase<StatsTable>, IDropReceiver<PostflopDiagramDragInfo>, IActualSizeObserver, IMultipleFiltersContainer, IMassCloneable, IKeyboardScope
    {
        /// <summary>
        /// Set once in the constructor from its argument and shared with callers; the field is
        /// readonly, so the manager cannot be swapped later.
        /// </summary>
        public readonly UndoRedoManager UndoRedoManager;

        public event Action<StatsTableCellViewModel> PreviewCellDeleted;
        /// <summary>
        /// Raised by the FocusedCell setter with the newly focused cell, only when focus moves to a
        /// non-null cell.
        /// </summary>
        public event Action<StatsTableCellViewModel> GotFocusedCell;
        /// <summary>
        /// Raised by the FocusedCell setter with the previously focused cell, only when focus is
        /// cleared to null.
        /// </summary>
        public event Action<StatsTableCellViewModel> LostFocusedCell;
        public event Action<StatsTableCellViewModel> CellAdded;
        public event Action<StatsTableCellViewModel> CellRemoved;

        private List<StatsTableCellViewModel> cellsBuffer;

        /// <summary>
        /// Created empty in the constructor and public, so other code can fill or read it directly.
        /// </summary>
        public List<StatsTableCellViewModel> HighlightedCells;

        private ObservableCollection<StatsTableCellViewModel> cells;
        /// <summary>
        /// Backing field for RowsCount; loaded from model.RowCount and written back in GetModel.
        /// </summary>
        private int rowsCount;
        private int columnsCount;
        private ObservableCollection<StatsTableCellViewModel> selectedCells;
        private StatsTableCellViewModel focusedCell;
        private AlignmentDialogViewModel alignmentDialog;
        private bool isSelectionEmpty;
        /// <summary>
        /// Copied to and from StatsTable.DisplayAsTableInHud in SetModel and GetModel.
        /// </summary>
        private bool displayAsTableInHud;
        /// <summary>
        /// Backing fields for the measured size; GetModel does not copy them, so they are not
        /// stored in the model.
        /// </summary>
        private double actualWidth;
        private double actualHeight;
        /// <summary>
        /// Backing fields for the command properties below; those setters raise no change
        /// notification.
        /// </summary>
        private ICommand deleteRowCommand;
        private ICommand deleteColumnCommand;
        private ICommand deleteRowsCommand;
        private ICommand deleteColumnsCommand;
        private ICommand addColumnLeftCommand;
        private ICommand addColumnRightCommand;
        private ICommand addRowAboveCommand;
        private ICommand addRowBelowCommand;
        private ICommand copyCommand;
        private ICommand cutCommand;
        private ICommand pasteCommand;
        private ICommand mergeCellsCommand;
        private ICommand unmergeCellsCommand;
        private RelayCommand<Alignment> setAlignmentCommand;
        private ICommand copyStyleCommand;
        private ICommand pasteStyleCommand;
        private ICommand clearCommand;
        private RelayCommand<StatsTableCellViewModel> createFilterCommand;
        private RelayCommand<StatsTableCellViewModel> createBadgeCommand;
        private RelayCommand<StatsTableCellViewModel> createExpressionStatCommand;
        private RelayCommand<StatsTableCellViewModel> insertFilterCommand;
        private RelayCommand<StatsTableCellViewModel> cellCommand1;
        private RelayCommand<StatsTableCellViewModel> cellCommand2;
        private RelayCommand<StatsTableCellViewModel> cellCommand3;
        private RelayCommand<StatsTableCellViewModel> cellCommand4;
        private RelayCommand<StatsTableCellViewModel> cellCommand5;
        private ICommand extraCommand;
        private RelayCommand<StatsTableCellViewModel> cellCommand6;
        private RelayCommand<StatsTableCellViewModel> cellCommand7;
        private RelayCommand<StatsTableCellViewModel> cellCommand8;

        /// <summary>
        /// The order matters: Cells and SelectedCells must exist before SetModel adds cells, and
        /// the selection handler is attached before any cell can be selected. CreateCommands also
        /// runs before SetModel, and AddAlignmentDialogEventHandlers runs last.
        /// </summary>
        public StatsTableViewModel(StatsTable model, UndoRedoManager undoRedoManager, object parent = null) : base(model, false, parent)
        {
            UndoRedoManager = undoRedoManager;
            Cells = new ObservableCollection<StatsTableCellViewModel>();
            SelectedCells = new ObservableCollection<StatsTableCellViewModel>();
            // Attached to this collection instance; if SelectedCells is later replaced through its
            // setter, the handler stays on this original collection.
            SelectedCells.CollectionChanged += HandleSelectedCellsCountChanged;
            cellsBuffer = new List<StatsTableCellViewModel>();
            HighlightedCells = new List<StatsTableCellViewModel>();
            CreateCommands();
            // Loads the model after the collections exist, because SetModel appends to Cells.
            SetModel(model);
            AddAlignmentDialogEventHandlers();
        }

        /// <summary>
        /// Dispatcher.Invoke runs the action synchronously on the UI thread and blocks the caller
        /// until it finishes; when Application.Current is null, the null-conditional skips the
        /// action entirely.
        /// </summary>
        private void DispatchAction(Action action) => Application.Current?.Dispatcher.Invoke(action);

        /// <summary>Drops from the selection the cells no longer in the table.</summary>
        private void UncheckRemovedCells() => SelectedCells.Where(x => !Cells.Contains(x)).ToList().ForEach(x => SelectedCells.Remove(x));

        /// <summary>
        /// Wraps the single cell in a one-element list and returns whatever the list overload
        /// returns.
        /// </summary>
        public List<StatsTableCellViewModel> UnmergeCells(StatsTableCellViewModel cell) => UnmergeCells(new List<StatsTableCellViewModel> { cell });

        /// <summary>
        /// Raises a change for Cells without replacing the collection, so bindings read the same
        /// collection again.
        /// </summary>
        private void OnModified() => RaisePropertyChanged(nameof(Cells));

        /// <summary>
        /// The parameter shadows the cells field, so only the cells passed in have their marker
        /// cleared.
        /// </summary>
        private void ResetDisplayOptionsMarkers(IEnumerable<StatsTableCellViewModel> cells) => cells.ForEach(x => x.IsDisplayOptionsMarkerShown = false);

        /// <summary>
        /// Ignores which cell changed and recomputes the markers from the current selection.
        /// </summary>
        private void OnCellDisplayOptionsChanged(StatsTableCellViewModel cell) => UpdateDisplayOptionsMarkerOnSelection();

        #region Model

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(StatsTable model)
        {
            // Appends one new cell view model per model cell, in model order, without clearing
            // Cells first; the false argument is passed to AddCell for every cell loaded here.
            model.Cells.ForEach(x => AddCell(new StatsTableCellViewModel(x, this), false));

            // Counts and the HUD flag are assigned after the cells are added, so their change
            // notifications fire once the cells are already in place.
            RowsCount = model.RowCount;
            ColumnsCount = model.ColumnCount;
            DisplayAsTableInHud = model.DisplayAsTableInHud;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override StatsTable GetModel(StatsTable model)
        {
            // Each cell writes into a fresh StatsTableCell, and the list follows the order of
            // Cells. The model passed in is changed in place and returned as the same instance.
            model.Cells = Cells.Select(x => x.GetModel(new StatsTableCell())).ToList();
            model.RowCount = RowsCount;
            model.ColumnCount = ColumnsCount;
            model.DisplayAsTableInHud = DisplayAsTableInHud;
            return model;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Replacing the collection raises a Cells change; handlers attached to the old collection
        /// do not move to the new one.
        /// </summary>
        public ObservableCollection<StatsTableCellViewModel> Cells
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => cells;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                cells = value;
                RaisePropertyChanged("Cells");
            }
        }

        /// <summary>
        /// No range check: any int is stored, and a change is raised on every set, even when the
        /// value is the same.
        /// </summary>
        public int RowsCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => rowsCount;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                rowsCount = value;
                RaisePropertyChanged("RowsCount");
            }
        }

        /// <summary>
        /// Same as RowsCount: no validation, and a notification on every set.
        /// </summary>
        public int ColumnsCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => columnsCount;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                columnsCount = value;
                RaisePropertyChanged("ColumnsCount");
            }
        }

        public ObservableCollection<StatsTableCellViewModel> SelectedCells
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => selectedCells;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                selectedCells = value;
                RaisePropertyChanged("SelectedCells");
            }
        }

        /// <summary>
        /// Events fire only when the value really changes. For example, A to B raises
        /// GotFocusedCell(B) with no LostFocusedCell for A, and B to null raises
        /// LostFocusedCell(B).
        /// </summary>
        public StatsTableCellViewModel FocusedCell
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => focusedCell;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (focusedCell != value)
                {
                    // The old cell is kept before the field is overwritten, so LostFocusedCell can
                    // still report it after focus is cleared.
                    var oldFocusedCell = focusedCell;
                    focusedCell = value;

                    if (value != null)
                        GotFocusedCell(value);
                    else
                        LostFocusedCell(oldFocusedCell);
                }

                // Raised on every set, including when the value is unchanged and no focus event
                // fired.
                RaisePropertyChanged("FocusedCell");
            }
        }

        public AlignmentDialogViewModel AlignmentDialog
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => alignmentDialog;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                alignmentDialog = value;
                RaisePropertyChanged("AlignmentDialog");
            }
        }

        /// <summary>
        /// Stored as given; nothing in this part derives it from SelectedCells.
        /// </summary>
        public bool IsSelectionEmpty
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => isSelectionEmpty;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isSelectionEmpty = value;
                RaisePropertyChanged("IsSelectionEmpty");
            }
        }

        /// <summary>
        /// Persisted through SetModel and GetModel; a change is raised on every set.
        /// </summary>
        public bool DisplayAsTableInHud
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => displayAsTableInHud;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                displayAsTableInHud = value;
                RaisePropertyChanged("DisplayAsTableInHud");
            }
        }

        /// <summary>
        /// Marked UndoRedoTestIgnore, and like ActualHeight it is not written to the model by
        /// GetModel.
        /// </summary>
        [UndoRedoTestIgnore]
        public double ActualWidth
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => actualWidth;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                actualWidth = value;
                RaisePropertyChanged("ActualWidth");
            }
        }

        [UndoRedoTestIgnore]
        public double ActualHeight
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => actualHeight;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                actualHeight = value;
                RaisePropertyChanged("ActualHeight");
            }
        }

        /// <summary>
        /// Like the other command properties, the setter raises no PropertyChanged, so controls
        /// already bound keep the old command if it is replaced.
        /// </summary>
        public ICommand DeleteRowCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => deleteRowCommand;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set => deleteRowCommand = value;
        }

        public ICommand DeleteColumnCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => deleteColumnCommand;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set => deleteColumnCommand = value;
        }

        public ICommand DeleteRowsCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => deleteRowsCommand;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set => deleteRowsCommand = value;
        }

        public ICommand DeleteColumnsCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => deleteColumnsCommand;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set => deleteColumnsCommand = value;
        }

        public ICommand AddColumnLeftCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => addColumnLeftCommand;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set => addColumnLeftCommand = value;
        }

        public ICommand AddColumnRightCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => addColumnRightCommand;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set => addColumnRightCommand = value;
        }

        public ICommand AddRowAboveCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => addRowAboveCommand;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set => addRowAboveCommand = value;
        }

        public ICommand AddRowBelowCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => addRowBelowCommand;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set => addRowBelowCommand = value;
        }

        public ICommand CopyCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => copyCommand;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set => copyCommand = value;
        }

        public ICommand CutCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => cutCommand;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set => cutCommand = value;
        }

        public ICommand PasteCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => pasteCommand;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set => pasteCommand = value;
        }

        public ICommand MergeCellsCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => mergeCellsCommand;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set => mergeCellsCommand = value;
        }

        public ICommand UnmergeCellsCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => unmergeCellsCommand;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set => unmergeCellsCommand = value;
        }

        /// <summary>
        /// Typed with Alignment, so the bound command parameter is the alignment to apply.
        /// </summary>
        public RelayCommand<Alignment> SetAlignmentCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => setAlignmentCommand;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set => setAlignmentCommand = value;
        }

        public ICommand CopyStyleCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => copyStyleCommand;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set => copyStyleCommand = value;
        }

        public ICommand PasteStyleCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => pasteStyleCommand;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set => pasteStyleCommand = value;
        }

        public ICommand ClearCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => clearCommand;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set => clearCommand = value;
        }

        /// <summary>
        /// This and the next three commands take the target cell as their parameter.
        /// </summary>
        public RelayCommand<StatsTableCellViewModel> CreateFilterCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => createFilterCommand;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set => createFilterCommand = value;
        }

        public RelayCommand<StatsTableCellViewModel> CreateBadgeCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => createBadgeCommand;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set => createBadgeCommand = value;
        }

        public RelayCommand<StatsTableCellViewModel> CreateExpressionStatCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => createExpressionStatCommand;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set => createExpressionStatCommand = value;
        }

        public RelayCommand<StatsTableCellViewModel> InsertFilterCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => insertFilterCommand;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set => insertFilterCommand = value;
        }

        #endregion
    }
}
