/*
 * Mirrors ConfigHudDataView as bindable properties: SetModel copies the four model fields in, and
 * GetModel writes them back into the given model and returns it. Each setter stores the value and
 * raises a change notification unconditionally.
 */
using Common;

namespace ZenreVex.Config
{
	public class ConfigHudDataViewViewModel: ConfigViewModelBase<ConfigHudDataView>
	{
		/// <summary>
		/// Forwards all arguments to the base class unchanged.
		/// </summary>
		public ConfigHudDataViewViewModel(ConfigHudDataView model, bool setModel = true, object parent = null) : base(model, setModel, parent)
		{ }

		public override void SetModel(ConfigHudDataView model)
		{
			ShowOpportunities = model.ShowOpportunities;
			// The two thresholds are copied independently; nothing here checks one against the
			// other or rejects negative values.
			MinOppsToShowAutoVsHero = model.MinOppsToShowAutoVsHero;
			MinOppsToSubstituteByAutoVsHero = model.MinOppsToSubstituteByAutoVsHero;
			ShowAutoVsHero = model.ShowAutoVsHero;
		}

		/// <summary>
		/// Writes into the caller's model in place, so the returned object is the same instance
		/// that was passed.
		/// </summary>
		public override ConfigHudDataView GetModel(ConfigHudDataView model)
		{
			model.ShowOpportunities = ShowOpportunities;
			model.MinOppsToShowAutoVsHero = MinOppsToShowAutoVsHero;
			model.MinOppsToSubstituteByAutoVsHero = MinOppsToSubstituteByAutoVsHero;
			model.ShowAutoVsHero = ShowAutoVsHero;

			return model;
		}

		private bool _showOpportunities;
		public bool ShowOpportunities
		{
			get { return _showOpportunities; }
			set
			{
				_showOpportunities = value;
				RaisePropertyChanged(nameof(ShowOpportunities));
			}
		}

		private int _verticalOffsetBetweenStats;
		public int VerticalOffsetBetweenStats
		{
			get { return _verticalOffsetBetweenStats; }
			set
			{
				_verticalOffsetBetweenStats = value;
				RaisePropertyChanged(nameof(VerticalOffsetBetweenStats));
			}
		}

		private int _horizontalOffsetBetweenStats;
		public int HorizontalOffsetBetweenStats
		{
			get { return _horizontalOffsetBetweenStats; }
			set
			{
				_horizontalOffsetBetweenStats = value;
				RaisePropertyChanged(nameof(HorizontalOffsetBetweenStats));
			}
		}

		/// <summary>
		/// Accepts any int; the model's default of 10 only arrives here through SetModel.
		/// </summary>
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
	}
}
