/*
 * Wraps a color string as the dialog's model. SetModel and GetModel map it to SelectedColor, whose
 * setter raises SelectedColorChanged only on an actual change and PropertyChanged on every set.
 */
using Common;
using System;

namespace ZenreVex.Common
{
    /// <summary>
    /// Color dialog view model
    /// </summary>
    public class ColorDialogViewModel : ViewModelBase<string>
    {

        public ColorDialogViewModel(string model) : base(model, true, null)
        {
        }

        public override void SetModel(string model)
        {
            SelectedColor = model;
        }

        /// <summary>
        /// Ignores its argument and returns the current selection.
        /// </summary>
        public override string GetModel(string model)
        {
            return SelectedColor;
        }

        /// <summary>
        /// Notify user about selected color
        /// </summary>
        public event EventHandler<SingleValueEventArgs<string>> SelectedColorChanged = (sender, e) => { };

        /// <summary>
        /// Selected color
        /// </summary>
        private string selectedColor;
        public string SelectedColor
        {
            get => selectedColor;
            set
            {
                // Compared before the assignment: setting the same string twice raises
                // SelectedColorChanged once but PropertyChanged twice.
                bool changed = selectedColor != value;
                selectedColor = value;
                if (changed)
                {
                    SelectedColorChanged(this, new SingleValueEventArgs<string>(value));
                }
                RaisePropertyChanged("SelectedColor");
            }
        }
    }
}
