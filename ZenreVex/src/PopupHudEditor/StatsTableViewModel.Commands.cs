/*
 * Builds the stats table's editing commands and implements many of their handlers for the table
 * view model. CreateCommands pairs each command property with an execute method and, for most, a
 * can-execute predicate. Cell commands take the target StatsTableCellViewModel as their parameter,
 * while table-wide commands act on FocusedCell or SelectedCells. Insert handlers open a search
 * dialog and put the chosen entity into the cell. Create handlers make a new entity through a
 * factory, put it in the cell and then open its editor. Paste and style commands exchange data
 * through the shared Buffer, and paste and style paste group their changes in one undo transaction
 * each.
 */
namespace ZenreVex.PopupHudEditor
{
    using System.Linq;
    using System.Windows.Input;
    using global::Common;
    using Common;
    using Common.UndoRedo.Zenmenia;
    using ZenreVex.Model;

    public partial class StatsTableViewModel
    {
        public RelayCommand<StatsTableCellViewModel> InsertBadgeCommand { get; set; }
        public RelayCommand<StatsTableCellViewModel> InsertExpressionStatCommand { get; set; }
        public RelayCommand<StatsTableCellViewModel> CloneCommand { get; set; }
        public RelayCommand<StatsTableCellViewModel> CloneAndReplaceCommand { get; set; }
        public RelayCommand<StatsTableCellViewModel> EditCommand { get; set; }
        /// <summary>
        /// Typed as ICommand rather than a generic RelayCommand because it takes no cell parameter
        /// and works on FocusedCell.
        /// </summary>
        public ICommand AddPostflopDiagramCommand { get; set; }
        public RelayCommand<StatsTableCellViewModel> AddNotesIconCommand { get; set; }
        public RelayCommand<StatsTableCellViewModel> AddNicknameCommand { get; set; }
        public RelayCommand<StatsTableCellViewModel> AddHandsCounterCommand { get; set; }

        /// <summary>
        /// Each read of this property builds a new RelayCommand, so two reads never return the same
        /// instance.
        /// </summary>
        public ICommand MassCloneCommand
        {
            get { return new RelayCommand(MassCloneExecute, MassCloneCanExecute); }
        }

        /// <summary>
        /// Must run before the view binds to the command properties, since the properties it
        /// assigns are null until then.
        /// </summary>
        private void CreateCommands()
        {
            MergeCellsCommand = new RelayCommand(MergeCellsExecute, MergeCellsCanExecute);
            UnmergeCellsCommand = new RelayCommand(UnmergeCellsExecute, UnmergeCellsCanExecute);
            CopyCommand = new RelayCommand(CopyExecute, CopyCanExecute);
            CutCommand = new RelayCommand(CutExecute, CutCanExecute);
            PasteCommand = new RelayCommand(PasteExecute, PasteCanExecute);
            CopyStyleCommand = new RelayCommand(CopyStyleExecute, CopyStyleCanExecute);
            PasteStyleCommand = new RelayCommand(PasteStyleExecute, PasteStyleCanExecute);
            ClearCommand = new RelayCommand(ClearExecute, ClearCanExecute);
            AddPostflopDiagramCommand = new RelayCommand(AddPostflopDiagramExecute, AddPostflopDiagramCanExecute);

            CreateFilterCommand = new RelayCommand<StatsTableCellViewModel>(CreateFilterExecute, CreateFilterCanExecute);
            CreateBadgeCommand = new RelayCommand<StatsTableCellViewModel>(CreateBadgeExecute, CreateBadgeCanExecute);
            CreateExpressionStatCommand = new RelayCommand<StatsTableCellViewModel>(CreateExpressionStatExecute, CreateExpressionStatCanExecute);

            InsertFilterCommand = new RelayCommand<StatsTableCellViewModel>(InsertFilterExecute, InsertFilterCanExecute);
            InsertBadgeCommand = new RelayCommand<StatsTableCellViewModel>(InsertBadgeExecute, InsertBadgeCanExecute);
            InsertExpressionStatCommand = new RelayCommand<StatsTableCellViewModel>(InsertExpressionStatExecute, InsertExpressionStatCanExecute);

            EditCommand = new RelayCommand<StatsTableCellViewModel>(EditExecute, EditCanExecute);
            // Clone and clone-and-replace are enabled whenever the cell has content. Their execute
            // methods do nothing if that content lacks the matching interface.
            CloneCommand = new RelayCommand<StatsTableCellViewModel>(CloneExecute, cell => cell.Content != null);
            CloneAndReplaceCommand = new RelayCommand<StatsTableCellViewModel>(CloneAndReplaceExecute, cell => cell.Content != null);
            // The notes icon and nickname commands are built without a can-execute predicate, so
            // they are always enabled.
            AddNotesIconCommand = new RelayCommand<StatsTableCellViewModel>(AddNotesIconCellExecute);
            AddNicknameCommand = new RelayCommand<StatsTableCellViewModel>(AddNicknameExecute);
            // The hands counter reuses the badge insert predicate, which only checks that a cell
            // was passed.
            AddHandsCounterCommand = new RelayCommand<StatsTableCellViewModel>(AddHandsCounterExecute, InsertBadgeCanExecute);

            AddColumnLeftCommand = new RelayCommand(AddColumnLeftExecute, AddColumnLeftCanExecute);
            AddColumnRightCommand = new RelayCommand(AddColumnRightExecute, AddColumnRightCanExecute);
            DeleteColumnCommand = new RelayCommand(DeleteColumnExecute, DeleteColumnCanExecute);
            DeleteColumnsCommand = new RelayCommand(DeleteColumnsExecute, DeleteColumnsCanExecute);
            AddRowAboveCommand = new RelayCommand(AddRowAboveExecute, AddRowAboveCanExecute);
            AddRowBelowCommand = new RelayCommand(AddRowBelowExecute, AddRowBelowCanExecute);
            DeleteRowCommand = new RelayCommand(DeleteRowExecute, DeleteRowCanExecute);
            DeleteRowsCommand = new RelayCommand(DeleteRowsExecute, DeleteRowsCanExecute);
        }

        public void PasteExecute()
        {
            // Returns without an undo entry when the buffer holds no cells data, for example after
            // only a style was copied.
            var cutData = Buffer.GetData<CopyStatsTableCellsData>();
            if (cutData == null)
                return;

            using (new UndoTransaction(UndoRedoManager, "PasteExecute"))
            {
                // Pasting comes before clearing the source so that, when cutting within one table,
                // the copied content is read before the original cells are emptied. Both steps
                // share one undo transaction, so a single undo reverts the move.
                // Cut cells are stored with coordinates relative to the cut block, so the block's
                // origin in the source table is added back to find the source cells there. They
                // are found before pasting, as the paste may insert rows that move them or put
                // pasted cells where they stood.
                var sourceCells = cutData.Cells.Select(cell => cutData.ParentTable.GetCell(cell.Column + cutData.InitialColumnInParentTable, cell.Row + cutData.InitialRowInParentTable)).ToList();
                PasteCells(cutData.Cells);
                if (cutData.ToCut)
                {
                    var cellsToClear = new System.Collections.Generic.List<StatsTableCellViewModel>();
                    foreach (var cellInThisTable in sourceCells)
                    {
                        // Source cells that were not found, or that the paste replaced, are no
                        // longer in the table and are skipped, so pasted cells are never cleared.
                        if (cellInThisTable == null || !cellInThisTable.IsVisible)
                            continue;

                        cellsToClear.Add(cellInThisTable);
                    }

                    // Source cells are unmerged and then cleared before their content is set to null.
                    // Unmerging first takes a merged cell out of the table only once, so undo can
                    // put it back.
                    cutData.ParentTable.UnmergeCells(cellsToClear);
                    cutData.ParentTable.ClearCells(cellsToClear);
                    // Content that supports font templates has its template removed while it is
                    // still attached, because the next step sets the content to null.
                    cellsToClear.Select(viewModel => viewModel.Content).OfType<IHasTemplatableFontOptionsViewModel>().ForEach(viewModel => viewModel.RemoveTemplate());
                    cellsToClear.ForEach(cell => cell.SetContent(null));
                    // Clearing the flag on this data object means that, if the same object is read
                    // again, a later paste leaves the source cells alone and acts as a copy.
                    cutData.ToCut = false;
                }
            }
        }

        public void InsertFilterExecute(StatsTableCellViewModel cell)
        {
            // A null result from the dialog leaves the cell unchanged. Otherwise the filter is
            // wrapped in stat content tied to this table's undo manager and cell.
            var filter = SearchMultiEntityDialogService.ShowFilterSearchDialog();
            if (filter == null)
                return;

            cell.SetContent(new FilterCellContentViewModel(new StatCellContent<Filter>(filter), UndoRedoManager, cell));
        }

        public void InsertBadgeExecute(StatsTableCellViewModel cell)
        {
            // Unlike the filter and expression stat inserts, the badge view model is built without
            // the undo manager. It gets a boolean flag and the cell instead.
            Badge badge = SearchMultiEntityDialogService.ShowSearchDialog<Badge>();
            if (badge == null)
                return;

            cell.SetContent(new BadgeCellContentViewModel(new BadgeCellContent(badge), true, cell));
        }

        public void InsertExpressionStatExecute(StatsTableCellViewModel cell)
        {
            ExpressionStat expressionStat = SearchMultiEntityDialogService.ShowSearchDialog<ExpressionStat>();
            if (expressionStat == null)
                return;

            cell.SetContent(new ExpressionStatCellContentViewModel(new StatCellContent<ExpressionStat>(expressionStat), UndoRedoManager, cell));
        }

        public void AddHandsCounterExecute(StatsTableCellViewModel cell)
        {
            Filter filter = SearchMultiEntityDialogService.ShowFilterSearchDialog();
            if (filter == null)
                return;

            // The hands counter content stores only the chosen filter's Id, not the Filter object.
            cell.SetContent(new HandsCounterCellContentViewModel(new HandsCounterCellContent {FilterId = filter.Id}, UndoRedoManager, cell));
        }

        public void CreateFilterExecute(StatsTableCellViewModel cell)
        {
            // The cell refers to the new filter only by its EntityId. The content is set before
            // the editor opens, so the cell already shows the new entity while it is being edited.
            Filter newEntity = Workflow.Get<Factory<Filter>>().CreateObject();
            cell.SetContent(new FilterCellContentViewModel(new StatCellContent<Filter> {EntityId = newEntity.Id}, UndoRedoManager, cell));
            CreateEntityExecute(newEntity);
        }

        public void CreateBadgeExecute(StatsTableCellViewModel cell)
        {
            Badge newBadge = Workflow.Get<Factory<Badge>>().CreateObject();
            // Badge and expression stat view models come from EditorFactory rather than a direct
            // constructor. Their editors are opened here, not through CreateEntityExecute.
            cell.SetContent(EditorFactory.GetViewModel(new BadgeCellContent(newBadge), UndoRedoManager, cell));
            Workflow.Get<IMultiEntityEditorService<Badge>>().ShowEditor(newBadge);
        }

        public void CreateExpressionStatExecute(StatsTableCellViewModel cell)
        {
            ExpressionStat expressionStat = Workflow.Get<Factory<ExpressionStat>>().CreateObject();
            cell.SetContent(EditorFactory.GetViewModel(new StatCellContent<ExpressionStat>(expressionStat), this.UndoRedoManager, cell));
            Workflow.Get<IMultiEntityEditorService<ExpressionStat>>().ShowEditor(expressionStat);
        }

        /// <summary>
        /// Resolves the editor service for the entity's own type T through Workflow and opens that
        /// entity in it.
        /// </summary>
        private void CreateEntityExecute<T>(T entity) where T : MultiEntity
        {
            Workflow.Get<IMultiEntityEditorService<T>>().ShowEditor(entity);
        }

        public void AddPostflopDiagramExecute()
        {
            // The stored diagram info is cloned before its drop position is set, and the position
            // is written on the clone. Receive then handles it as a drop at the focused cell.
            // AddPostflopDiagramCanExecute requires both FocusedCell and the stored info to be
            // non-null.
            PostflopDiagramDragInfo lastPostflopDiagramInfo = ConfigPopupHudEditor.I.LastPostflopDiagramInfo.CloneByProto();
            lastPostflopDiagramInfo.DropColumn = FocusedCell.Column;
            lastPostflopDiagramInfo.DropRow = FocusedCell.Row;
            Receive(lastPostflopDiagramInfo);
        }

        public void PasteStyleExecute()
        {
            using (new UndoTransaction(UndoRedoManager, "PasteStyle"))
            {
                // The buffer is read inside the transaction. The early return still disposes it,
                // so an empty transaction is closed.
                var style = Buffer.GetData<CellStyle>();
                if (style == null)
                    return;

                // Only selected cells whose IsVisible is true get the style. Each one receives a
                // separate CloneByProto result rather than the buffered style object itself.
                foreach (StatsTableCellViewModel cell in SelectedCells.Where(cell => cell.IsVisible))
                {
                    cell.ApplyStyle(style.CloneByProto());
                }
            }
        }

        public void CopyStyleExecute()
        {
            // Stores a copy of the focused cell's style, made by ObjectCopierProto.
            // PasteStyleExecute later reads it with Buffer.GetData<CellStyle>.
            Buffer.SetData(new ObjectCopierProto().Clone(FocusedCell.GetStyle()));
        }

        public void DeleteColumnExecute()
        {
            // The position is saved before deletion because the focused cell itself is removed
            // with its column.
            int focusedCellColumn = FocusedCell.Column;
            int focusedCellRow = FocusedCell.Row;
            DeleteColumn(FocusedCell.Column);

            // Focus goes to the cell now at the saved position and, failing that, to the one a
            // column to the left. For example, if the deleted column was the last one, column 3,
            // GetCell(3, row) returns null and GetCell(2, row) is used. If both lookups fail,
            // nothing is focused.
            StatsTableCellViewModel newFocusedCell = GetCell(focusedCellColumn, focusedCellRow) ?? GetCell(focusedCellColumn - 1, focusedCellRow);
            if (newFocusedCell != null)
                newFocusedCell.IsFocused = true;
        }

        private bool AddPostflopDiagramCanExecute() => FocusedCell != null && ConfigPopupHudEditor.I.LastPostflopDiagramInfo != null;

        private bool CreateFilterCanExecute(StatsTableCellViewModel cell) => cell != null;

        private bool CreateBadgeCanExecute(StatsTableCellViewModel cell) => cell != null;

        private bool CreateExpressionStatCanExecute(StatsTableCellViewModel cell) => cell != null;

        private bool InsertFilterCanExecute(StatsTableCellViewModel cell) => cell != null;

        private bool InsertBadgeCanExecute(StatsTableCellViewModel cell) => cell != null;

        private bool InsertExpressionStatCanExecute(StatsTableCellViewModel cell) => cell != null;

        /// <summary>
        /// The cast throws if the content does not implement IHasEditExecute. EditCanExecute guards
        /// against this by checking the same interface, and it also handles a null cell.
        /// </summary>
        public void EditExecute(StatsTableCellViewModel cell) => ((IHasEditExecute)cell.Content).EditExecute();

        private bool EditCanExecute(StatsTableCellViewModel cell) => cell?.Content is IHasEditExecute;

        /// <summary>
        /// The null-conditional call makes this a no-op for content without IHasCloneExecute.
        /// </summary>
        public void CloneExecute(StatsTableCellViewModel cell) => (cell.Content as IHasCloneExecute)?.CloneExecute();

        public void CloneAndReplaceExecute(StatsTableCellViewModel cell) => (cell.Content as IHasCloneAndReplaceExecute)?.CloneAndReplaceExecute();

        public void AddNotesIconCellExecute(StatsTableCellViewModel cell) => cell.SetContent(new NotesIconCellContentViewModel(new NotesIconCellContent(), cell));

        public void DeleteRowExecute()
        {
            // Unlike the column deletion above, this returns early when nothing is focused.
            if (FocusedCell == null) return;

            int focusedCellColumn = FocusedCell.Column;
            int focusedCellRow = FocusedCell.Row;
            DeleteRow(FocusedCell.Row);

            // As with columns, focus moves to the cell now at the saved position or, failing that,
            // to the row above. For example, deleting the last row, row 5, falls back to
            // GetCell(column, 4).
            StatsTableCellViewModel newFocusedCell = GetCell(focusedCellColumn, focusedCellRow) ?? GetCell(focusedCellColumn, focusedCellRow - 1);
            if (newFocusedCell != null)
                newFocusedCell.IsFocused = true;
        }
    }
}
