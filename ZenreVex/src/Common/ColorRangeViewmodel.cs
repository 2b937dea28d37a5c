/*
 * Converts a ColorRange model to and from editable state. SetModel copies the model's color into
 * the existing color picker and wraps its range in a new RangeViewModel. GetModel writes both
 * values back into the model it is given. ColorPicker must be assigned before SetModel runs,
 * because SetModel writes into the picker and does not create one.
 */
using System;
using Common;
using System.Windows.Media;
using System.Runtime.CompilerServices;
using ZenreVex.Model;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.Common
{
    public class ColorRangeViewModel : ViewModelBase<ColorRange>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(ColorRange model)
        {
            // If ColorPicker is still null, this line throws.
            ColorPicker.SelectedColor = model.Color;
            // A new RangeViewModel replaces the old one each time, so bindings are refreshed
            // through the Range change notice.
            Range = new RangeViewModel(model.Range, null, null);
        }

        /// <summary>
        /// Writes into the passed instance and returns that same object, not a copy. Range must
        /// already hold a view model.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override ColorRange GetModel(ColorRange model)
        {
            model.Color = ColorPicker.SelectedColor;
            model.Range = Range.GetModel();
            return model;
        }

        private RangeViewModel _range;
        public RangeViewModel Range
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _range; }
            // Raises the change notice on every assignment, even when the same instance is
            // assigned again.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _range = value; RaisePropertyChanged("Range"); }
        }

        private ColorPickerViewModel _colorPicker;
        public ColorPickerViewModel ColorPicker
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _colorPicker; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _colorPicker = value; RaisePropertyChanged("ColorPicker"); }
        }

        private string _color;
        public string Color 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _color; } 
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _color = value; RaisePropertyChanged("Color"); } 
        }
    }
}
