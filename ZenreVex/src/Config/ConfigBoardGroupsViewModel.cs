/*
 * Edits which filter groups apply on the flop, turn and river. SetModel turns each stored list of
 * ids into an editable list of group view models, and GetModel flattens the edited lists back to
 * ids on the given model. AvailableGroups holds the pool of groups to pick from and is built once
 * in the constructor.
 */
using System.Linq;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Sujan;
using ZenreVex.FilterEditor;
using ZenreVex.Model;
using Common;

namespace ZenreVex.Config
{
    public class ConfigBoardGroupsViewModel : ConfigViewModelBase<ConfigBoardGroups>
    {
        public ConfigBoardGroupsViewModel(ConfigBoardGroups model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
            // Built after the base constructor has run, with its own UndoRedoManager instance
            // apart from those of the three selected lists.
            AvailableGroups = new AvailableFilterGroupsViewModel(new UndoRedoManager());
        }

        #region Dependencies

        public override void SetModel(ConfigBoardGroups model)
        {
            // Each street gets a new list view model with its own UndoRedoManager instance, so
            // every SetModel call replaces the list and starts it with a new manager.
            FlopGroups = new SelectedFilterGroupsViewModel(model.FlopGroups.GetEntities<FilterGroup>().NotNull().ToList(), new UndoRedoManager(), x=>new FilterGroupViewModel(x)); 
            TurnGroups = new SelectedFilterGroupsViewModel(model.TurnGroups.GetEntities<FilterGroup>().NotNull().ToList(), new UndoRedoManager(), x => new FilterGroupViewModel(x));
            RiverGroups = new SelectedFilterGroupsViewModel(model.RiverGroups.GetEntities<FilterGroup>().NotNull().ToList(), new UndoRedoManager(), x => new FilterGroupViewModel(x));
        }

        public override ConfigBoardGroups GetModel(ConfigBoardGroups model)
        {
            // Only the Id of each group is kept, and a new list replaces the stored one; for
            // example, groups with ids 3 and 7 are stored as [3, 7].
            model.FlopGroups = FlopGroups.GetModel().Select(x=>x.Id).ToList();
            model.TurnGroups = TurnGroups.GetModel().Select(x => x.Id).ToList();
            model.RiverGroups = RiverGroups.GetModel().Select(x=>x.Id).ToList();
            return model;
        }

        #endregion

        #region Fields

        private AvailableFilterGroupsViewModel availableGroups;
        private SelectedFilterGroupsViewModel flopGroups;
        private SelectedFilterGroupsViewModel turnGroups;
        private SelectedFilterGroupsViewModel riverGroups;

        #endregion

        #region Properties

        /// <summary>
        /// The stored groups to choose from; not touched by SetModel or GetModel.
        /// </summary>
        public AvailableFilterGroupsViewModel AvailableGroups
        {
            get { return availableGroups; }
            set
            {
                availableGroups = value;
                RaisePropertyChanged("AvailableGroups");
            }
        }

        public SelectedFilterGroupsViewModel FlopGroups
        {
            get { return flopGroups; }
            set
            {
                flopGroups = value;
                RaisePropertyChanged("FlopGroups");
            }
        }

        public SelectedFilterGroupsViewModel TurnGroups
        {
            get { return turnGroups; }
            set
            {
                turnGroups = value;
                RaisePropertyChanged("TurnGroups");
            }
        }

        public SelectedFilterGroupsViewModel RiverGroups
        {
            get { return riverGroups; }
            set
            {
                riverGroups = value;
                RaisePropertyChanged("RiverGroups");
            }
        }

        #endregion
    }
}
