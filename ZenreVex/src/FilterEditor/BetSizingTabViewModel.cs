/*
 * Backs the bet sizing tab of one Filter. SetModel wraps the filter's bet sizing options in a list
 * view model tied to the shared undo/redo manager, and GetModel writes that list back into the
 * filter. IsDefault tracks whether the list is empty and is recomputed on every collection change.
 * Setting IsSelected to true raises the Selected event.
 */
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// View model for bet sizing tab
    /// </summary>
    public class BetSizingTabViewModel : global::Common.ViewModelBase<Filter>, IUndoRedoScope, ISelectable
    {
        #region Events

        public event System.Action<BetSizingTabViewModel> Selected;

        #endregion

        #region Properties

        public ZenreVex.Common.UndoRedo.Zenmenia.UndoRedoManager UndoRedoManager { get; set; }

        /// <summary>
        /// UndoRedoManager must be assigned before SetModel, because SetModel hands it to the new
        /// list view model.
        /// </summary>
        public BetSizingTabViewModel(Filter model, ZenreVex.Common.UndoRedo.Zenmenia.UndoRedoManager undoRedoManager) : base(model, false)
        {
            UndoRedoManager = undoRedoManager;
            SetModel(model);
        }

        #endregion

        #region Field Region

        private ListViewModel<BetSizingOption, BetSizingOptionViewModel> betSizingOptions;

        private bool isDefault;

        private bool isSelected;

        #endregion

        #region IUndoRedoScope Region

        #endregion

        #region Model/View Region

        public override void SetModel(Model.Filter model)
        {
            // Each call builds a fresh list view model, so the collection handler below is
            // attached to that new list.
            BetSizingOptions = new BetSizingListViewModel(model.BetSizing.BetSizingOptions, UndoRedoManager);
            CheckIfIsDefault();
            BetSizingOptions.Items.CollectionChanged += Items_CollectionChanged;
        }

        /// <summary>
        /// Replaces the filter's option list wholesale with a list built from the current items,
        /// then returns the same filter instance.
        /// </summary>
        public override Model.Filter GetModel(Model.Filter model)
        {
            List<BetSizingOption> betSizingOptionsList = BetSizingOptions.GetModel();
            model.BetSizing.BetSizingOptions = betSizingOptionsList;

            return model;
        }

        /// <summary>
        /// Default means there are no bet sizing options. For example, removing the last item makes
        /// Count 0 and flips IsDefault to true. Assigning only on a change keeps PropertyChanged
        /// from firing when the value stays the same.
        /// </summary>
        private void CheckIfIsDefault()
        {
            bool newDefault = BetSizingOptions.Items.Count == 0;
            if (IsDefault != newDefault)
            {
                IsDefault = newDefault;
            }
        }

        #endregion

        #region Binder Properties

        public ListViewModel<BetSizingOption, BetSizingOptionViewModel> BetSizingOptions
        {
            get { return betSizingOptions; }
            set
            {
                this.betSizingOptions = value;
                this.RaisePropertyChanged("BetSizingOptions");
            }
        }

        public bool IsDefault
        {
            get { return isDefault; }
            set
            {
                isDefault = value;
                this.RaisePropertyChanged("IsDefault");
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // Selected fires only on a change from false to true, and before PropertyChanged.
                bool changed = isSelected != value;
                isSelected = value;
                if (changed && value)
                {
                    Selected(this);
                }

                this.RaisePropertyChanged("IsSelected");
            }
        }
        #endregion

        /// <summary>
        /// Runs on any add, remove, replace or reset of the items, so IsDefault stays in step with
        /// the list.
        /// </summary>
        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CheckIfIsDefault();
        }
    }
}
