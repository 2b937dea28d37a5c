/*
 * Wraps a named entity model for editing and search, mirroring its name, description and base flag
 * into bindable properties. SetModel copies values in while IsSettingModel is set, so a rename
 * reaches the repository entity but is not saved there; later edits to Name both update and save
 * the repository copy. GetModel writes only Name and Description back. For search, Name is the
 * text to match, and the hit flag raises a change notification only when its value flips.
 */
using Common;
using ZenreVex.Properties;
using ZenreVex.Model;
using System.Runtime.CompilerServices;
using ZenreVex.Common.SearchDialog;

namespace ZenreVex.Common
{
    public class MultiEntityViewModel<T>: ViewModelBase<T>, ISearchableItem where T : MultiEntity
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MultiEntityViewModel(T model):base(model)
        {
        }

        /// <summary>
        /// True only while SetModel is copying values in; the Name setter reads it to skip saving.
        /// </summary>
        protected bool IsSettingModel;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(T model)
        {
            IsSettingModel = true;
            // A null model name becomes a placeholder built from the type name, e.g. a type named
            // Item gives "New Item".
            Name = model.Name ?? "New " + typeof(T).Name;
            Description = model.Description;
            IsBase = model.IsBase;
            IsSettingModel = false;

            // Editing is blocked only for locked models that are either hidden in the editor or
            // belong to a pack the license provider reports as not purchased.
            IsEditingBlocked = model.IsLocked && (model.IsHiddenInEditor || !LicenseProvider.IsPackPurchased(model.PackId));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override T GetModel(T model)
        {
            model.Name = Name;
            model.Description = Description;

            return model;
        }

        private bool _isBase;
        public bool IsBase 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isBase; } 
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _isBase = value;
            }
        }

        private bool _isEditingBlocked;
        public bool IsEditingBlocked
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isEditingBlocked; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _isEditingBlocked = value; }
        }

        private string _name;
        public string Name 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _name; } 
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The repository is skipped on the first assignment (while _name is still null),
                // for a null value, or for an unchanged name; only a real rename of an already
                // named item reaches it.
                if(_name != null && value != null && _name != value)
                {
                    // Looks up the stored entity by the model's id; if none is found, the rename
                    // stays local to this view model.
                    var objectToUpdate = Workflow.Get<Repository<T>>().GetById(Model.Id);
                    if(objectToUpdate != null)
                    {
                        objectToUpdate.Name = value;

                        if (!IsSettingModel)
                            objectToUpdate.SaveEntity();
                    }
                }

                _name = value; RaisePropertyChanged("Name");
            } 
        }

        private string _description;
        public string Description
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _description; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _description = value; RaisePropertyChanged("Description"); }
        }

        public string SearchableText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Name; }
        }

        private bool _hitsSearchCriteria = true;
        public bool HitsSearchCriteria 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _hitsSearchCriteria; } 
            [MethodImpl(MethodImplOptions.NoInlining)]
            set 
            { 
                if(_hitsSearchCriteria == value)
                    return;
                
                _hitsSearchCriteria = value;
                RaisePropertyChanged("HitsSearchCriteria"); 
            } 
        }

        private int _searchPriority;
        public int SearchPriority 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _searchPriority; } 
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _searchPriority = value; } 
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return Name;
        }
    }
}
