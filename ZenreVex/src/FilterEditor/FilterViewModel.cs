/*
 * Edits one filter through five tab view models built from the same model object. SetModel creates
 * the tabs, gives most of them a separate undo history and tracks which tab was last selected,
 * while GetModel writes each tab's state back into a filter. Undo and redo go to the selected
 * tab's own manager. The name is written to the repository as soon as it changes, and other edits
 * are saved by the save command. The clone command turns the current edits into a new filter and
 * keeps editing that one.
 */
using ZenreVex.Common.UndoRedo.Zenmenia;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using ZenreVex.Common;
using ZenreVex.Model;
using Common;

namespace ZenreVex.FilterEditor
{
    public class FilterViewModel : ViewModelBase<Filter>
    {
        public UndoRedoManager UndoRedoManager;

        public FilterViewModel(Filter model) : base(model)
        {
            InitCommands();
        }

        /// <summary>
        /// Rebuilds every tab from the model. SaveAsNew calls this again, so tabs are replaced
        /// rather than updated and any earlier undo history is dropped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(Filter model)
        {
            Name = model.Name;
            // Each tab gets its own new UndoRedoManager, so undoing in one tab does not revert
            // another tab's edits; the preflop tab is built without one.
            ActionTab = new FilterActionTabViewModel(model, new UndoRedoManager(), true, this);
            HandStrengthTab = new HandStrengthTabViewModel(model, new UndoRedoManager(), true, this);

            PreflopTab = new PreflopTabViewModel(model, true);
            BetSizing = new BetSizingTabViewModel(model, new UndoRedoManager());
            Groups = new FilterGroupsTabViewModel(model, new UndoRedoManager());

            // Handlers are attached before ActionTab.IsSelected is set, so the first selection
            // already sets SelectedTab, which undo works on.
            ActionTab.Selected += OnSelected;
            HandStrengthTab.Selected += OnSelected;
            PreflopTab.Selected += OnSelected;
            BetSizing.Selected += OnSelected;
            Groups.Selected += OnSelected;

            ActionTab.IsSelected = true;
            BuildSecondDiagram = model.BuildSecondDiagram;

            // Example: locked and hidden gives true whatever the pack; locked, visible and pack
            // purchased gives false; an unlocked filter is never blocked.
            IsEditingBlocked = model.IsLocked && (model.IsHiddenInEditor || LicenseProvider.IsPackPurchased(model.PackId) == false);
        }

        /// <summary>
        /// Copies the edited state into the given filter tab by tab, trimming the name; a null name
        /// stays null. The same instance is returned, so callers can pass in a fresh copy, as
        /// SaveAsNew does.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Filter GetModel(Filter model)
        {
            model.Name = Name?.Trim();
            ActionTab.GetModel(model);
            HandStrengthTab.GetModel(model);
            PreflopTab.GetModel(model);
            BetSizing.GetModel(model);
            Groups.GetModel(model);

            model.BuildSecondDiagram = BuildSecondDiagram;

            return model;
        }
        string _Name;
        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _Name;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The first assignment (from SetModel, while _Name is still null) and null values
                // skip the store. A real change loads the stored filter by Model.Id and saves only
                // its name, without the other unsaved edits. If no stored filter has that id, only
                // the in-memory name changes.
                if (_Name != null && _Name != value && value != null)
                {
                    var entity = Workflow.Get<Repository<Filter>>().GetById(Model.Id);
                    if (entity != null)
                    {
                        entity.Name = value;
                        entity.SaveEntity();
                    }
                }
                _Name = value;
                RaisePropertyChanged("Name");
            }
        }

        bool _IsNameInEditMode;
        public bool IsNameInEditMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _IsNameInEditMode;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _IsNameInEditMode = value;
                RaisePropertyChanged("IsNameInEditMode");
            }
        }

        FilterActionTabViewModel _ActionTab;
        public FilterActionTabViewModel ActionTab
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _ActionTab;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _ActionTab = value;
                RaisePropertyChanged("ActionTab");
            }
        }

        HandStrengthTabViewModel _HandStrengthTab;
        public HandStrengthTabViewModel HandStrengthTab
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _HandStrengthTab;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _HandStrengthTab = value;
                RaisePropertyChanged("HandStrengthTab");
            }
        }

        PreflopTabViewModel _PreflopTab;
        public PreflopTabViewModel PreflopTab
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _PreflopTab;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _PreflopTab = value;
                RaisePropertyChanged("PreflopTab");
            }
        }

        BetSizingTabViewModel _BetSizingTab;
        public BetSizingTabViewModel BetSizing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _BetSizingTab;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _BetSizingTab = value;
                RaisePropertyChanged("BetSizing");
            }
        }

        FilterGroupsTabViewModel _GroupsTab;
        public FilterGroupsTabViewModel Groups
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _GroupsTab;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _GroupsTab = value;
                RaisePropertyChanged("Groups");
            }
        }

        bool _IsActionDetailsCollapsed;
        public bool IsActionDetailsCollapsed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _IsActionDetailsCollapsed;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _IsActionDetailsCollapsed = value;
                RaisePropertyChanged("IsActionDetailsCollapsed");
            }
        }

        /// <summary>
        /// Last tab that raised Selected; undo and redo act on it.
        /// </summary>
        object _SelectedTab;
        public object SelectedTab
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _SelectedTab;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _SelectedTab = value;
                RaisePropertyChanged("SelectedTab");
            }
        }

        bool _BuildSecondDiagram;
        public bool BuildSecondDiagram
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _BuildSecondDiagram;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _BuildSecondDiagram = value;
                RaisePropertyChanged("BuildSecondDiagram");
            }
        }

        bool _IsSelected;
        public bool IsSelected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _IsSelected;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _IsSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        bool _IsEditingBlocked;
        public bool IsEditingBlocked
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _IsEditingBlocked;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _IsEditingBlocked = value;
                RaisePropertyChanged("IsEditingBlocked");
            }
        }

        /// <summary>
        /// Takes object so one handler serves the Selected events of all five tabs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void OnSelected(object tabViewModel)
        {
            SelectedTab = tabViewModel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UndoExecute()
        {
            // Does nothing when no tab has been selected yet, when the selected tab is not an
            // IUndoRedoScope, or when its undo history is empty.
            if(SelectedTab is IUndoRedoScope && (SelectedTab as IUndoRedoScope).UndoRedoManager.HasUndoOperations)
            {
                (SelectedTab as IUndoRedoScope).UndoRedoManager.Undo();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RedoExecute()
        {
            // Works like UndoExecute, using the redo history of the same selected tab.
            if (SelectedTab is IUndoRedoScope && (SelectedTab as IUndoRedoScope).UndoRedoManager.HasRedoOperations)
            {
                (SelectedTab as IUndoRedoScope).UndoRedoManager.Redo();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void InitCommands()
        {
            // The save and clone commands are created once here, while RenameCommand builds a new
            // command on every read.
            SaveCommand = new RelayCommand(SaveExecute);
            CloneCommand = new RelayCommand(SaveAsNew);
        }

        /// <summary>Saves the edited filter as a new one (clone name) and goes on editing that one.</summary>
        void SaveAsNew()
        {
            // Order matters: the current edits are written into a CloneByProto copy of the model,
            // the factory clones that copy into a new filter, and that filter becomes Model.
            Model = Workflow.Get<Factory<Filter>>().CloneObject(GetModel(Model.CloneByProto()));
            // Rebuilding the tabs binds them to the new filter and starts fresh undo histories.
            SetModel(Model);
        }

        public ICommand SaveCommand { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }
        public ICommand CloneCommand { [MethodImpl(MethodImplOptions.NoInlining)]get; [MethodImpl(MethodImplOptions.NoInlining)]set; }
        public ICommand RenameCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => new RelayCommand(Rename);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveExecute()
        {
            // Saves all tab edits at once through the parameterless GetModel, unlike Name, which
            // is stored as soon as it changes.
            GetModel().SaveEntity();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Rename()
        {
            // Only switches the view into name editing; the rename itself happens when the bound
            // Name is set.
            IsNameInEditMode = true;
        }
    }
}
