using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Common;
using Microsoft.Practices.Prism.Events;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.PopupHudEditor;
using Range = ZenreVex.Common.Range;

namespace ZenreVex.FilterEditor
{
    public class HandStrengthCellIsSelectedChanged : CompositePresentationEvent<HandStrengthCardCellViewModel>
    {
    }

    public class HandStrengthCellIsEmptyChanged : CompositePresentationEvent<HandStrengthCardCellViewModel>
    {
    }

    /// <summary>The editor of one entity type: the edited entity (EntitiesPool.SelectedItem) and, in dialog mode, the OK result.</summary>
    public abstract class MultiEntityEditorViewModel<T, TViewModel> : ObservableObject where T : MultiEntity where TViewModel : ViewModelBase<T>
    {
        private bool isInDialogMode;

        protected MultiEntityEditorViewModel(T entity, Func<T, TViewModel> createViewModel)
        {
            EntitiesPool = new ViewModelsPool<T, TViewModel>(createViewModel);
            EntitiesPool.SelectModel(entity);
            OkCommand = new RelayCommand(OnOkExecute, OnOkCanExecute);
        }

        public ViewModelsPool<T, TViewModel> EntitiesPool { get; }

        public bool IsInDialogMode
        {
            get => isInDialogMode;
            set
            {
                isInDialogMode = value;
                RaisePropertyChanged(nameof(IsInDialogMode));
            }
        }

        /// <summary>The saved entity when the dialog was confirmed, else null.</summary>
        public T DialogResult { get; private set; }

        public event Action DialogSuccess;

        public ICommand OkCommand { get; }

        public abstract bool OnOkCanExecute();

        protected virtual void OnOkExecute()
        {
            DialogResult = EntitiesPool.SelectedItem.GetModel().SaveEntity();
            DialogSuccess?.Invoke();
        }
    }

    /// <summary>All stored entities of a type as a list.</summary>
    public class MultiEntityListViewModel<T, TViewModel> : ListViewModel<T, TViewModel> where T : MultiEntity where TViewModel : ViewModelBase<T>
    {
        public MultiEntityListViewModel(UndoRedoManager undoRedoManager, Func<T, TViewModel> createViewModel)
            : base(Workflow.Get<Repository<T>>().ListObjects.ToList(), undoRedoManager, createViewModel)
        {
        }
    }

    /// <summary>One OR-alternative of a street: a sequence of actions.</summary>
    public class ActionRowViewModel : ViewModelBase<ActionRow>, ISelectable
    {
        private readonly UndoRedoManager undoRedoManager;
        private bool isSelected;
        private bool isFirstInList;

        public ActionRowViewModel(ActionRow model, UndoRedoManager undoRedoManager, object parent) : base(model, false, parent)
        {
            this.undoRedoManager = undoRedoManager;
            AddActionCommand = new RelayCommand<FilterActionTypes>(AddNewAction);
            RemoveActionCommand = new RelayCommand<ActionInFilterViewModel>(RemoveAction);
            SetModel(model);
        }

        public ObservableCollection<ActionInFilterViewModel> Actions { get; } = new ObservableCollection<ActionInFilterViewModel>();

        public RelayCommand<FilterActionTypes> AddActionCommand { get; }

        public RelayCommand<ActionInFilterViewModel> RemoveActionCommand { get; }

        public override void SetModel(ActionRow model)
        {
            Actions.Clear();
            model.Actions.ForEach(x => Actions.Add(new ActionInFilterViewModel(x, true, this)));
        }

        public override ActionRow GetModel(ActionRow model)
        {
            model.Actions = Actions.Select(x => x.GetModel()).ToList();
            return model;
        }

        public bool IsDefault => Actions.Count == 0;

        public bool IsActionsEmpty => Actions.Count == 0;

        public bool IsFirstInList
        {
            get => isFirstInList;
            set
            {
                isFirstInList = value;
                RaisePropertyChanged(nameof(IsFirstInList));
            }
        }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                bool changed = isSelected != value;
                isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
                if (changed && value) Workflow.EventAggregator.GetEvent<ActionRowSelected>().Publish(this);
                if (changed && !value) Workflow.EventAggregator.GetEvent<ActionRowUnselected>().Publish(this);
            }
        }

        private void AddNewAction(FilterActionTypes type)
        {
            InsertAction(Actions.Count, new ActionInFilterViewModel(new ActionInFilter { Type = type.GetActionType(), IsPlayersAction = type.IsPlayersAction() }, true, this));
        }

        public void InsertAction(int index, ActionInFilterViewModel action, bool pushUndo = true)
        {
            using (new UndoTransaction(undoRedoManager, "InsertAction"))
            {
                if (pushUndo)
                    undoRedoManager.Push(new UndoRedoOperation<ActionRowViewModel>(x => x.RemoveAction(action)), this, "");
                Actions.Insert(index, action);
                Workflow.EventAggregator.GetEvent<ActionAdded>().Publish(action);
                OnItemsChanged();
            }
        }

        public void RemoveAction(ActionInFilterViewModel action)
        {
            int index = Actions.IndexOf(action);
            if (index < 0) return;
            using (new UndoTransaction(undoRedoManager, "RemoveAction"))
            {
                undoRedoManager.Push(new UndoRedoOperation<ActionRowViewModel>(x => x.InsertAction(index, action)), this, "");
                action.IsSelected = false;
                Actions.RemoveAt(index);
                Workflow.EventAggregator.GetEvent<ActionRemoved>().Publish(action);
                OnItemsChanged();
            }
        }

        private void OnItemsChanged()
        {
            RaisePropertyChanged(nameof(IsActionsEmpty));
            (Parent as StreetFilterOptionsViewModel)?.OnChildRowItemsChanged(this);
        }
    }

    /// <summary>One hand value or board texture of a cell; a change can be undone.</summary>
    public class HandStrengthFlagViewModel : ObservableObject
    {
        private readonly UndoRedoManager undoRedoManager;
        private bool isSelected;

        public HandStrengthFlagViewModel(bool isSelected, string title, UndoRedoManager undoRedoManager)
        {
            this.isSelected = isSelected;
            Title = title;
            this.undoRedoManager = undoRedoManager;
        }

        public event Action<HandStrengthFlagViewModel> IsSelectedChanged;

        public string Title { get; }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                if (isSelected == value) return;
                bool old = isSelected;
                undoRedoManager?.Push(new UndoRedoOperation<HandStrengthFlagViewModel>(x => x.IsSelected = old), this, "");
                isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
                IsSelectedChanged?.Invoke(this);
            }
        }
    }

    /// <summary>
    /// A bracketed part of the hand-strength expression: cells, operators between them and nested cards.
    /// </summary>
    public class HandStrengthCardViewModel : ViewModelBase<HandStrengthCard>, ISelectable
    {
        private readonly UndoRedoManager undoRedoManager;
        private bool isSelected;
        private bool isFirstItem;
        private bool isRootCard;
        private int treeLevel;

        public HandStrengthCardViewModel(HandStrengthCard model, UndoRedoManager undoRedoManager, object parent) : base(model, false, parent)
        {
            this.undoRedoManager = undoRedoManager;
            if (model != null) SetModel(model);
        }

        /// <summary>Raised with this card when its own items change.</summary>
        public event Action<HandStrengthCardViewModel> ItemsChanged;

        public ObservableCollection<object> Items { get; } = new ObservableCollection<object>();

        public override void SetModel(HandStrengthCard model)
        {
            foreach (var item in model.Items)
            {
                object vm = item is HandStrengthCard card ? new HandStrengthCardViewModel(card, undoRedoManager, this)
                    : item is HandStrengthCardOperator op ? new HandStrengthCardOperatorViewModel(op, undoRedoManager, this, true)
                    : (object)new HandStrengthCardCellViewModel((HandStrengthCardCell)item, undoRedoManager, this);
                AddItem(vm, false);
            }
        }

        public override HandStrengthCard GetModel(HandStrengthCard model)
        {
            model = model ?? new HandStrengthCard();
            model.Items = Items.SelectMany(x => x is HandStrengthCardViewModel card ? new ProtoObject[] { card.GetModel(new HandStrengthCard()) }
                : x is HandStrengthCardOperatorViewModel op ? new ProtoObject[] { op.GetModel(new HandStrengthCardOperator()) }
                : x is HandStrengthCardCellViewModel { StartsWithNot: true } not ? new ProtoObject[] { new HandStrengthCardOperator { Operator = HandStrengthOperators.Not }, not.GetModel(new HandStrengthCardCell()) }
                : new ProtoObject[] { ((HandStrengthCardCellViewModel)x).GetModel(new HandStrengthCardCell()) }).ToList();
            return model;
        }

        public bool IsEmpty => GetAllCells().All(x => x.IsEmpty);

        public bool ContainsSingleCell => Items.Count == 1 && Items[0] is HandStrengthCardCellViewModel;

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        public bool IsFirstItem
        {
            get => isFirstItem;
            set
            {
                isFirstItem = value;
                RaisePropertyChanged(nameof(IsFirstItem));
            }
        }

        public bool IsRootCard
        {
            get => isRootCard;
            set
            {
                isRootCard = value;
                RaisePropertyChanged(nameof(IsRootCard));
            }
        }

        public int TreeLevel
        {
            get => treeLevel;
            set
            {
                treeLevel = value;
                RaisePropertyChanged(nameof(TreeLevel));
            }
        }

        public void AddItem(object item, bool toPushUndo = true)
        {
            InsertItem(Items.Count, item, toPushUndo);
        }

        public void InsertItem(int index, object item, bool toPushUndo = true)
        {
            if (toPushUndo)
                undoRedoManager.Push(new UndoRedoOperation<HandStrengthCardViewModel>(x => x.RemoveItem(item)), this, "");
            if (item is HandStrengthCardCellViewModel cell) cell.ParentCard = this;
            if (item is ViewModelBase vm) vm.Parent = this;
            if (item is HandStrengthCardViewModel child) child.ItemsChanged += OnChildItemsChanged;
            Items.Insert(index, item);
            ItemsChanged?.Invoke(this);
        }

        public void RemoveItem(object item)
        {
            int index = Items.IndexOf(item);
            if (index < 0) return;
            undoRedoManager.Push(new UndoRedoOperation<HandStrengthCardViewModel>(x => x.InsertItem(index, item, true)), this, "");
            if (item is HandStrengthCardViewModel child) child.ItemsChanged -= OnChildItemsChanged;
            Items.RemoveAt(index);
            ItemsChanged?.Invoke(this);
        }

        private void OnChildItemsChanged(HandStrengthCardViewModel child)
        {
            ItemsChanged?.Invoke(this);
        }

        /// <summary>Negates the card: its first cell starts with NOT.</summary>
        public void AddNot()
        {
            GetAllCells().FirstOrDefault()?.SetStartsWithNot(true);
        }

        public IEnumerable<HandStrengthCardCellViewModel> GetAllCells()
        {
            return Items.SelectMany(x => x is HandStrengthCardViewModel card ? card.GetAllCells()
                : x is HandStrengthCardCellViewModel cell ? new[] { cell } : Enumerable.Empty<HandStrengthCardCellViewModel>());
        }

        public IEnumerable<HandStrengthCardViewModel> GetAllCards()
        {
            return Items.OfType<HandStrengthCardViewModel>().SelectMany(x => new[] { x }.Concat(x.GetAllCards()));
        }

        public bool ContainsChild(object item)
        {
            return Items.Contains(item) || Items.OfType<HandStrengthCardViewModel>().Any(x => x.ContainsChild(item));
        }

        public void UnselectAllChildren()
        {
            foreach (var item in Items)
            {
                if (item is ISelectable selectable) selectable.IsSelected = false;
                if (item is HandStrengthCardViewModel card) card.UnselectAllChildren();
            }
        }

        public void UpdateChildTreeLevels()
        {
            foreach (var card in Items.OfType<HandStrengthCardViewModel>())
            {
                card.TreeLevel = TreeLevel + 1;
                card.UpdateChildTreeLevels();
            }
        }
    }

    /// <summary>One of the 169 starting hands of the preflop range grid.</summary>
    public class PreflopRangeCellViewModel : ObservableObject, ISelectable
    {
        private bool isSelected;

        public PreflopRangeCellViewModel(int column, int row, bool isSelected)
        {
            Column = column;
            Row = row;
            this.isSelected = isSelected;
        }

        public int Column { get; }

        public int Row { get; }

        /// <summary>The starting hand, e.g. "AKs" above the diagonal, "AKo" below it, "AA" on it.</summary>
        public string Title => ZenreVex.DataView.PreflopDiagramHelper.ToPreflopCellAbbr(Row, Column);

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        public void SetIsSelected(bool value)
        {
            IsSelected = value;
        }
    }

    /// <summary>The hand details of the preflop tab: the player's position and the players in the hand.</summary>
    public class HandDetailsViewModel : ViewModelBase<Dictionary<HandOptionParameters, double>>
    {
        private static readonly Range DefaultPlayersInHand = new Range(2, 10);
        private PositionsDialogViewModel position;
        private RangeViewModel playersInHand;
        private bool isDefault;

        public HandDetailsViewModel(Dictionary<HandOptionParameters, double> model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        public event Action IsDefaultChanged;

        public override void SetModel(Dictionary<HandOptionParameters, double> model)
        {
            Position = new PositionsDialogViewModel();
            Position.SetModel((Positions)(int)model.GetValue(HandOptionParameters.PlayersPosition));
            Position.PropertyChanged += (s, e) => UpdateIsDefault();
            PlayersInHand = new RangeViewModel(new Range(model.TryGetValue(HandOptionParameters.PlayersInHandLeft, out var left) ? left : DefaultPlayersInHand.Left,
                model.TryGetValue(HandOptionParameters.PlayersInHandRight, out var right) ? right : DefaultPlayersInHand.Right), DefaultPlayersInHand) { IsRightInfinityPossible = false };
            PlayersInHand.PropertyChanged += (s, e) => UpdateIsDefault();
            UpdateIsDefault();
        }

        /// <summary>A new dictionary: the options this view does not edit are kept, the edited ones set only when not default.</summary>
        public override Dictionary<HandOptionParameters, double> GetModel(Dictionary<HandOptionParameters, double> model)
        {
            var result = model.Where(x => x.Key != HandOptionParameters.PlayersPosition && x.Key != HandOptionParameters.PlayersInHandLeft && x.Key != HandOptionParameters.PlayersInHandRight)
                .ToDictionary(x => x.Key, x => x.Value);
            var position = Position.GetModel(Positions.None);
            if (position != Positions.None)
                result[HandOptionParameters.PlayersPosition] = (int)position;
            var players = PlayersInHand.GetModel();
            if (!players.Left.IsAlmostEqual(DefaultPlayersInHand.Left))
                result[HandOptionParameters.PlayersInHandLeft] = players.Left;
            if (!players.Right.IsAlmostEqual(DefaultPlayersInHand.Right))
                result[HandOptionParameters.PlayersInHandRight] = players.Right;
            return result;
        }

        public PositionsDialogViewModel Position
        {
            get => position;
            set
            {
                position = value;
                RaisePropertyChanged(nameof(Position));
            }
        }

        public RangeViewModel PlayersInHand
        {
            get => playersInHand;
            set
            {
                playersInHand = value;
                RaisePropertyChanged(nameof(PlayersInHand));
            }
        }

        public bool IsDefault
        {
            get => isDefault;
            set
            {
                bool changed = isDefault != value;
                isDefault = value;
                RaisePropertyChanged(nameof(IsDefault));
                if (changed) IsDefaultChanged?.Invoke();
            }
        }

        private void UpdateIsDefault()
        {
            if (Position == null || PlayersInHand == null) return;
            IsDefault = GetModel(new Dictionary<HandOptionParameters, double>()).Count == 0;
        }
    }

    public class FilterGroupViewModel : ViewModelBase<FilterGroup>
    {
        private string name;
        private string abbreviation;
        private string color;
        private bool isWeak;

        public FilterGroupViewModel(FilterGroup model) : base(model)
        {
        }

        public override void SetModel(FilterGroup model)
        {
            Model = model;
            Name = model.Name;
            Abbreviation = model.Abbreviation;
            Color = model.Color;
            IsWeak = model.IsWeak;
        }

        public override FilterGroup GetModel(FilterGroup model)
        {
            model.Name = Name;
            model.Abbreviation = Abbreviation;
            model.Color = Color;
            model.IsWeak = IsWeak;
            return model;
        }

        public string Name { get => name; set { name = value; RaisePropertyChanged(nameof(Name)); } }

        public string Abbreviation { get => abbreviation; set { abbreviation = value; RaisePropertyChanged(nameof(Abbreviation)); } }

        public string Color { get => color; set { color = value; RaisePropertyChanged(nameof(Color)); } }

        public bool IsWeak { get => isWeak; set { isWeak = value; RaisePropertyChanged(nameof(IsWeak)); } }
    }

    /// <summary>The groups tab: the postflop groups and board groups the filter's diagram splits hands into.</summary>
    public class FilterGroupsTabViewModel : ViewModelBase<Filter>, ISelectable, IUndoRedoScope
    {
        private bool isSelected;

        public FilterGroupsTabViewModel(Filter model, UndoRedoManager undoRedoManager) : base(model, false)
        {
            UndoRedoManager = undoRedoManager;
            AvailableGroups = new AvailableFilterGroupsViewModel(undoRedoManager);
            SetModel(model);
        }

        public event Action<FilterGroupsTabViewModel> Selected;

        public UndoRedoManager UndoRedoManager { get; }

        public AvailableFilterGroupsViewModel AvailableGroups { get; }

        public SelectedFilterGroupsViewModel Groups { get; private set; }

        public SelectedFilterGroupsViewModel BoardGroups { get; private set; }

        public override void SetModel(Filter model)
        {
            Groups = new SelectedFilterGroupsViewModel(model.GroupsIds.GetEntities<FilterGroup>().ToList(), UndoRedoManager, x => new FilterGroupViewModel(x));
            BoardGroups = new SelectedFilterGroupsViewModel(model.BoardGroupsIds.GetEntities<FilterGroup>().ToList(), UndoRedoManager, x => new FilterGroupViewModel(x));
            RaisePropertyChanged(nameof(Groups));
            RaisePropertyChanged(nameof(BoardGroups));
        }

        public override Filter GetModel(Filter model)
        {
            model.GroupsIds = Groups.GetModel().Select(x => x.Id).ToList();
            model.BoardGroupsIds = BoardGroups.GetModel().Select(x => x.Id).ToList();
            return model;
        }

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                bool changed = isSelected != value;
                isSelected = value;
                if (changed && value) Selected?.Invoke(this);
                RaisePropertyChanged(nameof(IsSelected));
            }
        }
    }
}
