/*
 * Mirrors ConfigPopupDataView as three bindable properties, copied in by SetModel and written back
 * by GetModel into the passed model, which it then returns. Setters notify on every assignment,
 * even if the value is unchanged.
 */
using Common;

namespace ZenreVex.Config
{
	public class ConfigPopupDataViewViewModel: ConfigViewModelBase<ConfigPopupDataView>
	{
		/// <summary>
		/// Forwards all arguments to the base class unchanged.
		/// </summary>
		public ConfigPopupDataViewViewModel(ConfigPopupDataView model, bool setModel = true, object parent = null) : base(model, setModel, parent)
		{ }

		public override void SetModel(ConfigPopupDataView model)
		{
			ShowAutoVsHero = model.ShowAutoVsHero;
			MinOppsToShowAutoVsHero = model.MinOppsToShowAutoVsHero;
			MinOppsToSubstituteByAutoVsHero = model.MinOppsToSubstituteByAutoVsHero;
		}

		/// <summary>
		/// Changes reach the model only when this is called; until then edits live only in the
		/// view-model fields.
		/// </summary>
		public override ConfigPopupDataView GetModel(ConfigPopupDataView model)
		{
			model.ShowAutoVsHero = ShowAutoVsHero;

			model.MinOppsToShowAutoVsHero = MinOppsToShowAutoVsHero;
			model.MinOppsToSubstituteByAutoVsHero = MinOppsToSubstituteByAutoVsHero;

			return model;
		}

		private bool _showAutoVsHero;
		public bool ShowAutoVsHero
		{
			get { return _showAutoVsHero; }
			set
			{
				_showAutoVsHero = value;
				RaisePropertyChanged(nameof(ShowAutoVsHero));
			}
		}

		private int _minOppsToShowAutoVsHero;
		public int MinOppsToShowAutoVsHero
		{
			get { return _minOppsToShowAutoVsHero; }
			set
			{
				_minOppsToShowAutoVsHero = value;
				RaisePropertyChanged(nameof(MinOppsToShowAutoVsHero));
			}
		}

		private int _minOppsToSubstituteByAutoVsHero;
		public int MinOppsToSubstituteByAutoVsHero
		{
			get { return _minOppsToSubstituteByAutoVsHero; }
			set
			{
				_minOppsToSubstituteByAutoVsHero = value;
				RaisePropertyChanged(nameof(MinOppsToSubstituteByAutoVsHero));
			}
		}
	}
}
