/*
 * Wraps a model that carries a filter id as an editable view model holding the resolved Filter
 * object. SetModel resolves the model's id through FilterId, and GetModel writes the current
 * filter's id back. Dropping a Filter on the view replaces it by id. A saved-filter event
 * refreshes the held object when its id matches.
 */
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

using static global::Common.Workflow;
namespace ZenreVex.PopupHudEditor
{
    public class FilterContainerViewModel<T> : ViewModelBase<T>, IDropReceiver<Filter>, IFilterContainer
        where T : IFilterContainer
    {
        private readonly UndoRedoManager undoRedoManager;
        private Filter filter;

        /// <summary>
        /// Subscribing here means every instance receives each MultiEntitySaved&lt;Filter&gt; event
        /// for as long as the subscription holds.
        /// </summary>
        protected FilterContainerViewModel(T model, UndoRedoManager undoRedoManager, object parent) : base(model, true, parent)
        {
            this.undoRedoManager = undoRedoManager;
            EventAggregator.GetEvent<MultiEntitySaved<Filter>>().Subscribe(SavedFilter);
        }

        public Filter Filter
        {
            get { return filter; }
            set
            {
                filter = value;
                RaisePropertyChanged("Filter");
            }
        }

        public int FilterId
        {
            // Reports 0 when no filter is set, so an empty container round-trips as id 0.
            get { return Filter?.Id ?? 0; }
            set
            {
                // Going through the Filter setter raises "Filter" as well as "FilterId", so
                // bindings to either refresh.
                Filter = value.GetFilter();
                RaisePropertyChanged("FilterId");
            }
        }

        public override void SetModel(T model)
        {
            FilterId = model.FilterId;
        }

        public override T GetModel(T model)
        {
            // Writes 0 when no filter is held, matching what FilterId reports.
            var filterId = Filter != null ? Filter.Id : 0;
            model.FilterId = filterId;
            return model;
        }

        public bool OnDragOver(Filter obj)
        {
            // Accepts every dragged Filter unconditionally.
            return true;
        }

        public void Receive(Filter filter)
        {
            FilterId = filter.Id;
        }

        private void SavedFilter(Filter filter)
        {
            // Ignores saves of other filters; a matching save swaps in the new object without
            // changing the id.
            if (filter.Id != FilterId) return;

            Filter = filter;
        }
    }
}
