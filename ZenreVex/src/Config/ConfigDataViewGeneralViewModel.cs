/*
 * Exposes the general data-view settings of ConfigDataViewGeneral as bindable properties. SetModel
 * copies each model field into a property, and GetModel writes the properties back into a given
 * model and returns it, so edits stay in the view model until GetModel is called. Every setter
 * stores the value and raises a change notification through the base class without comparing it to
 * the old value. The foreground colour is the one setting held as a nested ColorPickerViewModel
 * instead of a plain value.
 */
using ZenreVex.Common;
using ProtoBuf;

namespace ZenreVex.Config
{
	public class ConfigDataViewGeneralViewModel: ConfigViewModelBase<ConfigDataViewGeneral>
	{
		/// <summary>
		/// Passes the model, the setModel flag and the parent straight to the base class; this
		/// constructor adds nothing of its own.
		/// </summary>
		public ConfigDataViewGeneralViewModel(ConfigDataViewGeneral model, bool setModel = true, object parent = null) : base(model, setModel, parent)
		{ }

		public override void SetModel(ConfigDataViewGeneral model)
		{
			MaxValueToDisplayOneDecimal = model.MaxValueToDisplayOneDecimal;
			DisplayDecimalOnlyForNonStandartStats = model.DisplayDecimalOnlyForNonStandartStats;
			Display99InsteadOf100 = model.Display99InsteadOf100;
			OppsFontSize = model.OppsFontSize;
			// A fresh ColorPickerViewModel is built on each call, so anything bound to the old
			// picker must pick up the new one through the OppsForegroundBrush change notification.
			OppsForegroundBrush = new ColorPickerViewModel(model.OppsForegroundBrush);

			MaxOppsToShowOpps = model.MaxOppsToShowOpps;
			StatOpacityInCaseOfSmallSample = model.StatOpacityInCaseOfSmallSample;
			IsOpportunitiesInScopes = model.IsOpportunitiesInScopes;
			MaxOppsToEnableStatOpacity = model.MaxOppsToEnableStatOpacity;
		}

		/// <summary>
		/// Mutates the passed model in place rather than creating a copy, and returns that same
		/// instance so the caller can save or chain it.
		/// </summary>
		public override ConfigDataViewGeneral GetModel(ConfigDataViewGeneral model)
		{
			model.MaxValueToDisplayOneDecimal = MaxValueToDisplayOneDecimal;
			model.DisplayDecimalOnlyForNonStandartStats = DisplayDecimalOnlyForNonStandartStats;
			model.Display99InsteadOf100 = Display99InsteadOf100;
			model.OppsFontSize = OppsFontSize;
			// Reads only SelectedColor from the picker, so OppsForegroundBrush must be non-null
			// here; a prior SetModel call ensures that.
			model.OppsForegroundBrush = OppsForegroundBrush.SelectedColor;

			model.MaxOppsToShowOpps = MaxOppsToShowOpps;
			model.StatOpacityInCaseOfSmallSample = StatOpacityInCaseOfSmallSample;
			model.MaxOppsToEnableStatOpacity = MaxOppsToEnableStatOpacity;
			model.IsOpportunitiesInScopes = IsOpportunitiesInScopes;

			return model;
		}

		private double _maxValueToDisplayOneDecimal;
		public double MaxValueToDisplayOneDecimal
		{
			get { return _maxValueToDisplayOneDecimal; }
			set
			{
				_maxValueToDisplayOneDecimal = value;
				RaisePropertyChanged(nameof(MaxValueToDisplayOneDecimal));
			}
		}

		private bool _displayDecimalOnlyForNonStandartStats;
		public bool DisplayDecimalOnlyForNonStandartStats
		{
			get { return _displayDecimalOnlyForNonStandartStats; }
			set
			{
				_displayDecimalOnlyForNonStandartStats = value;
				RaisePropertyChanged(nameof(DisplayDecimalOnlyForNonStandartStats));
			}
		}

		private bool _display99InsteadOf100;
		public bool Display99InsteadOf100
		{
			get { return _display99InsteadOf100; }
			set
			{
				_display99InsteadOf100 = value;
				RaisePropertyChanged(nameof(Display99InsteadOf100));
			}
		}

		private double _oppsFontSize;
		public double OppsFontSize
		{
			get { return _oppsFontSize; }
			set
			{
				_oppsFontSize = value;
				RaisePropertyChanged(nameof(OppsFontSize));
			}
		}

		/// <summary>
		/// Holds the picker wrapper, not a colour; replacing it through this setter changes what
		/// GetModel will read.
		/// </summary>
		private ColorPickerViewModel _oppsForegroundBrush;
		public ColorPickerViewModel OppsForegroundBrush
		{
			get { return _oppsForegroundBrush; }
			set
			{
				_oppsForegroundBrush = value;
				RaisePropertyChanged(nameof(OppsForegroundBrush));
			}
		}

		private int _maxOppsToShowOpps;
		public int MaxOppsToShowOpps
		{
			get { return _maxOppsToShowOpps; }
			set
			{
				_maxOppsToShowOpps = value;
				RaisePropertyChanged(nameof(MaxOppsToShowOpps));
			}
		}

		private double _statOpacityInCaseOfSmallSample;
		public double StatOpacityInCaseOfSmallSample
		{
			get { return _statOpacityInCaseOfSmallSample; }
			set
			{
				_statOpacityInCaseOfSmallSample = value;
				RaisePropertyChanged(nameof(StatOpacityInCaseOfSmallSample));
			}
		}

		private int _maxOppsToEnableStatOpacity;
		public int MaxOppsToEnableStatOpacity
		{
			get { return _maxOppsToEnableStatOpacity; }
			set
			{
				_maxOppsToEnableStatOpacity = value;
				RaisePropertyChanged(nameof(MaxOppsToEnableStatOpacity));
			}
		}

		private bool _isOpportunitiesInScopes;
		public bool IsOpportunitiesInScopes
		{
			get { return _isOpportunitiesInScopes; }
			set
			{
				_isOpportunitiesInScopes = value;
				RaisePropertyChanged(nameof(IsOpportunitiesInScopes));
			}
		}
	}
}
