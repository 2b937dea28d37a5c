/*
 * Wraps a color marker model for editing: SetModel copies the color, description and IsReg flag
 * into properties that raise change notifications, and GetModel writes them back onto the given
 * model instance and returns it.
 */
using System.Windows.Media;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using System.Windows;

namespace ZenreVex.Config
{
    public class ColorMarkerViewModel : ViewModelBase<ColorMarker>
    {
	    #region Dependencies

		public ColorMarkerViewModel(ColorMarker model, bool setModel = true, object parent = null) 
			: base(model, setModel, parent){}

	    public override void SetModel(ColorMarker model)
	    {
		    // The color is wrapped in a fresh picker view model, so GetModel reads back whatever
		    // SelectedColor the picker holds at that time, not the original color.
		    Color = new ColorPickerViewModel(model.Color);
			Description = model.Description;
			IsReg = model.IsReg;
	    }
	    public override ColorMarker GetModel(ColorMarker model)
		{
		    model.Color = Color.SelectedColor;
			model.Description = Description;
			model.IsReg = IsReg;
			return model;
		}

		#endregion

		private ColorPickerViewModel color;
		public ColorPickerViewModel Color
		{
			get { return color; }
			set
			{
				color = value;
				RaisePropertyChanged("Color");
			}
		}

		private string description;
		public string Description
		{
			get { return description; }
			set
			{
				description = value;
				RaisePropertyChanged("Description");
			}
		}

		private bool isReg;
		public bool IsReg
		{
			get { return isReg; }
			set
			{
				isReg = value;
				RaisePropertyChanged("IsReg");
			}
		}
	}
}
