/*
 * Backs one editable page of a popup HUD layout. It builds its items (tables, tab popups, notes,
 * hands containers, preflop diagrams) from the StatPage model and writes them back, and it exposes
 * the commands that add, paste, delete, clone and restyle them. Selection is kept in two ways that
 * must stay in step: each item's IsSelected flag, whose Selected/Unselected events feed the
 * selectedItems list, and direct edits of that list by the click handler, which sets
 * preserveSelection so those events do not also change it. Focus is a single element, and focusing
 * a table cell also sets FocusedCell and FocusedStatsTable. Pages can nest inside tab popups, so
 * clearing selection starts from the root page, and multi-item edits are grouped in
 * UndoTransaction scopes on the shared UndoRedoManager.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Model;
using Buffer = ZenreVex.Common.Buffer;

namespace ZenreVex.PopupHudEditor
{
    public partial class StatPageViewModel : ViewModelBase<StatPage>, IDropReceiver<DragInfo>, IUndoRedoScope, IFocusable,
        ISelectionScope, IParent, IAddTable, IMultipleFiltersContainer, IMassCloneable, IKeyboardScope, IDoubleClickObserver
    {
        #region Fields

        /// <summary>
        /// Shared with the items and child view models this page builds; InsertItem and RemoveItem
        /// push their inverse operations onto it.
        /// </summary>
        private UndoRedoManager undoRedoManager;
        private string title;
        private ObservableCollection<StatPageItemViewModel> items;
        /// <summary>
        /// Holds selected items and table cells in the order they were added; the properties panel,
        /// the mass display-option commands and the Shift-range check in OnSelectionInitiated all
        /// read it.
        /// </summary>
        private ObservableCollection<ISelectable> selectedItems;
        private Point visibleAreaCenter;

        /// <summary>
        /// One provider for every page, created in the static constructor; it is the properties
        /// target when several display-options holders are selected and the source the mass apply
        /// and replace commands copy from.
        /// </summary>
        public static DefaultDisplayOptionsProvider DefaultDisplayOptionsProvider;

        private StatsTableViewModel selectedStatsTable;
        private StatsTableViewModel focusedStatsTable;
        private StatPageItemViewModel selectedStatPageItem;
        /// <summary>
        /// Either null, the single selected entry, or the shared default provider; only
        /// OnSelectedItemsCollectionChanged sets it.
        /// </summary>
        private object selectedPropertiesProvider;
        private bool isSelected = false;
        private bool wantsReceiveItem = true;

        private IFocusable focusedElement;
        private StatsTableCellViewModel focusedCell;
        /// <summary>
        /// Anchor cell for Shift-click ranges; set by a plain left click on a cell or by a
        /// Ctrl-click that adds a cell, and read by SelectCellsRange.
        /// </summary>
        private StatsTableCellViewModel selectionInitiatedFrom;

        private bool isHeaderInEditMode;

        /// <summary>
        /// True only while OnSelectionInitiated runs, so the item Selected/Unselected handlers and
        /// OnCellGotFocusedCell leave selectedItems to that method.
        /// </summary>
        private bool preserveSelection = false;

        private AddTableDialogViewModel addTableDialog;

        /// <summary>
        /// Where the context menu was opened; AddTable places new tables there.
        /// </summary>
        private Point contextMenuOpenPoint;

        /// <summary>
        /// Kept equal to StatPageItems.Count == 0 by OnStatPageItemsCollectionChanged.
        /// </summary>
        private bool isItemsCollectionEmpty;

        #endregion Fields

        #region Event Handlers

        public event Action<StatPageViewModel> Selected;

        public event Action<StatPageViewModel> Unselected;

        #endregion Event Handlers

        /// <summary>
        /// SetModel runs last and adds the model's items through AddItems, which passes pushUndo
        /// false, so loading a page leaves no undo steps behind.
        /// </summary>
        public StatPageViewModel(StatPage model, UndoRedoManager undoRedoManager, object parent = null) : base(model, false, parent)
        {
            this.undoRedoManager = undoRedoManager;
            StatPageItems = new ObservableCollection<StatPageItemViewModel>();
            StatPageItems.CollectionChanged += OnStatPageItemsCollectionChanged;
            selectedItems = new ObservableCollection<ISelectable>();
            selectedItems.CollectionChanged += OnSelectedItemsCollectionChanged;
            IsItemsCollectionEmpty = true;
            InitializeCommands();
            SetModel(model);
        }

        #region Properties

        public UndoRedoManager UndoRedoManager
        {
            get => undoRedoManager;
            set => undoRedoManager = value;
        }

        public string Title
        {
            get => title;
            set
            {
                title = value;
                RaisePropertyChanged(nameof(Title));
            }
        }

        public ObservableCollection<StatPageItemViewModel> StatPageItems
        {
            get => items;
            set
            {
                items = value;
                RaisePropertyChanged(nameof(StatPageItems));
            }
        }

        /// <summary>
        /// Null on an empty page.
        /// </summary>
        public StatPageItemViewModel FirstItem => StatPageItems.FirstOrDefault();

        public Point VisibleAreaCenter
        {
            get => visibleAreaCenter;
            set
            {
                visibleAreaCenter = value;
                RaisePropertyChanged(nameof(VisibleAreaCenter));
            }
        }

        public StatsTableViewModel SelectedStatsTable
        {
            get => selectedStatsTable;
            set
            {
                selectedStatsTable = value;
                RaisePropertyChanged(nameof(SelectedStatsTable));
            }
        }

        public StatsTableViewModel FocusedStatsTable
        {
            get => focusedStatsTable;
            set
            {
                focusedStatsTable = value;
                RaisePropertyChanged(nameof(FocusedStatsTable));
            }
        }

        public StatPageItemViewModel SelectedStatPageItem
        {
            get => selectedStatPageItem;
            set
            {
                selectedStatPageItem = value;
                RaisePropertyChanged(nameof(SelectedStatPageItem));
            }
        }

        public object SelectedPropertiesProvider
        {
            get => selectedPropertiesProvider;
            set
            {
                selectedPropertiesProvider = value;
                RaisePropertyChanged(nameof(SelectedPropertiesProvider));
            }
        }

        public bool WantsReceiveItem
        {
            get => wantsReceiveItem;
            set
            {
                wantsReceiveItem = value;
                RaisePropertyChanged(nameof(WantsReceiveItem));
            }
        }

        /// <summary>
        /// FocusedCell follows only when the value actually changes: null clears it, a table cell
        /// becomes it, and any other focusable leaves the previous FocusedCell untouched.
        /// </summary>
        public IFocusable FocusedElement
        {
            get => focusedElement;
            set
            {
                bool isChanged = focusedElement != value;
                focusedElement = value;

                if (isChanged)
                {
                    if (value == null)
                    {
                        FocusedCell = null;
                    }
                    else if (value is StatsTableCellViewModel statsTableCellViewModel)
                    {
                        FocusedCell = statsTableCellViewModel;
                    }
                }

                RaisePropertyChanged(nameof(FocusedElement));
            }
        }

        /// <summary>
        /// Setting a cell also points FocusedStatsTable at that cell's ParentTable; null clears
        /// both.
        /// </summary>
        public StatsTableCellViewModel FocusedCell
        {
            get => focusedCell;
            set
            {
                focusedCell = value;

                if (value != null)
                    FocusedStatsTable = value.ParentTable;
                else
                    FocusedStatsTable = null;

                RaisePropertyChanged(nameof(FocusedCell));
            }
        }

        /// <summary>
        /// A change raises Selected when the page becomes selected and Unselected otherwise.
        /// </summary>
        public bool IsSelected
        {
            get => isSelected;
            set
            {
                bool isChanged = isSelected != value;
                isSelected = value;

                if (isChanged)
                {
                    if (value)
                        Selected(this);
                    else
                        Unselected(this);
                }

                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// Focus of the page is the same flag as its selection, so setting it raises Selected or
        /// Unselected on a change.
        /// </summary>
        public bool IsFocused
        {
            get => IsSelected;
            set => IsSelected = value;
        }

        public bool IsHeaderInEditMode
        {
            get => isHeaderInEditMode;
            set
            {
                isHeaderInEditMode = value;
                RaisePropertyChanged(nameof(IsHeaderInEditMode));
            }
        }

        public AddTableDialogViewModel AddTableDialog
        {
            get => addTableDialog;
            set
            {
                addTableDialog = value;
                RaisePropertyChanged(nameof(AddTableDialog));
            }
        }

        public Point ContextMenuOpenPoint
        {
            get => contextMenuOpenPoint;
            set
            {
                contextMenuOpenPoint = value;
                RaisePropertyChanged(nameof(ContextMenuOpenPoint));
            }
        }

        public bool IsItemsCollectionEmpty
        {
            get => isItemsCollectionEmpty;
            set
            {
                isItemsCollectionEmpty = value;
                RaisePropertyChanged(nameof(IsItemsCollectionEmpty));
            }
        }

        /// <summary>
        /// Walks up the parent chain, so it is null while the page is not attached under an editor;
        /// RemoveItem checks for that.
        /// </summary>
        public EditorViewModel Editor => this.FindParent<EditorViewModel>();

        #endregion Properties

        #region Commands

        public RelayCommand<Point> AddNotesContainerCommands { get; set; }
        public RelayCommand<Point> AddPreflopDiagramCommand { get; set; }
        public RelayCommand<Point> AddHandsContainerCommand { get; set; }
        public RelayCommand<Point> AddTabsCommand { get; set; }

        public RelayCommand<CreateTableCommandParameter> CreateTableCommand { get; set; }
        public RelayCommand<CreateTableCommandParameter> CreateTableInCenterCommand { get; set; }

        public RelayCommand AddTabsInCenterCommand { get; set; }
        public RelayCommand AddNotesContainerInCenterCommand { get; set; }
        public RelayCommand AddPreflopDiagramInCenterCommand { get; set; }
        public RelayCommand AddHandsContainerInCenterCommand { get; set; }

        public RelayCommand<StatPageItemViewModel> DeleteItemCommand { get; set; }
        public ICommand DeleleSelectedItemsCommand { get; set; }
        public ICommand CopySelectedItemsCommand { get; set; }
        public RelayCommand MassApplyDisplayOptionsCommand { get; set; }
        public RelayCommand MassReplaceDisplayOptionsCommand { get; set; }

        /// <summary>
        /// A new command is built on every read; it only switches the header into edit mode.
        /// </summary>
        public ICommand RenameCommand => new RelayCommand(() => { IsHeaderInEditMode = true; });

        /// <summary>
        /// A new command is built on every read of this property. It can execute only when at least
        /// one selected item holds content that is a filter container or is itself mass-cloneable.
        /// </summary>
        public ICommand MassCloneCommand => new RelayCommand(
            () =>
            {
                // The dialog gets the distinct filter ids of selected items that hold a filter
                // directly, followed by those of cells in selected tables; a selected item on
                // filter 7 plus a selected table whose cells use filters 5, 5 and 7 gives [7, 5].
                MassCloneDialogResult result = Workflow.Get<IMassCloneDialogService>().ShowDialog(
                    StatPageItems.Where(statPageItem => statPageItem.IsSelected)
                        .Select(statPageItem => statPageItem.Content).OfType<IFilterContainer>().Select(x => x.FilterId)
                        .Union(StatPageItems.Where(statPageItem => statPageItem.IsSelected)
                            .Select(statPageItem => statPageItem.Content).OfType<StatsTableViewModel>()
                            .SelectMany(x => x.Cells).Select(x => x.Content).OfType<IFilterContainer>()
                            .Select(x => x.FilterId)).Distinct().ToList());

                MassCloneHelper massCloneHelper = new MassCloneHelper();

                // A null result ends the command without cloning anything.
                if (result == null)
                    return;

                List<StatPageItemViewModel> cloned = new List<StatPageItemViewModel>();

                // Clones are collected first and added after the loop, because AddItem inserts
                // into StatPageItems, the collection being enumerated.
                foreach (StatPageItemViewModel statPageItem in StatPageItems)
                    if (statPageItem.IsSelected)
                        cloned.Add(statPageItem.MassClone(result, this, massCloneHelper).Cast<StatPageItemViewModel>());

                // Each clone is appended with its own undo step.
                cloned.ForEach(x => AddItem(x));
            },
            () => StatPageItems.Any(statPageItem => statPageItem.IsSelected &&
                                                    (statPageItem.Content is IFilterContainer ||
                                                     statPageItem.Content is IMassCloneable)));


        public ICommand CopyPageCommand { get; set; }
        public RelayCommand<Point> PasteCommand { get; set; }

        #endregion Commands

        #region Public Methods

        static StatPageViewModel()
        {
            DefaultDisplayOptionsProvider = new DefaultDisplayOptionsProvider();
        }

        void InitializeCommands()
        {
            // Stores the selected item view models in the shared buffer; PasteCommand reads them
            // back as a list and clones each one's model at paste time.
            CopySelectedItemsCommand = new RelayCommand(() =>
            {
                Buffer.SetData(StatPageItems.Where(x => x.IsSelected).ToList());
            }, () => StatPageItems.Any(x => x.IsSelected));

            // Reads the default provider's options once and writes a CloneByProto of them into
            // every selected provider inside one undo transaction, so a single undo reverts the
            // whole batch.
            MassApplyDisplayOptionsCommand = new RelayCommand(() =>
            {
                DisplayOptions displayOptions = DefaultDisplayOptionsProvider.DisplayOptions.GetModel();

                // Tables owning changed cells are gathered without repeats and refreshed only
                // after the transaction has been disposed.
                List<StatsTableViewModel> statsTables = new List<StatsTableViewModel>();

                using (UndoTransaction undoTransaction = new UndoTransaction(UndoRedoManager, "Mass apply display options"))
                {
                    foreach (IHasDisplayOptionsViewModel provider in GetSelectedDisplayOptionsProviders())
                    {
                        if (provider is StatsTableCellViewModel classViewModel)
                            statsTables.AddIfNotContains(classViewModel.ParentTable);

                        UndoRedoHelper.SetModel(provider.DisplayOptions,
                            displayOptions.CloneByProto(),
                            UndoRedoManager, new ObjectCopierProto());
                    }
                }

                statsTables.ForEach(x => x.UpdateDisplayOptionsMarkerOnSelection());
            }, HasMultipleSelection);

            // Unlike apply, each provider's own options are first combined with the defaults
            // through ReplaceOptions, and that result is what gets stored.
            MassReplaceDisplayOptionsCommand = new RelayCommand(() =>
            {
                DisplayOptions displayOptions = DefaultDisplayOptionsProvider.DisplayOptions.GetModel();

                List<StatsTableViewModel> statsTables = new List<StatsTableViewModel>();

                using (UndoTransaction undoTransaction = new UndoTransaction(UndoRedoManager, "Mass replace display options"))
                {
                    foreach (IHasDisplayOptionsViewModel provider in GetSelectedDisplayOptionsProviders())
                    {
                        if (provider is StatsTableCellViewModel classViewModel)
                            statsTables.AddIfNotContains(classViewModel.ParentTable);

                        UndoRedoHelper.SetModel(provider.DisplayOptions,
                            provider.DisplayOptions.GetModel().ReplaceOptions(displayOptions).CloneByProto(),
                            UndoRedoManager, new ObjectCopierProto());
                    }
                }

                statsTables.ForEach(x => x.UpdateDisplayOptionsMarkerOnSelection());
            }, HasMultipleSelection);

            // Puts the page itself in the buffer; PasteCommand only reads an item list, so it does
            // not paste this.
            CopyPageCommand = new RelayCommand(() => { Buffer.SetData(this); });

            // Each copied item's model is cloned, wrapped in a new view model by the factory and
            // placed at the paste point, so several items land on the same X and Y. Existing
            // selection is kept and every pasted item is selected. CanExecute is true only when
            // the buffer holds an item list.
            PasteCommand = new RelayCommand<Point>(a =>
            {
                List<StatPageItemViewModel> copiedItems = Buffer.GetData<List<StatPageItemViewModel>>();

                if (copiedItems == null)
                    return;

                using (UndoTransaction undoTransaction = new UndoTransaction(UndoRedoManager, "Paste Items"))
                {
                    foreach (StatPageItemViewModel item in copiedItems)
                    {
                        StatPageItemViewModel newItem =
                            StatPageItemViewModelFactory.GetViewModel(item.GetModel().CloneByProto(),
                                UndoRedoManager, this);

                        newItem.Bounds.X = a.X;
                        newItem.Bounds.Y = a.Y;

                        AddItem(newItem).IsSelected = true;
                    }
                }
            }, a => Buffer.HasData<List<StatPageItemViewModel>>());


            // The offsets are half of the 800 by 600 tab container built by AddTabsCommand, which
            // centres the new item on the visible area. AddTabsCommand is read when this runs, so
            // assigning it afterwards works.
            AddTabsInCenterCommand = new RelayCommand(() =>
            {
                AddTabsCommand.Execute(VisibleAreaCenter.Shift(-400,
                    -300));
            });

            // Clears selection from the root page, adds an item whose content is a new popup with
            // one tab, and selects it.
            AddTabsCommand = new RelayCommand<Point>(a =>
            {
                UnselectAllAndAddItem(new StatPageItemViewModel(new StatPageItem
                    {
                        Bounds = new Rect(a.X, a.Y, 800, 600)
                    },
                    CreateTabs(),
                    UndoRedoManager, this)).IsSelected = true;
            });

            // 400 by 300 container; the InCenter variant below shifts by half of each side.
            AddNotesContainerCommands = new RelayCommand<Point>(a =>
            {
                UnselectAllAndAddItem(new StatPageItemViewModel(new StatPageItem
                    {
                        Bounds = new Rect(a.X, a.Y, 400, 300)
                    },
                    new NotesContainerViewModel(new NotesContainer(), null),
                    UndoRedoManager, this)).IsSelected = true;
            });

            AddNotesContainerInCenterCommand = new RelayCommand(() =>
            {
                AddNotesContainerCommands.Execute(VisibleAreaCenter.Shift(-200,
                    -150));
            });

            // The table item gets NaN width and height in its bounds, unlike the fixed-size items.
            CreateTableCommand = new RelayCommand<CreateTableCommandParameter>(a =>
            {
                UnselectAllAndAddItem(new StatsTablePageItemViewModel(new StatPageItem { Bounds = new Rect(a.Point.X, a.Point.Y, double.NaN, double.NaN) },
                    new StatsTableViewModel(new StatsTable(a.TableSize.Columns, a.TableSize.Rows, Array.Empty<StatsTableCell>()), UndoRedoManager),
                    UndoRedoManager, this)).IsSelected = true;
                // The size added last leads the list the toolbar's and the starting dialog's table buttons take their size from.
                ConfigPopupHudEditor.I.LastAddedTableSizes.RemoveAll(x => x.Columns == a.TableSize.Columns && x.Rows == a.TableSize.Rows);
                // Example: with [3x2, 4x4] stored, adding 4x4 removes it and reinserts it first,
                // giving [4x4, 3x2]; the config is saved on every table creation.
                ConfigPopupHudEditor.I.LastAddedTableSizes.Insert(0, a.TableSize);
                ConfigPopupHudEditor.I.Save();
            });

            CreateTableInCenterCommand = new RelayCommand<CreateTableCommandParameter>(a =>
            {
                // The top-left corner is the visible centre minus half of the size estimated from
                // the column and row counts.
                Size statsTableSize = StatsTableViewModel.GetEstimatedTableSize(a.TableSize.Columns, a.TableSize.Rows);

                Point centerPoint = VisibleAreaCenter.Shift(-statsTableSize.Width / 2,
                    -statsTableSize.Height / 2);

                CreateTableCommand.Execute(new CreateTableCommandParameter(centerPoint.X,
                    centerPoint.Y,
                    a.TableSize.Columns, a.TableSize.Rows));
            });

            // The diagram size comes from the last size id stored in ConfigPreflopDiagram, and its
            // bounds use NaN width and height.
            AddPreflopDiagramCommand = new RelayCommand<Point>(a =>
            {
                UnselectAllAndAddItem(new PreflopDiagramPageItemViewModel(new StatPageItem
                    {
                        Bounds = new Rect(a.X, a.Y,
                            double.NaN,
                            double.NaN)
                    }, new PreflopDiagramViewModel(
                        new PreflopDiagramOptions { SizeId = ConfigPreflopDiagram.I.LastCreatedDiagramSizeId }, UndoRedoManager), UndoRedoManager, this)).IsSelected =
                    true;
            });

            // Shifts left and up by half the edge of that same stored size, centring the square
            // diagram.
            AddPreflopDiagramInCenterCommand = new RelayCommand(() => AddPreflopDiagramCommand.Execute(VisibleAreaCenter.Shift(
                -PreflopDiagramAllowedSizes.GetPreflopDiagramSize(ConfigPreflopDiagram.I.LastCreatedDiagramSizeId).Edge / 2,
                -PreflopDiagramAllowedSizes.GetPreflopDiagramSize(ConfigPreflopDiagram.I.LastCreatedDiagramSizeId).Edge / 2)));

            AddHandsContainerCommand = new RelayCommand<Point>(a =>
            {
                UnselectAllAndAddItem(new StatPageItemViewModel(new StatPageItem
                    {
                        Bounds = new Rect(a.X, a.Y, 600,
                            600)
                    }, new HandsContainerViewModel(
                        new HandsContainer(), UndoRedoManager),
                    UndoRedoManager, this)).IsSelected = true;
            });

            // Half of the 600 by 600 hands container.
            AddHandsContainerInCenterCommand = new RelayCommand(() => AddHandsContainerCommand.Execute(VisibleAreaCenter.Shift(-300,
                -300)));

            // Enabled for a non-null item only when at most one item on this page is selected;
            // larger selections go through DeleleSelectedItemsCommand.
            DeleteItemCommand = new RelayCommand<StatPageItemViewModel>(RemoveItem,
                (a) => a != null && StatPageItems.Count(x => x.IsSelected) <= 1);

            // In one undo transaction, removes every selected item found through GetAllItems, each
            // from the page that owns it, which may be a tab page inside a popup; it then clears
            // the selected cells of every table still reachable. Enabled only when two or more
            // items on this page are selected.
            DeleleSelectedItemsCommand = new RelayCommand(() =>
            {
                using (UndoTransaction undoTransaction = new UndoTransaction(UndoRedoManager, "StatPageViewModel.DeleteSelectedItemsExecute"))
                {
                    // ToList takes a snapshot first, because RemoveItem changes the collections
                    // GetAllItems reads.
                    GetAllItems().Where(x => x.IsSelected).ToList().ForEach(x => x.FindParent<StatPageViewModel>().RemoveItem(x));

                    GetAllItems().Select(x => x.Content).OfType<StatsTableViewModel>().ForEach(x => x.ClearCells(x.SelectedCells));
                }
            }, () => StatPageItems.Count(x => x.IsSelected) >= 2);
        }

        /// <summary>
        /// Returns this page's items plus, recursively, the items of the currently selected tab of
        /// each popup item; tabs that are not selected are not searched, and Union drops repeats.
        /// </summary>
        public IEnumerable<StatPageItemViewModel> GetAllItems()
        {
            return StatPageItems.Union(StatPageItems.Select(x => x.Content).OfType<PopupViewModel>()
                .Select(x => x.SelectedStatPage).NotNull().SelectMany(x => x.GetAllItems()));
        }

        public PopupViewModel CreateTabs()
        {
            return new PopupViewModel(new Popup
            {
                StatPages = new List<StatPage>
                {
                    new StatPage
                    {
                        Name = "new tab"
                    }
                }
            }, this);
        }

        public IEnumerable<IHasDisplayOptionsViewModel> GetSelectedDisplayOptionsProviders()
        {
            return selectedItems.OfType<IHasDisplayOptionsViewModel>();
        }

        /// <summary>
        /// Selection is cleared from the root page, so items selected on any nested tab page are
        /// unselected too.
        /// </summary>
        public StatPageItemViewModel UnselectAllAndAddItem(StatPageItemViewModel item, bool pushUndo = true)
        {
            UnselectAllFromRootPage();

            return AddItem(item, pushUndo);
        }

        public StatPageItemViewModel AddItem(StatPageItemViewModel item, bool pushUndo = true)
        {
            return InsertItem(item, StatPageItems.Count, pushUndo);
        }

        /// <summary>
        /// With pushUndo, the pushed undo step removes the item again. The page then subscribes to
        /// the item's selection events and, for a stats table item, to its cell focus events;
        /// RemoveItem unsubscribes both. Parent is set last so FindParent from the item reaches
        /// this page.
        /// </summary>
        public StatPageItemViewModel InsertItem(StatPageItemViewModel item, int index, bool pushUndo = true)
        {
            if (pushUndo)
            {
                // ReSharper disable once ImplicitlyCapturedClosure
                UndoRedoManager.Push(x => { x.RemoveItem(item); }, this, "");
            }

            // An index equal to Count appends.
            StatPageItems.Insert(index, item);
            item.Selected += OnItemSelected;
            item.Unselected += OnItemUnselected;

            if (item is StatsTablePageItemViewModel)
            {
                item.Content.Cast<StatsTableViewModel>().GotFocusedCell += OnCellGotFocusedCell;
                item.Content.Cast<StatsTableViewModel>().LostFocusedCell += OnCellLostFocusedCell;
            }

            item.Parent = this;

            return item;
        }

        /// <summary>
        /// Pushes an undo step that reinserts the item at its old index, so undo restores the
        /// original order; an item not on this page is ignored.
        /// </summary>
        public void RemoveItem(StatPageItemViewModel item)
        {
            int index = StatPageItems.IndexOf(item);

            if (index == -1)
                return; // The page has probably been removed when rolling back an 
                // operation.

            UndoRedoManager.Push(x => { x.InsertItem(item, index); }, this, "");

            // Unsubscribing mirrors InsertItem, so a removed item no longer drives this page's
            // selection or focus state.
            StatPageItems.RemoveAt(index);
            item.Selected -= OnItemSelected;
            item.Unselected -= OnItemUnselected;

            if (item is StatsTablePageItemViewModel)
            {
                item.Content.Cast<StatsTableViewModel>().GotFocusedCell -= OnCellGotFocusedCell;
                item.Content.Cast<StatsTableViewModel>().LostFocusedCell -= OnCellLostFocusedCell;
            }

            // A page not attached under an editor skips the editor notification.
            if (Editor == null)
                return;

            Editor.OnStatPageItemRemoved(item);
        }

        /// <summary>
        /// Counts selected items on this page and selected cells across its tables. Two or more
        /// selected cells always count as multiple; otherwise the counts are summed, so one cell
        /// plus one item gives true and one cell alone gives false.
        /// </summary>
        public bool HasMultipleSelection()
        {
            int selectedItemsCount = StatPageItems.Count(x => x.IsSelected);
            int statsTableCellsCount =
                StatPageItems.OfType<StatsTablePageItemViewModel>()
                    .SelectMany(x => x.Content.Cast<StatsTableViewModel>().SelectedCells)
                    .Count();

            if (statsTableCellsCount <= 1)
                if (statsTableCellsCount + selectedItemsCount > 1)
                    return true;
                else
                    return false;

            return true;
        }

        /// <summary>
        /// Accepts a drag only when its data is a page item.
        /// </summary>
        public bool OnDragOver(DragInfo obj)
        {
            return obj.GetData<StatPageItemViewModel>() != null;
        }

        /// <summary>
        /// Moves the dropped item to the drop point, attaches it to this page and selects it;
        /// AddItem pushes an undo step that removes it again, and the prior selection is not
        /// cleared.
        /// </summary>
        public void Receive(DragInfo dragData)
        {
            StatPageItemViewModel statPageItem = dragData.GetData<StatPageItemViewModel>();

            if (statPageItem == null)
                return;

            statPageItem.Bounds.X = dragData.DropPoint.X;
            statPageItem.Bounds.Y = dragData.DropPoint.Y;

            statPageItem.Parent = this;

            AddItem(statPageItem).IsSelected = true;
        }

        /// <summary>
        /// Iterates a copy, because clearing IsSelected raises Unselected, whose handler removes
        /// entries from selectedItems. The same clear then runs on every selected tab page inside
        /// this page's popups.
        /// </summary>
        public void UnselectAllAndChilds()
        {
            selectedItems.ToList().ForEach(x => { x.IsSelected = false; });
            selectedItems.Clear();

            StatPageItems.Select(x => x.Content).OfType<PopupViewModel>().SelectMany(x => x.StatPages)
                .Where(x => x.IsSelected)
                .ForEach(x => x.UnselectAllAndChilds());
        }

        /// <summary>
        /// Clearing starts from the root page, so a click on an empty area of a nested tab also
        /// clears selection elsewhere in the tree.
        /// </summary>
        public void OnEmptySpaceClick()
        {
            UnselectAllFromRootPage();
            Editor.OnItemInWorkingAreaSelected(this);
        }

        #endregion Public Methods

        #region Private Methods

        /// <summary>
        /// Picks the properties target: more than one display-options holder selected gives the
        /// shared default provider, exactly one selected entry gives that entry, and anything else
        /// gives null. Two selected entries with at most one holder among them therefore also give
        /// null.
        /// </summary>
        void OnSelectedItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (selectedItems.Count(x => x is IHasDisplayOptionsViewModel) > 1)
            {
                SelectedPropertiesProvider = DefaultDisplayOptionsProvider;
            }
            else
            {
                if (selectedItems.Count == 1)
                {
                    SelectedPropertiesProvider = selectedItems[0];
                }
                else
                {
                    SelectedPropertiesProvider = null;
                }
            }
        }

        void OnStatPageItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            IsItemsCollectionEmpty = StatPageItems.Count == 0;
        }

        StatPageItemViewModel ConvertModelToViewModel(StatPageItem x)
        {
            return StatPageItemViewModelFactory.GetViewModel(x, UndoRedoManager, this);
        }

        /// <summary>
        /// Used by SetModel; adds without an undo step.
        /// </summary>
        void AddItems(StatPageItemViewModel x)
        {
            AddItem(x, false);
        }

        /// <summary>
        /// Finds the topmost page in the parent chain and clears selection from there down; if the
        /// helper returns null, nothing is cleared.
        /// </summary>
        void UnselectAllFromRootPage()
        {
            StatPageViewModel rootStatPage = ViewModelTreeHelper.FindRootParent<StatPageViewModel>(this);

            if (rootStatPage == null)
                return;

            rootStatPage.UnselectAllAndChilds();
        }

        /// <summary>
        /// Remembers the item and, for table items, its table; SelectedStatsTable is not cleared
        /// when the item is unselected. While OnSelectionInitiated runs, the list is left alone
        /// because that method adds entries itself.
        /// </summary>
        void OnItemSelected(StatPageItemViewModel item)
        {
            if (item.Content is StatsTableViewModel statsTableVM)
                SelectedStatsTable = item.Content as StatsTableViewModel;

            SelectedStatPageItem = item;

            if (!preserveSelection)
                selectedItems.AddIfNotContains(item);
        }

        /// <summary>
        /// Clears SelectedStatPageItem only if it is this item; removing the item from the list is
        /// skipped during OnSelectionInitiated for the same reason.
        /// </summary>
        void OnItemUnselected(StatPageItemViewModel obj)
        {
            if (SelectedStatPageItem == obj)
                SelectedStatPageItem = null;

            if (preserveSelection)
                return;

            selectedItems.RemoveAll((x) => x == obj);
        }

        /// <summary>
        /// Clears focus state only if it still points at this cell, so a lost-focus event from an
        /// older cell does not wipe a newer focus.
        /// </summary>
        void OnCellLostFocusedCell(StatsTableCellViewModel obj)
        {
            if (FocusedCell == obj)
                FocusedCell = null;

            if (FocusedElement == obj)
                FocusedElement = null;
        }

        /// <summary>
        /// Outside OnSelectionInitiated, a cell that gains focus becomes the only selected and
        /// focused element across the page tree; during that method the click handling decides
        /// instead.
        /// </summary>
        void OnCellGotFocusedCell(StatsTableCellViewModel obj)
        {
            if (preserveSelection)
                return;

            // Unselects other selected cells
            UnselectAllFromRootPage();

            // Remove focus from all items
            SetAllItemsUnfocused();

            // The FocusedElement setter below also updates FocusedCell and FocusedStatsTable.
            selectedItems.Add(obj);
            obj.IsSelected = true;
            FocusedElement = obj;
        }

        /// <summary>
        /// Clears the element's own focused flag before dropping the reference; setting null also
        /// clears FocusedCell and FocusedStatsTable.
        /// </summary>
        void SetAllItemsUnfocused()
        {
            if (FocusedElement != null)
                FocusedElement.IsFocused = false;

            FocusedElement = null;
        }

        void SetItemFocusedState(IFocusable item)
        {
            item.IsFocused = true;
            FocusedElement = item;
        }

        /// <summary>
        /// Handles a click on a selectable; inner tab pages ignore it. Ctrl or Shift changes
        /// selection incrementally, and a plain left click on anything other than the focused
        /// element makes it the only selection and the focus. A right click replaces the selection
        /// only when it hits a cell whose table has at most one selected cell; otherwise it leaves
        /// the selection as it is. Clicking the already focused element without modifiers changes
        /// nothing, and the event is always marked handled.
        /// </summary>
        public void OnSelectionInitiated(SelectionInitiatedArgs e)
        {
            if (IsInnerStatPage)
                return;

            // Set before any selection change and cleared at the end, so item and cell events
            // raised meanwhile do not touch selectedItems.
            preserveSelection = true;

            if (e.IsControlPressed || e.IsShiftPressed)
            {
                // Shift without Ctrl on a cell extends a range when nothing is selected or the
                // last selected entry is a cell. Ctrl, or Shift on a non-cell or after selecting a
                // non-cell, toggles the clicked entry instead.
                if (!e.IsControlPressed && e.Source is StatsTableCellViewModel rangeEndCell &&
                    (selectedItems.Count <= 0 || selectedItems.LastOrDefault() is StatsTableCellViewModel))
                    SelectCellsRange(rangeEndCell);
                else
                    ToggleSelection(e.Source);
            }
            else if (e.Source != FocusedElement)
            {
                if (!e.IsRightButtonPressed)
                {
                    SetAllItemsUnfocused();
                    UnselectAllFromRootPage();
                    AddItemToSelected(e.Source);

                    if (e.Source is IFocusable focusable)
                        SetItemFocusedState(focusable);

                    // The clicked cell becomes the anchor for later Shift ranges.
                    if (e.Source is StatsTableCellViewModel statsCell)
                        selectionInitiatedFrom = statsCell;
                }
                else if (e.Source is StatsTableCellViewModel rightClickedCell &&
                         rightClickedCell.ParentTable.SelectedCells.Count <= 1)
                {
                    SetAllItemsUnfocused();
                    UnselectAllFromRootPage();
                    AddItemToSelected(rightClickedCell);
                    SetItemFocusedState(rightClickedCell);
                }
            }

            e.Handled = true;
            preserveSelection = false;
        }

        /// <summary>
        /// Toggles the clicked entry while keeping the current choice: a focused selectable becomes
        /// an ordinary selected entry and loses focus, then the source is removed if selected or
        /// added if not. Adding a cell also makes it the new range anchor, and the source cell's
        /// table redraws its borders.
        /// </summary>
        void ToggleSelection(ISelectable source)
        {
            // Manage keyboard focus
            if (FocusedElement is ISelectable focusedSelectable)
            {
                SetAllItemsUnfocused();
                AddItemToSelected(focusedSelectable);

                if (focusedSelectable is StatsTableCellViewModel focusedTableCell)
                    focusedTableCell.ParentTable.UpdateSelectionBorders();
            }
            else
            {
                // We deselect all easily because we have shift key in OnCell* methods.
                SetAllItemsUnfocused();
            }

            // Manage selection

            if (source.IsSelected)
            {
                RemoveItemFromSelected(source);
            }
            else
            {
                AddItemToSelected(source);

                if (source is StatsTableCellViewModel statsCell)
                    selectionInitiatedFrom = statsCell;
            }

            if (source is StatsTableCellViewModel statsTableCellViewModelNow)
            {
                statsTableCellViewModelNow.ParentTable.UpdateSelectionBorders();
                FocusedStatsTable = statsTableCellViewModelNow.ParentTable;
            }
        }

        /// <summary>
        /// Replaces the whole selection with the rectangle spanned by the anchor and the clicked
        /// cell. Lower bounds are the smaller column and row, and upper bounds are one past the
        /// larger ones: an anchor at column 1, row 3 and an end at column 4, row 0 calls
        /// GetCells(1, 0, 5, 4). With no anchor, or an anchor in another table, the selection stays
        /// empty. The anchor is not moved, so further Shift-clicks span from the same cell.
        /// </summary>
        void SelectCellsRange(StatsTableCellViewModel rangeEndCell)
        {
            StatsTableCellViewModel rangeStartCell = selectionInitiatedFrom;

            UnselectAllFromRootPage();
            SetAllItemsUnfocused();

            if (rangeStartCell != null && rangeEndCell.ParentTable == rangeStartCell.ParentTable)
            {
                rangeEndCell.ParentTable.GetCells(
                        Math.Min(rangeStartCell.Column, rangeEndCell.Column),
                        Math.Min(rangeStartCell.Row, rangeEndCell.Row),
                        Math.Max(rangeStartCell.Column, rangeEndCell.Column) + 1,
                        Math.Max(rangeStartCell.Row, rangeEndCell.Row) + 1)
                    .ForEach(AddItemToSelected);
            }

            rangeEndCell.ParentTable.UpdateSelectionBorders();
            FocusedStatsTable = rangeEndCell.ParentTable;
        }

        /// <summary>
        /// Acts on the focused cell: filter, badge and expression stat editors are tried in turn,
        /// each opening only when the content holds a valid id of that kind, and a text cell enters
        /// edit mode.
        /// </summary>
        public void OnDoubleClick()
        {
            if (IsInnerStatPage)
                return; // Stat page is encapsulated as a popup. For now we do not support editing it.

            if (!(FocusedElement is StatsTableCellViewModel focusedStatTableCell))
                return;

            EditEntity<Filter>(focusedStatTableCell);
            EditEntity<Badge>(focusedStatTableCell);
            EditEntity<ExpressionStat>(focusedStatTableCell);

            if (focusedStatTableCell.Content is TextCellContentViewModel textCellContentViewModel)
            {
                textCellContentViewModel.IsInEditMode = true;
            }
        }

        /// <summary>
        /// An id of 0 means the content is not a container for T or holds no id, and nothing opens.
        /// Any other id must pass IsValidEntityId before the entity is looked up and shown through
        /// the service obtained from Workflow.
        /// </summary>
        void EditEntity<T>(StatsTableCellViewModel focusedStatTableCell) where T : MultiEntity
        {
            int entityId = (focusedStatTableCell.Content as IMultiEntityContainer<T>)?.EntityId ?? 0;

            if (entityId == 0 || !MultyEntityExtensions.IsValidEntityId<T>(entityId)) return;

            IMultiEntityEditorService<T> editor = Workflow.Get<IMultiEntityEditorService<T>>();

            editor.ShowEditor(MultyEntityExtensions.GetEntity<T>(entityId));
        }

        /// <summary>
        /// Unlike focused elements, selected elements can be an arbitrary size.
        /// </summary>
        /// <param name="obj"></param>
        void AddItemToSelected(ISelectable obj)
        {
            obj.IsSelected = true;
            selectedItems.AddIfNotContains(obj);
        }

        void RemoveItemFromSelected(ISelectable obj)
        {
            obj.IsSelected = false;
            selectedItems.RemoveIfExists(obj);
        }

        /// <summary>
        /// Get selectable filters ids this instance holds
        /// </summary>
        /// <returns></returns>
        public IEnumerable<int> GetFilterIds()
        {
            // Combines ids from items that hold one filter with ids reported by items that hold
            // several; Union drops repeats.
            return StatPageItems.Select(x => x.Content).OfType<IFilterContainer>().Select(x => x.FilterId)
                .Union(StatPageItems.Select(x => x.Content).OfType<IMultipleFiltersContainer>()
                    .SelectMany(x => x.GetFilterIds()));
        }

        /// <summary>
        /// Builds a new page with the same title and clones every item into it, selected or not;
        /// each add pushes an undo step onto the shared manager.
        /// </summary>
        public ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper)
        {
            StatPageViewModel newStatPage =
                new StatPageViewModel(new StatPage { Title = Title }, UndoRedoManager, parent);

            StatPageItems.ForEach(x => newStatPage.AddItem(x.MassClone(dialogResult, newStatPage, massCloneHelper).Cast<StatPageItemViewModel>(), true));

            return newStatPage;
        }

        /// <summary>
        /// Replaces the model's title and item list, building the list from each item's GetModel in
        /// display order.
        /// </summary>
        public override StatPage GetModel(StatPage model)
        {
            model.Title = Title;
            model.StatPageItems = StatPageItems.Select(x => x.GetModel()).ToList();

            return model;
        }

        /// <summary>
        /// Existing items are not cleared, so calling this on a filled page appends the model's
        /// items; the constructor is the only caller here.
        /// </summary>
        public override void SetModel(StatPage model)
        {
            Title = model.Title;
            model.StatPageItems.Select(ConvertModelToViewModel).ForEach(AddItems);
        }

        public IEnumerable<object> GetChildren()
        {
            return StatPageItems;
        }

        /// <summary>
        /// Places the new table where the context menu was opened.
        /// </summary>
        public void AddTable(int columns, int rows)
        {
            CreateTableCommand.Execute(new CreateTableCommandParameter(ContextMenuOpenPoint.X,
                ContextMenuOpenPoint.Y, columns, rows));
        }

        public IEnumerable<StatsTableCellViewModel> GetSelectedCells()
        {
            return StatPageItems.OfType<StatsTablePageItemViewModel>().Select(x => x.Content)
                .OfType<StatsTableViewModel>().SelectMany(x => x.SelectedCells);
        }

        public IEnumerable<StatsTableViewModel> GetStatsTables()
        {
            return StatPageItems.OfType<StatsTablePageItemViewModel>().Select(x => x.Content).Cast<StatsTableViewModel>();
        }

        /// <summary>
        /// Collects filter holders at three levels: the items' contents, the contents of table
        /// cells, and recursively whatever popups report. Union removes duplicates by the elements'
        /// default equality.
        /// </summary>
        public IEnumerable<IFilterContainer> GetAllFilterContainers()
        {
            IEnumerable<ViewModelBase> childContents = StatPageItems.Select(x => x.Content);
            
            return childContents.OfType<IFilterContainer>()
                .Union(childContents.OfType<StatsTableViewModel>().SelectMany(x => x.Cells).Select(x => x.Content)
                    .OfType<IFilterContainer>())
                .Union(childContents.OfType<PopupViewModel>().SelectMany(x => x.GetAllFilterContainers()));
        }

        #endregion Private Methods

        public override string ToString()
        {
            return Title;
        }

        /// <summary>
        /// On a focused text cell, Return enters edit mode and a text key also seeds the edit
        /// buffer with that character; this applies unless the modifiers are exactly Ctrl or
        /// exactly Alt. Otherwise, Delete on a root page deletes the selection. Returns true when
        /// the key was handled.
        /// </summary>
        public bool OnKeyPressed(KeyEventArgs e)
        {
            if (Keyboard.Modifiers != ModifierKeys.Control && Keyboard.Modifiers != ModifierKeys.Alt &&
                (e.Key.IsText() || e.Key == Key.Return) &&
                FocusedElement is StatsTableCellViewModel focusedStatTableCell &&
                focusedStatTableCell.Content is TextCellContentViewModel textCellContentViewModel)
            {
                if (e.Key == Key.Return)
                    textCellContentViewModel.IsInEditMode = true;
                else
                {
                    // The character is upper case when Shift is the only modifier; ToUpper
                    // followed by ToLower gives lower case in every other case.
                    textCellContentViewModel.EditableCharBuf = Keyboard.Modifiers == ModifierKeys.Shift
                        ? e.Key.ToChar().ToString().ToUpper()
                        : e.Key.ToChar().ToString().ToUpper().ToLower();

                    textCellContentViewModel.IsInEditMode = true;
                }

                return true;
            }

            if (IsInnerStatPage || e.Key != Key.Delete)
                return false;

            DeleleSelectedItemsCommand.Execute(null);
            return true;
        }

        /// <summary>
        /// True when this page is a tab of a popup that itself sits as an item on another page;
        /// such pages ignore clicks, double-clicks and Delete.
        /// </summary>
        public bool IsInnerStatPage => Parent.Cast<PopupViewModel>().Parent is StatPageItemViewModel;
    }
}
