/*
 * Edits the action part of a poker Filter through one street-options view model for each of
 * preflop, flop, turn and river. SetModel builds these view models from the Filter, and GetModel
 * writes them back, keeping only the streets that are not default plus the OR flag. The
 * constructor subscribes to the shared workflow event aggregator. Its selection events act only on
 * actions and rows held by this tab's streets, and they keep SelectedAction, SelectedActionRow and
 * SelectedStreet in step. IsDefault is recomputed when a street's details report a default change
 * or when an action is added or removed, but never while SetModel is loading. All four street view
 * models share the tab's UndoRedoManager.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;
using System;
using System.Linq;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.FilterEditor
{
    public class FilterActionTabViewModel : ViewModelBase<Filter>, ISelectable, ISelectionScope, IUndoRedoScope
    {
        /// <summary>
        /// Handed to every street view model when SetModel creates it, so those view models use
        /// this same manager.
        /// </summary>
        UndoRedoManager undoRedoManager;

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

        /// <summary>
        /// Subscribes before SetModel runs. The compiler picks each handler overload from the
        /// event's payload type, so row events and action events reach different methods. With
        /// setModel false, the four street properties stay null until SetModel is called, and
        /// Contains and OnIsDefaultChanged need them.
        /// </summary>
        public FilterActionTabViewModel(Filter model, UndoRedoManager undoRedoManager, bool setModel = true, object parent = null) : base(model, false, parent)
        {
            UndoRedoManager = undoRedoManager;
            var events = Workflow.EventAggregator;
            events.GetEvent<ActionInFilterSelected>().Subscribe(OnActionInitiated);
            events.GetEvent<ActionRowSelected>().Subscribe(OnActionInitiated);
            events.GetEvent<ActionInFilterUnselected>().Subscribe(OnActionLoosingSelection);
            events.GetEvent<ActionRowUnselected>().Subscribe(OnActionLoosingSelection);
            events.GetEvent<ActionAdded>().Subscribe(OnActionAdded);
            events.GetEvent<ActionRemoved>().Subscribe(OnActionRemoved);
            if (setModel)
                SetModel(model);
        }

        #region ISelectable

        /// <summary>
        /// Raised only from the IsSelected setter, when the tab changes from unselected to
        /// selected.
        /// </summary>
        public event Action<FilterActionTabViewModel> Selected;

        #endregion

        #region ViewModelBase

        public override void SetModel(Filter model)
        {
            // Suppresses OnIsDefaultChanged while the street view models are being replaced,
            // because it reads all four of them and some are not set yet.
            isLoading = true;
            // A street with no stored options gets a fresh StreetFilterOptions, so each street
            // always has a view model even if the Filter holds none for it.
            PreflopOptions = new StreetFilterOptionsViewModel(model.GetStreetOptions(Streets.Preflop) ?? new StreetFilterOptions(), Streets.Preflop, UndoRedoManager);
            FlopOptions = new StreetFilterOptionsViewModel(model.GetStreetOptions(Streets.Flop) ?? new StreetFilterOptions(), Streets.Flop, UndoRedoManager);
            TurnOptions = new StreetFilterOptionsViewModel(model.GetStreetOptions(Streets.Turn) ?? new StreetFilterOptions(), Streets.Turn, UndoRedoManager);
            RiverOptions = new StreetFilterOptionsViewModel(model.GetStreetOptions(Streets.River) ?? new StreetFilterOptions(), Streets.River, UndoRedoManager);

            // These handlers are attached to the details of the newly built street view models, so
            // later edits inside any street update IsDefault.
            PreflopOptions.StreetDetails.IsDefaultChanged += OnIsDefaultChanged;
            FlopOptions.StreetDetails.IsDefaultChanged += OnIsDefaultChanged;
            TurnOptions.StreetDetails.IsDefaultChanged += OnIsDefaultChanged;
            RiverOptions.StreetDetails.IsDefaultChanged += OnIsDefaultChanged;

            IsStreetsOr = model.IsStreetsOR;
            isLoading = false;
            // One recompute after loading, once all four streets exist, so IsDefault matches the
            // loaded Filter.
            OnIsDefaultChanged();
        }

        /// <summary>
        /// Rebuilds model.Streets from scratch in the order preflop, flop, turn, river and skips
        /// default streets. For example, if only the flop and river have conditions, Streets ends
        /// as [flop, river].
        /// </summary>
        public override Filter GetModel(Filter model)
        {
            model.Streets.Clear();
            StreetFilterOptions options = PreflopOptions.GetModel();
            if (!options.IsDefault())
            {
                model.Streets.Add(options);
            }
            options = FlopOptions.GetModel();
            if (!options.IsDefault())
            {
                model.Streets.Add(options);
            }
            options = TurnOptions.GetModel();
            if (!options.IsDefault())
            {
                model.Streets.Add(options);
            }
            options = RiverOptions.GetModel();
            if (!options.IsDefault())
            {
                model.Streets.Add(options);
            }
            model.IsStreetsOR = IsStreetsOr;
            return model;
        }

        #endregion

        #region Properties

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                // Selected fires only when the value goes from false to true. Setting true twice
                // fires it once, and setting false never fires it, but the property change is
                // raised every time.
                bool isChanged = isSelected != value;
                isSelected = value;
                if (isChanged && value)
                {
                    // The filter editor's handler makes this the selected tab.
                    Selected(this);
                }
                RaisePropertyChanged("IsSelected");
            }
        }

        bool isSelected;

        /// <summary>
        /// True only inside SetModel.
        /// </summary>
        bool isLoading;

        /// <summary>
        /// Defines whether the streets are combined with OR rather than AND.
        /// </summary>
        public bool IsStreetsOr
        {
            get
            {
                return isStreetsOr;
            }
            set
            {
                isStreetsOr = value;
                RaisePropertyChanged("IsStreetsOr");
            }
        }

        bool isStreetsOr;

        public bool IsDefault
        {
            get
            {
                return isDefault;
            }
            set
            {
                isDefault = value;
                RaisePropertyChanged("IsDefault");
            }
        }

        /// <summary>
        /// True when no action row on any street holds an action and all four street details are
        /// default.
        /// </summary>
        bool isDefault;

        /// <summary>
        /// Preflop options
        /// </summary>
        public StreetFilterOptionsViewModel PreflopOptions
        {
            get
            {
                return preflopOptions;
            }
            set
            {
                preflopOptions = value;
                RaisePropertyChanged("PreflopOptions");
            }
        }

        StreetFilterOptionsViewModel preflopOptions;

        /// <summary>
        /// Flop options
        /// </summary>
        public StreetFilterOptionsViewModel FlopOptions
        {
            get
            {
                return flopOptions;
            }
            set
            {
                flopOptions = value;
                RaisePropertyChanged("FlopOptions");
            }
        }

        StreetFilterOptionsViewModel flopOptions;

        /// <summary>
        /// Turn options
        /// </summary>
        public StreetFilterOptionsViewModel TurnOptions
        {
            get
            {
                return turnOptions;
            }
            set
            {
                turnOptions = value;
                RaisePropertyChanged("TurnOptions");
            }
        }

        StreetFilterOptionsViewModel turnOptions;

        /// <summary>
        /// River options
        /// </summary>
        public StreetFilterOptionsViewModel RiverOptions
        {
            get
            {
                return riverOptions;
            }
            set
            {
                riverOptions = value;
                RaisePropertyChanged("RiverOptions");
            }
        }

        StreetFilterOptionsViewModel riverOptions;

        /// <summary>
        /// Defines the selected action the user specifies to limit the players.
        /// </summary>
        public ActionInFilterViewModel SelectedAction
        {
            get
            {
                return selectedAction;
            }
            set
            {
                selectedAction = value;
                RaisePropertyChanged("SelectedAction");
            }
        }

        ActionInFilterViewModel selectedAction;

        /// <summary>
        /// Defines the selected action row.
        /// </summary>
        public ActionRowViewModel SelectedActionRow
        {
            get
            {
                return selectedActionRow;
            }
            set
            {
                selectedActionRow = value;
                RaisePropertyChanged("SelectedActionRow");
            }
        }

        ActionRowViewModel selectedActionRow;


        /// <summary>
        /// Defines the selected street the user specifies to limit players.
        /// </summary>
        public StreetFilterOptionsViewModel SelectedStreet
        {
            get
            {
                return selectedStreet;
            }
            set
            {
                selectedStreet = value;
                RaisePropertyChanged("SelectedStreet");
            }
        }

        StreetFilterOptionsViewModel selectedStreet;

        #endregion

        /// <summary>
        /// Sources of any other type are ignored.
        /// </summary>
        public void OnSelectionInitiated(SelectionInitiatedArgs args)
        {
            if (args.Source is ActionRowViewModel)
            {
                SelectActionRow(args.Source as ActionRowViewModel);
            }
            else if (args.Source is ActionInFilterViewModel)
            {
                SelectAction(args.Source as ActionInFilterViewModel);
                // The row that holds the action is selected with it.
                SelectActionRow(GetParentActionRow(args.Source as ActionInFilterViewModel));
            }
        }

        /// <summary>
        /// Does nothing when the action is already selected. Otherwise it clears the previous
        /// action's flag, records the new action, and then sets its flag. Because SelectedAction is
        /// assigned first, a repeated call for the same action stops at the equality check. The
        /// action must not be null.
        /// </summary>
        public void SelectAction(ActionInFilterViewModel action)
        {
            if (action != SelectedAction)
            {
                if (SelectedAction != null)
                {
                    SelectedAction.IsSelected = false;
                }
                SelectedAction = action;
                // Setting IsSelected is skipped if the action already reports itself selected.
                if (!action.IsSelected)
                {
                    action.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Sets the selected state of the action list and selected street to the actionRow and the street owning it.
        /// </summary>
        public void SelectActionRow(ActionRowViewModel actionRow)
        {
            if (actionRow != SelectedActionRow)
            {
                if (SelectedActionRow != null)
                {
                    SelectedActionRow.IsSelected = false;
                }
                SelectedActionRow = actionRow;
                if (!actionRow.IsSelected)
                {
                    actionRow.IsSelected = true;
                }
                // The row's Parent is cast to a street view model. This is the street shown as
                // selected.
                SelectedStreet = ((ViewModelBase)actionRow.Parent).Cast<StreetFilterOptionsViewModel>();
            }
        }

        /// <summary>
        /// Returns the first row that holds the action, searching preflop, flop, turn and then
        /// river, or null when no street has it.
        /// </summary>
        public ActionRowViewModel GetParentActionRow(ActionInFilterViewModel action)
        {
            ActionRowViewModel actionRow;

            // Each condition assigns actionRow, and || stops at the first street with a match, so
            // later streets are not searched.
            if (((actionRow = PreflopOptions.ActionRows.FirstOrDefault(x => x.Actions.Contains(action))) != null)
                || ((actionRow = FlopOptions.ActionRows.FirstOrDefault(x => x.Actions.Contains(action))) != null)
                || ((actionRow = TurnOptions.ActionRows.FirstOrDefault(x => x.Actions.Contains(action))) != null)
                || ((actionRow = RiverOptions.ActionRows.FirstOrDefault(x => x.Actions.Contains(action))) != null))
            {
                return actionRow;
            }
            return null;
        }
        
        /// <summary>
        /// True when the row belongs to any of the four streets. Used to ignore events for rows of
        /// other tabs.
        /// </summary>
        public bool Contains(ActionRowViewModel actionRow)
        {
            return PreflopOptions.ActionRows.Contains(actionRow)
                || FlopOptions.ActionRows.Contains(actionRow)
                || TurnOptions.ActionRows.Contains(actionRow)
                || RiverOptions.ActionRows.Contains(actionRow);
        }

        /// <summary>
        /// True when any row on any street holds the action.
        /// </summary>
        public bool Contains(ActionInFilterViewModel action)
        {
            return PreflopOptions.ActionRows.Any(x => x.Actions.Contains(action)) ||
                   FlopOptions.ActionRows.Any(x => x.Actions.Contains(action)) ||
                   TurnOptions.ActionRows.Any(x => x.Actions.Contains(action)) ||
                   RiverOptions.ActionRows.Any(x => x.Actions.Contains(action));
        }

        #region Event handlers

        /// <summary>
        /// Returns early during SetModel. Otherwise, a single action on any street, or any street
        /// details that are not default, makes IsDefault false. For example, one turn action with
        /// all details default gives false.
        /// </summary>
        void OnIsDefaultChanged()
        {
            if (isLoading)
            {
                return;
            }
            IsDefault =
                PreflopOptions.ActionRows.All(x => x.Actions.Count == 0)
                && PreflopOptions.StreetDetails.IsDefault
                && FlopOptions.ActionRows.All(x => x.Actions.Count == 0)
                && FlopOptions.StreetDetails.IsDefault
                && TurnOptions.ActionRows.All(x => x.Actions.Count == 0)
                && TurnOptions.StreetDetails.IsDefault
                && RiverOptions.ActionRows.All(x => x.Actions.Count == 0)
                && RiverOptions.StreetDetails.IsDefault;
        }

        /// <summary>
        /// Events reach this handler for rows from any publisher on the shared aggregator, so only
        /// rows in this tab are selected.
        /// </summary>
        void OnActionInitiated(ActionRowViewModel actionRow)
        {
            if (Contains(actionRow))
            {
                SelectActionRow(actionRow);
            }
        }

        /// <summary>
        /// As with rows, actions not held by this tab's streets are ignored.
        /// </summary>
        void OnActionInitiated(ActionInFilterViewModel action)
        {
            if (Contains(action))
            {
                SelectAction(action);
            }
        }

        /// <summary>
        /// Only clears the reference when the unselected action is the current one. The action's
        /// own flag is left alone.
        /// </summary>
        void OnActionLoosingSelection(ActionInFilterViewModel action)
        {
            if(SelectedAction == action)
            {
                SelectedAction = null;
            }
        }

        /// <summary>
        /// Clears SelectedActionRow only when the unselected row is the current one. SelectedStreet
        /// is kept.
        /// </summary>
        void OnActionLoosingSelection(ActionRowViewModel action)
        {
            if(SelectedActionRow == action)
            {
                SelectedActionRow = null;
            }
        }

        /// <summary>
        /// The payload is not checked against this tab's rows, so an addition published anywhere
        /// makes this tab recompute IsDefault.
        /// </summary>
        void OnActionAdded(ActionRowViewModel action)
        {
            OnIsDefaultChanged();
        }

        /// <summary>
        /// Payload unused, and the whole IsDefault state is recomputed.
        /// </summary>
        void OnActionAdded(ActionInFilterViewModel action)
        {
            OnIsDefaultChanged();
        }

        /// <summary>
        /// Removing an action can make every street empty again, which turns IsDefault back to
        /// true.
        /// </summary>
        void OnActionRemoved(ActionInFilterViewModel action)
        {
            OnIsDefaultChanged();
        }

        #endregion
    }
}
