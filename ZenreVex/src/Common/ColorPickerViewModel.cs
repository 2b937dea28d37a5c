using System;
using Common;

namespace ZenreVex.Common
{
	/// <summary>
	/// Edits one colour string; SelectedColorChanged reports real changes only.
	/// </summary>
	public class ColorPickerViewModel : ViewModelBase<string>
	{
		private string selectedColor;

		public ColorPickerViewModel(string model) : base(model) { }

		public event Action<string> SelectedColorChanged;

		public string SelectedColor
		{
			get => selectedColor;
			set
			{
				bool changed = selectedColor != value;
				selectedColor = value;
				RaisePropertyChanged();
				if (changed)
					SelectedColorChanged?.Invoke(value);
			}
		}

		public override void SetModel(string model)
		{
			base.SetModel(model);
			SelectedColor = model;
		}

		public override string GetModel(string model) => SelectedColor;
	}
}
