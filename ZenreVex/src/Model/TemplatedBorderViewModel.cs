/*
 * Editable view model for a templated border. SetModel copies the name and wraps the model's
 * border options in a new BorderOptionsViewModel, and GetModel writes back the name and the
 * options' own model. Any property change raised by the options view model saves the whole entity
 * through the base GetModel().SaveEntity(). IsInEditMode and its command hold bindable edit-mode
 * state.
 */
using System.ComponentModel;
using System.Windows.Input;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    public class TemplatedBorderViewModel : ViewModelBase<TemplatedBorder>, IHasEditableMode
    {
        private string name;

        private BorderOptionsViewModel borderOptions;

        private bool isInEditMode;

        private ICommand enableEditModeCommand;

        public override void SetModel(TemplatedBorder model)
        {
            Name = model.Name;
            // Each call creates a fresh options view model; assigning it through the property
            // attaches the save handler to it.
            BorderOptions = new BorderOptionsViewModel(model.BorderOptions);
        }

        public override TemplatedBorder GetModel(TemplatedBorder model)
        {
            model.Name = Name;
            model.BorderOptions = BorderOptions.GetModel();
            return model;
        }

        public string Name
        {
            get => name;
            set
            {
                name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        public BorderOptionsViewModel BorderOptions
        {
            get => borderOptions;
            set
            {
                borderOptions = value;
                // Subscribes on each assignment, so every change inside the border options saves
                // the entity; the name setter has no such hook.
                BorderOptions.PropertyChanged += BorderOptions_PropertyChanged;
                RaisePropertyChanged(nameof(BorderOptions));
            }
        }
        
        public bool IsInEditMode
        {
            get => isInEditMode;
            set
            {
                isInEditMode = value;
                RaisePropertyChanged(nameof(IsInEditMode));
            }
        }
        
        public ICommand EnableEditModeCommand { get => enableEditModeCommand; set => enableEditModeCommand = value; }
        
        private void EnableEditMode()
        {
            IsInEditMode = true;
        }

        private void BorderOptions_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Saves on every options change, with no check whether the value differs.
            GetModel().SaveEntity();
        }
    }
}
