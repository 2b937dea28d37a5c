/*
 * Editable view model for a templated background. SetModel copies the model's name and color into
 * its properties and the color picker, and GetModel writes them back. A changed Background saves
 * the entity at once through the base GetModel().SaveEntity(), and the picker handler routes its
 * color through that setter. IsInEditMode and its command hold bindable edit-mode state.
 */
using System.Windows.Input;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    public class TemplatedBackgroundViewModel : ViewModelBase<TemplatedBackground>, IHasEditableMode
    {
        private string name;

        private string background;
        
        private ColorPickerViewModel backgroundPicker;

        private ICommand enableEditModeCommand;

        private bool isInEditMode;

        public override void SetModel(TemplatedBackground model)
        {
            Name = model.Name;
            Background = model.Background;
            // Keeps the picker showing the model's color.
            BackgroundPicker.SelectedColor = model.Background;
        }

        public override TemplatedBackground GetModel(TemplatedBackground model)
        {
            model.Background = Background;
            model.Name = Name;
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
        
        public string Background 
        { 
            get => background;
            set
            {
                // Compared before assignment so only a real change saves: setting the same color
                // twice saves once, while PropertyChanged is raised every time. SetModel also goes
                // through here, so loading a model whose color differs from the current one saves
                // it.
                bool eventFired = background != value;
                background = value;

                if (eventFired)
                {
                    GetModel().SaveEntity();
                }
                
                RaisePropertyChanged(nameof(Background));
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
        
        public ColorPickerViewModel BackgroundPicker
        {
            get => backgroundPicker;
            set
            {
                backgroundPicker = value;
                RaisePropertyChanged(nameof(BackgroundPicker));
            }
        }
        
        public ICommand EnableEditModeCommand { get => enableEditModeCommand; set => enableEditModeCommand = value; }

        private void BackgroundPickerOnOnNewColor(string obj)
        {
            // Routing the picked color through the property saves it when it differs from the
            // current one.
            Background = obj;
        }
        
        private void EnableEditMode()
        {
            IsInEditMode = true;
        }
    }
}
