using System;
using Common;

namespace ZenreVex.Common
{
	public class BorderOptionsViewModel : ViewModelBase<BorderOptions>, IHasChangedEvent<BorderOptionsViewModel>
	{
		private double edgeValue;
		private string brush;
		private BorderTypes borderType;

		public BorderOptionsViewModel(BorderOptions model) : base(model)
		{
			PropertyChanged += (s, e) => Changed?.Invoke(this);
		}

		public event Action<BorderOptionsViewModel> Changed;

		public double EdgeValue { get => edgeValue; set { edgeValue = value; RaisePropertyChanged(); } }

		public string Brush { get => brush; set { brush = value; RaisePropertyChanged(); } }

		public BorderTypes BorderType { get => borderType; set { borderType = value; RaisePropertyChanged(); } }

		public override void SetModel(BorderOptions model)
		{
			base.SetModel(model);
			EdgeValue = model.EdgeValue;
			Brush = model.Brush;
			BorderType = model.BorderType;
		}

		public override BorderOptions GetModel(BorderOptions model)
		{
			model = model ?? new BorderOptions();
			model.EdgeValue = EdgeValue;
			model.Brush = Brush;
			model.BorderType = BorderType;
			return model;
		}
	}
}
