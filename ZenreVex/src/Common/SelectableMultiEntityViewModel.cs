/*
 * Holds one selectable MultiEntity, wrapped as a MultiEntityViewModel in Entity, which either
 * SetModel or ChangeCommand replaces. ChangeCommand opens a search dialog and, when an entity
 * comes back, wraps it and raises SelectionEntityChanged, while SetModel changes Entity without
 * raising it. GetModel reads the entity back through Entity, and GetId reduces the result to its
 * Id.
 */
using System;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
    public class SelectableMultiEntityViewModel<T> : ViewModelBase<T> where T : MultiEntity, new()
    {
        /// <summary>
        /// Starts with an empty handler, so it can be raised without a null check.
        /// </summary>
        public event Action<T> SelectionEntityChanged = a => { };

        /// <summary>With canBeNull, setting a null model clears the chosen entity.</summary>
        public bool CanBeNull { get; }

        public SelectableMultiEntityViewModel(T model, bool setModel = true, object parent = null, bool canBeNull = false) : base(model, setModel, parent)
        {
            CanBeNull = canBeNull;
            ChangeCommand = new RelayCommand(() =>
            {
                var selectedEntity = SearchMultiEntityDialogService.ShowSearchDialog<T>();
                // A null result, as from a dismissed dialog, leaves Entity and listeners
                // untouched.
                if (selectedEntity != null)
                {
                    Entity = new MultiEntityViewModel<T>(selectedEntity);
                    SelectionEntityChanged(selectedEntity);
                }
            });
        }

        public override void SetModel(T model)
        {
            // A null model is ignored unless CanBeNull, so the previous entity stays.
            if (model != null)
                Entity = new MultiEntityViewModel<T>(model);
            else if (CanBeNull)
                Entity = null;
        }

        public override T GetModel(T model)
        {
            // Ignores its argument and returns null while nothing is chosen.
            return Entity?.GetModel();
        }

        private MultiEntityViewModel<T> entity;

        public MultiEntityViewModel<T> Entity
        {
            get { return entity; }
            set
            {
                entity = value;
                RaisePropertyChanged("Entity");
            }
        }

        public ICommand ChangeCommand { get; set; }

        public int GetId()
        {
            var model = (MultiEntity)GetModel();
            // With no model the result is 0.
            return model?.Id ?? 0;
        }
    }
}
