using Common;

namespace ZenreVex.Common
{
	public class FontOptionsViewModel : ViewModelBase<FontOptions>, IHasChangedEvent<FontOptionsViewModel>
	{
		private double fontSize;
		private string foreground;
		private bool isBold;
		private bool isUnderlined;

		public FontOptionsViewModel(FontOptions model) : base(model)
		{
			PropertyChanged += (s, e) => Changed?.Invoke(this);
		}

		public event System.Action<FontOptionsViewModel> Changed;

		public double FontSize { get => fontSize; set { fontSize = value; RaisePropertyChanged(); } }

		public string Foreground { get => foreground; set { foreground = value; RaisePropertyChanged(); } }

		public bool IsBold { get => isBold; set { isBold = value; RaisePropertyChanged(); } }

		public bool IsUnderlined { get => isUnderlined; set { isUnderlined = value; RaisePropertyChanged(); } }

		public override void SetModel(FontOptions model)
		{
			base.SetModel(model);
			FontSize = model.FontSize;
			Foreground = model.Foreground;
			IsBold = model.IsBold;
			IsUnderlined = model.IsUnderlined;
		}

		public override FontOptions GetModel(FontOptions model)
		{
			model = model ?? new FontOptions();
			model.FontSize = FontSize;
			model.Foreground = Foreground;
			model.IsBold = IsBold;
			model.IsUnderlined = IsUnderlined;
			return model;
		}
	}
}
