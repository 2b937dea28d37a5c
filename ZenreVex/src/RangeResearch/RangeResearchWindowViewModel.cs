/*
 * Backs the range research window. It takes the shared report tree from Workflow, keeps a pool of
 * per-report view models and keeps the two in step. A selection in the tree picks the pooled view
 * model, and both tree creation and the rename command put the selected item's name into edit
 * mode. Aggregator events handle reports that are deleted or saved elsewhere. The constructor
 * syncs the current selection last, once the pool and handlers exist.
 */
using Common;
using System.Windows;
using ZenreVex.Common;

namespace ZenreVex.RangeResearch
{
    public class RangeResearchWindowViewModel : ObservableObject
    {
        private Common.MultiEntityRootFolder<RangeReport> reportsTree;
        private Common.NavigationMenuViewModel navigationMenu;
        private Common.ViewModelsPool<RangeReport, RangeReportViewModel> entitiesPool;

        public RangeResearchWindowViewModel()
        {
            ReportsTree = Workflow.Get<Common.MultiEntityRootFolder<RangeReport>>();
            NavigationMenu = new Common.NavigationMenuViewModel("Range research");
            EntitiesPool = new Common.ViewModelsPool<RangeReport, RangeReportViewModel>(x => new RangeReportViewModel(x));
            ReportsTree.SelectedEntityChanged += Reports_OnSelectionChanged;
            ReportsTree.EntityCreated += Reports_OnNameChangeStarted;
            // The command is enabled only while the pool has a selected item, and the rename
            // handler depends on that.
            RenameCommand = new RelayCommand<MultiEntityTreeItem<RangeReport>>(Reports_OnNameEditCalled, x => EntitiesPool.SelectedItem != null);
            // A deleted report leaves the panel, so nothing saves it again; a saved one's row shows its name.
            Workflow.EventAggregator.GetEvent<MultiEntityDeleted<RangeReport>>().Subscribe(x => { if (EntitiesPool.SelectedItem?.Model.Id == x.Id) EntitiesPool.SelectedItem = null; });
            Workflow.EventAggregator.GetEvent<MultiEntitySaved<RangeReport>>().Subscribe(x => { if (ReportsTree.GetTreeItem(x) is MultiEntityTreeItem<RangeReport> item) item.Name = x.Name; });
            // Applies any selection made before this view model existed. It must come after the
            // pool is created, because the handler reads EntitiesPool.
            Reports_OnSelectionChanged(ReportsTree.SelectedEntity);
        }

        public Common.MultiEntityRootFolder<RangeReport> ReportsTree
        {
            get => this.reportsTree;
            set
            {
                this.reportsTree = value;
                // The string must match the property name, or bindings to ReportsTree will not
                // update.
                this.RaisePropertyChanged("ReportsTree");
            }
        }
        public Common.NavigationMenuViewModel NavigationMenu
        {
            get => this.navigationMenu;
            set
            {
                this.navigationMenu = value;
                this.RaisePropertyChanged("NavigationMenu");
            }
        }
        public Common.ViewModelsPool<RangeReport, RangeReportViewModel> EntitiesPool
        {
            get => this.entitiesPool;
            set
            {
                this.entitiesPool = value;
                this.RaisePropertyChanged("EntitiesPool");
            }
        }

        public System.Windows.Input.ICommand RenameCommand { get; }

        private void Reports_OnSelectionChanged(RangeReport e)
        {
            // Selecting the report that is already shown does nothing. A null selection leaves the
            // current view model in place rather than clearing it.
            if (EntitiesPool.SelectedItem?.Model != e)
            {
                if (e != null)
                {
                    this.EntitiesPool.SelectModel(e);
                }
            }
        }

        private void Reports_OnNameChangeStarted(MultiEntityTreeItem<RangeReport> model)
        {
            // Both name handlers act on the pool's selected item, not on the tree item passed in.
            EntitiesPool.SelectedItem.IsNameInEditMode = true;
        }

        private void Reports_OnNameEditCalled(MultiEntityTreeItem<RangeReport> model)
        {
            EntitiesPool.SelectedItem.IsNameInEditMode = true;
        }
    }
}
