/*
 * Edits a popup as a list of stat page tabs with a selected tab, a tab placement, a tab size and a
 * background colour, copied in from a Popup model by SetModel and written back by GetModel. Tab
 * inserts and removals all pass through InsertStatPage and RemoveStatPage. Each of these pushes
 * its inverse onto TabsUndoRedoManager, so undoing an insert removes the page and undoing a
 * removal puts it back. Each page raises Selected and Unselected events, which feed
 * SelectedStatPage. Every page created here gets its own UndoRedoManager, separate from the tabs
 * manager.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public partial class PopupViewModel : ViewModelBase<Popup>, IParent, IMultipleFiltersContainer, IMassCloneable
    {
        /// <summary>
        /// True only while SetModel runs, so that the selection change made there does not trigger
        /// a garbage collection.
        /// </summary>
        private bool _isValuesChanging;
        private bool _isRootPopup;

        /// <summary>
        /// Records only tab-level operations (page inserts and removals), which the TabsUndo and
        /// TabsRedo commands replay.
        /// </summary>
        public UndoRedoManager TabsUndoRedoManager;

        /// <summary>
        /// Same as the main constructor, but with a fresh tabs undo manager.
        /// </summary>
        public PopupViewModel(Popup model, object parent) : this(model, new UndoRedoManager(), parent)
        {
        }

        /// <summary>
        /// The colour picker must exist before SetModel, which assigns its SelectedColor. Pages
        /// built by SetModel do not pass through InsertStatPage, so their selection handlers are
        /// attached here, after SetModel has filled StatPages.
        /// </summary>
        public PopupViewModel(Popup model, UndoRedoManager tabsUndoRedoManager, object parent = null) : base(model, false, parent)
        {
            TabsUndoRedoManager = tabsUndoRedoManager;
            BackgroundColorPicker = new ColorPickerViewModel(model.Background);
            // Picker changes flow back into Background.
            BackgroundColorPicker.SelectedColorChanged += Background_BackgroundChanged;
            InitCommands();
            SetModel(model);
            StatPages.ForEach(x =>
            {
                x.Selected += StatPage_Selected;
                x.Unselected += StatPage_Unselected;
            });
        }

        public bool IsRootPopup
        {
            get => _isRootPopup;
            set => _isRootPopup = value;
        }

        /// <summary>
        /// The placement is rebuilt only through the two flag setters. For example, BottomLeft sets
        /// IsTabsBottom true, which sets TabsPlacement to BottomLeft; IsTabsVertical=false then
        /// leaves it alone because IsTabsBottom is true. A value that is neither BottomLeft nor
        /// LeftTop leaves both flags false and ends as TopLeft.
        /// </summary>
        public override void SetModel(Popup model)
        {
            _isValuesChanging = true;
            StatPages = model.StatPages.Select(BuildStatPageViewModelFromStatPage).ToObservableCollection();
            // Null when the model has no pages. Because _isValuesChanging is set, no collection
            // happens here.
            SelectedStatPage = StatPages.FirstOrDefault();
            Background = model.Background;
            BackgroundColorPicker.SelectedColor = model.Background;
            IsSmallerTabs = model.IsSmallerTabsSize;
            IsTabsBottom = model.TabsPlacement == PopupTabsPlacement.BottomLeft;
            IsTabsVertical = model.TabsPlacement == PopupTabsPlacement.LeftTop;
            _isValuesChanging = false;
        }

        /// <summary>
        /// Fills and returns the caller's model instead of a new one. The page list is rebuilt from
        /// each page's GetModel.
        /// </summary>
        public override Popup GetModel(Popup model)
        {
            model.StatPages = StatPages.Select(x => x.GetModel()).ToList();
            model.Background = Background;
            model.IsSmallerTabsSize = IsSmallerTabs;
            model.TabsPlacement = TabsPlacement;
            return model;
        }

        private ObservableCollection<StatPageViewModel> _statPages;

        public ObservableCollection<StatPageViewModel> StatPages
        {
            get { return _statPages; }
            set
            {
                _statPages = value;
                RaisePropertyChanged("StatPages");
            }
        }

        public StatPageViewModel FirstStatPage => StatPages.FirstOrDefault();

        private StatPageViewModel _selectedStatPage;

        public StatPageViewModel SelectedStatPage
        {
            get { return _selectedStatPage; }
            set
            {
                // Computed before the assignment, so a collection runs only when the value really
                // changes outside SetModel.
                bool needCollect = value != _selectedStatPage && !_isValuesChanging;
                _selectedStatPage = value;
                
                // Keeps the page's own flag in step with the selection. Setting null leaves the
                // previous page's flag as it was.
                if (value != null && !value.IsSelected)
                {
                    value.IsSelected = true;
                }
                RaisePropertyChanged("SelectedStatPage");
                
                if (needCollect)
                {
                    GCHelper.CollectAndLog();
                }
            }
        }

        private PopupTabsPlacement _tabsPlacement;

        public PopupTabsPlacement TabsPlacement
        {
            get { return _tabsPlacement; }
            set
            {
                _tabsPlacement = value;
                RaisePropertyChanged("TabsPlacement");
            }
        }

        private bool _isSmallerTabs;

        public bool IsSmallerTabs
        {
            get { return _isSmallerTabs; }
            set
            {
                _isSmallerTabs = value;
                RaisePropertyChanged("IsSmallerTabs");
            }
        }

        private string _background;

        public string Background
        {
            get { return _background; }
            set
            {
                _background = value;
                RaisePropertyChanged("Background");
            }
        }

        private ColorPickerViewModel _backgroundColorPicker;

        public ColorPickerViewModel BackgroundColorPicker
        {
            get { return _backgroundColorPicker; }
            set
            {
                _backgroundColorPicker = value;
                RaisePropertyChanged("BackgroundColorPicker");
            }
        }

        private bool _isTabsVertical;

        public bool IsTabsVertical
        {
            get { return _isTabsVertical; }
            set
            {
                _isTabsVertical = value;
                // The field is assigned first, so when IsTabsBottom is set false below, its setter
                // sees IsTabsVertical true and does not reset the placement to TopLeft.
                if (value)
                {
                    IsTabsBottom = false;
                    TabsPlacement = PopupTabsPlacement.LeftTop;
                }

                // Turning vertical off falls back to TopLeft only if bottom is not set. Otherwise
                // the BottomLeft placement stays.
                if (value == false && !IsTabsBottom)
                {
                    TabsPlacement = PopupTabsPlacement.TopLeft;
                }

                RaisePropertyChanged("IsTabsVertical");
            }
        }

        private bool _isTabsBottom;

        public bool IsTabsBottom
        {
            get { return _isTabsBottom; }
            set
            {
                // Mirrors IsTabsVertical: the field is set before IsTabsVertical is cleared, so
                // the cleared flag cannot overwrite BottomLeft with TopLeft.
                _isTabsBottom = value;
                if (value)
                {
                    IsTabsVertical = false;
                    TabsPlacement = PopupTabsPlacement.BottomLeft;
                }

                if (value == false)
                {
                    if (!IsTabsVertical)
                    {
                        TabsPlacement = PopupTabsPlacement.TopLeft;
                    }
                }

                RaisePropertyChanged("IsTabsBottom");
            }
        }

        public ICommand AddNewTabCommand { get; set; }

        public RelayCommand<StatPageViewModel> RemoveTabCommand { get; set; }

        public RelayCommand<StatPageViewModel> PasteCommand { get; set; }

        public RelayCommand<StatPageViewModel> MassClonePageCommand
        {
            // A new command is built on every get. It is enabled for any page reporting at least
            // one filter id, zero included.
            get { return new RelayCommand<StatPageViewModel>(MassClonePage, x => (x != null && x.GetFilterIds().Any())); }
        }

        public ICommand TabsUndoCommand
        {
            // Built on each access. It is enabled only while the tabs manager has something to
            // undo.
            get { return new RelayCommand(TabsUndoRedoManager.Undo, () => TabsUndoRedoManager.HasUndoOperations); }
        }

        public ICommand TabsRedoCommand
        {
            get { return new RelayCommand(TabsUndoRedoManager.Redo, () => TabsUndoRedoManager.HasRedoOperations); }
        }

        public RelayCommand<PopupTabsPlacement> SwitchTabsPlacementCommand
        {
            get
            {
                // Disabled for the placement that is already active.
                return new RelayCommand<PopupTabsPlacement>(SwitchTabsPlacementExecute,
                    x => TabsPlacement != x);
            }
        }

        private void InitCommands()
        {
            AddNewTabCommand = new RelayCommand(AddNewTabExecute);
            RemoveTabCommand = new RelayCommand<StatPageViewModel>(RemoveTabExecute);
            PasteCommand = new RelayCommand<StatPageViewModel>(PasteExecute, PasteCanExecute);
        }

        /// <summary>
        /// TabsPlacement is set first, then the flags, whose setters keep it consistent. For
        /// LeftTop: IsTabsBottom=false, then IsTabsVertical=true, which sets LeftTop again.
        /// </summary>
        public void SwitchTabsPlacementExecute(PopupTabsPlacement placement)
        {
            TabsPlacement = placement;
            IsTabsBottom = placement == PopupTabsPlacement.BottomLeft;
            IsTabsVertical = placement == PopupTabsPlacement.LeftTop;
        }

        private bool PasteCanExecute(StatPageViewModel page)
        {
            // Enabled only when the buffer holds a stat page.
            return Buffer.GetData<StatPageViewModel>() != null;
        }

        private void PasteExecute(StatPageViewModel page)
        {
            // The pasted tab is built from a clone of the buffered page's model, with its own undo
            // manager and this popup as parent.
            StatPageViewModel newPage = new StatPageViewModel(Buffer.GetData<StatPageViewModel>().GetModel().Clone(),
                new UndoRedoManager(), this);
            int index;

            // Pastes in front of the given page. A null page, or one not in the list, appends at
            // the end.
            if (page != null)
            {
                index = StatPages.IndexOf(page);
            }
            else
            {
                index = StatPages.Count;
            }

            if (index < 0)
            {
                // model does not have statpage
                index = StatPages.Count;
            }

            // This is not wrapped in an UndoTransaction, but InsertStatPage still records the
            // removal for undo.
            InsertStatPage(index, newPage);
        }

        private void AddNewTabExecute()
        {
            // Groups the insert with its undo record under one operation name.
            using (new UndoTransaction(TabsUndoRedoManager, "AddNewTab"))
            {
                StatPageViewModel p = new StatPageViewModel(new StatPage() {Name = "New tab"},
                    new UndoRedoManager(), this);
                AddStatPage(p);
                p.IsSelected = true;
            }
        }

        private void RemoveTabExecute(StatPageViewModel page)
        {
            using (new UndoTransaction(TabsUndoRedoManager, "RemoveTab"))
            {
                // An unknown page exits here, leaving the transaction empty.
                int index = StatPages.IndexOf(page);
                if (index < 0)
                {
                    return;
                }

                RemoveStatPage(page);
                // The neighbour takes the selection. With three tabs, removing index 1 selects the
                // former third tab, and removing index 2 selects index 1. Removing the only tab
                // selects nothing.
                if (StatPages.Count > index)
                {
                    StatPages[index].IsSelected = true;
                }
                else if (index > 0)
                {
                    StatPages[index - 1].IsSelected = true;
                }
            }
        }

        private void MassClonePage(StatPageViewModel sp)
        {
            IMassCloneDialogService massCloneDialogService = Workflow.Get<IMassCloneDialogService>();
            // The dialog receives the page's filter ids without zeros and without duplicates. A
            // null result means it was cancelled.
            MassCloneDialogResult dialogResult =
                massCloneDialogService.ShowDialog(sp.GetFilterIds().NotEqual(0).Distinct().ToList());

            if (dialogResult == null) return;

            MassCloneHelper massCloneHelper = new MassCloneHelper();
            // Only the title is copied from the source page. The items are added below as clones.
            StatPageViewModel newStatPage = new StatPageViewModel(new StatPage() {Title = sp.Title},
                new UndoRedoManager(), this);
            // Marked selected before AddStatPage, so InsertStatPage assigns SelectedStatPage.
            newStatPage.IsSelected = true;
            // All items share one MassCloneHelper, and the new page is their parent.
            sp.StatPageItems.Select(x => x.MassClone(dialogResult, newStatPage, massCloneHelper))
                .Cast<StatPageItemViewModel>()
                .ForEach(x => { newStatPage.AddItem(x, true); });
            AddStatPage(newStatPage);
        }

        public void AddStatPage(StatPageViewModel statPage)
        {
            InsertStatPage(StatPages.Count, statPage);
        }

        public void InsertStatPage(int index, StatPageViewModel statPage)
        {
            // The inverse (removal) is pushed before the insert takes place.
            TabsUndoRedoManager.Push<PopupViewModel>(x => x.RemoveStatPage(statPage), this, "InsertStatPage");
            StatPages.Insert(index, statPage);
            statPage.Selected += StatPage_Selected;
            statPage.Unselected += StatPage_Unselected;
            // by this assignment we select tab
            if (statPage.IsSelected)
            {
                SelectedStatPage = statPage;
            }

            // Parent is reassigned even for pages built with this popup as parent.
            statPage.Parent = this;
        }

        public void RemoveStatPage(StatPageViewModel statPage)
        {
            // The index is captured before removal, so undo reinserts the page at its old
            // position.
            int index = StatPages.IndexOf(statPage);
            TabsUndoRedoManager.Push<PopupViewModel>(x => x.InsertStatPage(index, statPage), this, "RemoveStatPage");
            StatPages.Remove(statPage);
            // Detached so a removed page can no longer change SelectedStatPage.
            statPage.Selected -= StatPage_Selected;
            statPage.Unselected -= StatPage_Unselected;
        }

        /// <summary>
        /// Returns the Thickness (left, top, right, bottom) taken up by the tab strip. Top tabs use
        /// 35, or 20 when smaller. Left tabs use 50 on the left. Any other placement uses 50 at the
        /// bottom.
        /// </summary>
        public Thickness GetNonWorkingAreaThickness()
        {
            if (TabsPlacement == PopupTabsPlacement.TopLeft)
            {
                // top
                if (IsSmallerTabs)
                {
                    return new Thickness(2, 20, 2, 2);
                }
                else
                {
                    return new Thickness(2, 35, 2, 2);
                }
            }

            if (TabsPlacement == PopupTabsPlacement.LeftTop)
            {
                return new Thickness(50, 2, 2, 2);
            }

            return new Thickness(2, 2, 2, 50);
        }

        private void StatPage_Unselected(StatPageViewModel statPage)
        {
            // Clears the selection whichever page raised the event.
            SelectedStatPage = null;
        }

        private void StatPage_Selected(StatPageViewModel statPage)
        {
            SelectedStatPage = statPage;
        }

        public IEnumerable<object> GetChildren()
        {
            return StatPages;
        }

        /// <summary>
        /// Concatenates per-page ids as they are, so zeros and duplicates can appear.
        /// </summary>
        public IEnumerable<int> GetFilterIds()
        {
            return StatPages.SelectMany(x => x.GetFilterIds());
        }

        public IEnumerable<IFilterContainer> GetAllFilterContainers()
        {
            return StatPages.SelectMany(x => x.GetAllFilterContainers());
        }

        public ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper)
        {
            // The copy gets a fresh Popup and a fresh tabs undo manager. Only the stat pages are
            // carried over, each mass-cloned and appended in order.
            PopupViewModel newPopup = new PopupViewModel(new Popup(), parent);
            StatPages.ForEach(x => newPopup.AddStatPage((StatPageViewModel) x.MassClone(dialogResult, newPopup, massCloneHelper)));
            return newPopup;
        }

        private void Background_BackgroundChanged(string newValue)
        {
            Background = newValue;
        }

        /// <summary>
        /// Used by SetModel. Each page gets its own undo manager and this popup as parent.
        /// </summary>
        private StatPageViewModel BuildStatPageViewModelFromStatPage(StatPage p)
        {
            return new StatPageViewModel(p, new UndoRedoManager(), this);
        }
    }
}
