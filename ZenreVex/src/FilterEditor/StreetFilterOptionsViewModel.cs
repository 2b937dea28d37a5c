/*
 * Wraps a StreetFilterOptions model for editing one street's filter. It builds a street-details
 * view model and one ActionRowViewModel per non-default stored row, then appends an empty row for
 * new input. Inserting or removing a row pushes the inverse operation onto the shared
 * UndoRedoManager inside an UndoTransaction, so undoing a removal reinserts the row at its old
 * index. Every change to the row collection recomputes which row is flagged first, and GetModel
 * writes back only the non-default parts.
 */
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using ZenreVex.Poker;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace ZenreVex.FilterEditor
{
    public class StreetFilterOptionsViewModel : ViewModelBase<StreetFilterOptions>
    {
        readonly UndoRedoManager undoRedoManager;

        Streets _street;
        bool _isPreflopStreet = false;
        StreetDetailsViewModel _streetDetails;
        ObservableCollection<ActionRowViewModel> _actionRows = new ObservableCollection<ActionRowViewModel>();

        RelayCommand<ActionRowViewModel> _removeActionRowCommand;

        /// <summary>
        /// Street is set before SetModel because SetModel passes it to the street-details view
        /// model. The CollectionChanged handler is attached first so that rows added while loading
        /// already update IsFirstInList.
        /// </summary>
        public StreetFilterOptionsViewModel(StreetFilterOptions model, Streets street, UndoRedoManager undoRedoManager) : base(model, false)
        {
            this.undoRedoManager = undoRedoManager;
            Street = street;
            IsPreflopStreet = street == Streets.Preflop;
            RemoveActionRowCommand = new RelayCommand<ActionRowViewModel>(RemoveActionRow);
            _actionRows.CollectionChanged += ActionRows_CollectionChanged;
            SetModel(model);
        }

        public override void SetModel(StreetFilterOptions model)
        {
            // A null StreetDetails is replaced by a fresh instance so the view model always has an
            // object to edit; GetModel turns it back into null while it stays default.
            StreetDetails = new StreetDetailsViewModel(model.StreetDetails ?? new StreetDetails(), Street, true, null);

            // Stored rows are added with pushUndo false, so loading a model creates no undo
            // entries, and default rows are skipped.
            model.ActionRows
                .Where(x => !x.IsDefault())
                .ForEach(x => AddActionRow(new ActionRowViewModel(x, undoRedoManager, this), false));

            //always add the empty action row for the user to add more items.
            AddEmptyActionRow(false);

            UpdateIsFirstInList();
        }

        public override StreetFilterOptions GetModel(StreetFilterOptions model)
        {
            model.Street = Street;
            // This mirrors SetModel: default details are stored as null rather than as an empty
            // object.
            model.StreetDetails = StreetDetails.IsDefault ? null : StreetDetails.GetModel();

            // Rows that are still default are dropped, so the saved list holds only rows with
            // content.
            model.ActionRows = ActionRows
                .Where(x => !x.IsDefault)
                .Select(x => x.GetModel())
                .ToList();

            return model;
        }

        public Streets Street
        {
            get { return _street; }
            set { _street = value; }
        }

        public bool IsPreflopStreet
        {
            get { return _isPreflopStreet; }
            set { _isPreflopStreet = value; }
        }

        public StreetDetailsViewModel StreetDetails
        {
            get { return _streetDetails; }
            set { _streetDetails = value; }
        }

        public ObservableCollection<ActionRowViewModel> ActionRows
        {
            get { return _actionRows; }
            set
            {
                _actionRows = value;
                RaisePropertyChanged("ActionRows");
            }
        }

        public RelayCommand<ActionRowViewModel> RemoveActionRowCommand
        {
            get { return _removeActionRowCommand; }
            set { _removeActionRowCommand = value; }
        }

        public void AddEmptyActionRow(bool pushUndo = true)
        {
            AddActionRow(new ActionRowViewModel(new ActionRow(), undoRedoManager, this), pushUndo);
        }

        public void AddActionRow(ActionRowViewModel action, bool pushUndo = true)
        {
            // Appending is an insert at index Count, so it shares the undo handling of
            // InsertActionRow.
            InsertActionRow(ActionRows.Count, action, pushUndo);
        }

        public void InsertActionRow(int index, ActionRowViewModel action, bool pushUndo = true)
        {
            using (var transaction = new UndoTransaction(undoRedoManager, "InsertActionRow"))
            {
                // The undo entry removes this exact instance, so undoing takes out the same object
                // that was inserted.
                if (pushUndo)
                    undoRedoManager.Push(new UndoRedoOperation<StreetFilterOptionsViewModel>(x => x.RemoveActionRow(action)), this, "");

                ActionRows.Insert(index, action);
            }
        }

        public void RemoveActionRow(ActionRowViewModel action)
        {
            using (var transaction = new UndoTransaction(undoRedoManager, "RemoveActoinRow"))
            {
                // The index is captured before removal so that undo reinserts the row at the same
                // place; for example, removing the row at index 2 pushes InsertActionRow(2,
                // action).
                int index = ActionRows.IndexOf(action);
                // A row that is not in the list pushes no undo entry and publishes no event.
                if (index == -1)
                    return;

                undoRedoManager.Push(new UndoRedoOperation<StreetFilterOptionsViewModel>(x => x.InsertActionRow(index, action)), this, "");
                action.IsSelected = false;
                ActionRows.Remove(action);

                // Selection moves to the row that slid into the freed slot, or else to the new
                // last row. For example, removing index 3 of 4 leaves 3 rows, so index 2 is
                // selected; an empty list selects nothing.
                if (ActionRows.Count > index)
                {
                    ActionRows[index].IsSelected = true;
                }
                else if (ActionRows.Count > 0)
                {
                    ActionRows.Last().IsSelected = true;
                }

                action.Actions.ForEach(x => x.IsSelected = false);
                Workflow.EventAggregator.GetEvent<ActionRowRemoved>().Publish(action);
            }
        }

        /// <summary>
        /// Takes the row whose items changed, which may be null.
        /// </summary>
        public void OnChildRowItemsChanged(ActionRowViewModel actionRow)
        {
            // The last row is captured before cleanup so that it and the changed row survive the
            // bulk removal, which does not go through RemoveActionRow.
            ActionRowViewModel lastActionRow = ActionRows.Last();

            //cleanup empty actions
            ActionRows.RemoveAll(x => x.IsActionsEmpty && lastActionRow != x && x != actionRow);

            if (actionRow != null && actionRow.IsActionsEmpty)
            {
                // Removing the changed row through RemoveActionRow makes that removal undoable and
                // publishes ActionRowRemoved.
                RemoveActionRow(actionRow);
            }

            //for last action add new one.
            if (!lastActionRow.IsActionsEmpty)
            {
                // When the row that was last before cleanup has gained actions, a fresh empty row
                // is appended without an undo entry so the user has a place to add more.
                AddActionRow(new ActionRowViewModel(new ActionRow(), undoRedoManager, this), false);
            }
        }

        /// <summary>
        /// Every flag is cleared first, so only the current first row ends up flagged; an empty
        /// list leaves no row flagged.
        /// </summary>
        public void UpdateIsFirstInList()
        {
            ActionRows.ForEach(x => x.IsFirstInList = false);
            ActionRowViewModel first = ActionRows.FirstOrDefault();
            if (first != null)
                first.IsFirstInList = true;
        }

        void ActionRows_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            UpdateIsFirstInList();
        }
    }
}
