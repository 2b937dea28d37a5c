/*
 * Exposes a MassCloneDialogResult as bindable properties for the mass clone dialog. SetModel
 * copies each result field into a property and wraps the positions and the stack range in their
 * own view models. GetModel writes the properties back into a supplied result. Every setter raises
 * PropertyChanged with its own name. The IDataErrorInfo members validate only custom filter mode.
 * The two commands create a filter through the filter editor dialog or clear the chosen one.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.Properties;

namespace ZenreVex.PopupHudEditor
{
	public class MassCloneDialogViewModel : ViewModelBase<MassCloneDialogResult>, IDataErrorInfo
	{
		private List<int> filtersToCloneField;
		public List<int> FiltersToClone
		{
			get { return filtersToCloneField; }
			set { filtersToCloneField = value; }
		}

		public MassCloneDialogViewModel(List<int> filtersToClone, MassCloneDialogResult initialDialogResult)
			: base(initialDialogResult)
		{
			// This runs after the base constructor, so the dialog starts in parameter mode
			// whatever the base constructor left.
			CloneByParameters = true;
			FiltersToClone = filtersToClone;

			CreateCustomFilterCommand = new RelayCommand(CreateCustomFilter);
			RemoveCustomFilterCommand = new RelayCommand(
				delegate { CustomFilter = null; },
				() => CustomFilter != null);
		}

		public override void SetModel(MassCloneDialogResult model)
		{
			CloneByParameters = model.CloneByParameters;
			PlayerPosition = new PositionsDialogViewModel(model.PlayerPosition);
			VillainPosition = new PositionsDialogViewModel(model.VillainPosition);
			EffStackRange = new RangeViewModel(model.EffStackOnFirstActionRange);
			IsStacksizeInBB = model.IsStacksizeInBB;
			// IsStacksizeInM is kept as the opposite of IsStacksizeInBB for binding, but GetModel
			// writes back only IsStacksizeInBB.
			IsStacksizeInM = !model.IsStacksizeInBB;
			IsStacksizeAmongVpiped = model.IsEffStackAmongVpiped;
			ApplyDisplayConditions = model.ApplyDisplayConditions;
			
			CloneByCustomFilter = model.CloneByCustomFilter;
			CustomFilter = model.CustomFilter;
			Suffix = model.Suffix;
			Prefix = model.Prefix;
			SubstringToReplace = model.SubstringToReplace;
			ReplaceStringValue = model.ReplaceStringValue;
		}

		/// <summary>
		/// Mutates and returns the passed object. PlayerPosition, VillainPosition and EffStackRange
		/// are assigned only in SetModel, so SetModel must run before this.
		/// </summary>
		public override MassCloneDialogResult GetModel(MassCloneDialogResult model)
		{
			model.CloneByParameters = CloneByParameters;
			model.PlayerPosition = PlayerPosition.GetModel();
			model.VillainPosition = VillainPosition.GetModel();
			model.EffStackOnFirstActionRange = EffStackRange.GetModel();
			model.IsStacksizeInBB = IsStacksizeInBB;
			model.IsEffStackAmongVpiped = IsStacksizeAmongVpiped;
			model.ApplyDisplayConditions = ApplyDisplayConditions;
			model.CloneByCustomFilter = CloneByCustomFilter;
			model.CustomFilter = CustomFilter;
			model.Prefix = Prefix;
			model.Suffix = Suffix;
			model.SubstringToReplace = SubstringToReplace;
			model.ReplaceStringValue = ReplaceStringValue;
			return model;
		}

		private bool cloneByParamsField = false;
		public bool CloneByParameters
		{
			get { return cloneByParamsField; }
			set
			{
				cloneByParamsField = value;
				RaisePropertyChanged("CloneByParameters");
			}
		}

		private PositionsDialogViewModel playerPositionField;
		public PositionsDialogViewModel PlayerPosition
		{
			get { return playerPositionField; }
			set
			{
				playerPositionField = value;
				RaisePropertyChanged("PlayerPosition");
			}
		} 

		private PositionsDialogViewModel villainPositionField;
		public PositionsDialogViewModel VillainPosition
		{
			get { return villainPositionField; }
			set
			{
				villainPositionField = value;
				RaisePropertyChanged("VillainPosition");
			}
		} 

		private RangeViewModel effStackRangeField;
		public RangeViewModel EffStackRange
		{
			get { return effStackRangeField; }
			set
			{
				effStackRangeField = value;
				RaisePropertyChanged("EffStackRange");
			}
		}
		
		private bool isStacksizeInBBField = false;
		public bool IsStacksizeInBB
		{
			get { return isStacksizeInBBField; }
			set
			{
				isStacksizeInBBField = value;
				RaisePropertyChanged("IsStacksizeInBB");
			}
		} 

		private bool isStacksizeInMField = false;
		public bool IsStacksizeInM
		{
			get { return isStacksizeInMField; }
			set
			{
				isStacksizeInMField = value;
				RaisePropertyChanged("IsStacksizeInM");
			}
		}

		private bool isStacksizeAmongVpipedField = false;
		public bool IsStacksizeAmongVpiped
		{
			get { return isStacksizeAmongVpipedField; }
			set
			{
				isStacksizeAmongVpipedField = value;
				RaisePropertyChanged("IsStacksizeAmongVpiped");
			}
		}

		private bool applyDisplayConditionsField = false;
		public bool ApplyDisplayConditions
		{
			get { return applyDisplayConditionsField; }
			set
			{
				applyDisplayConditionsField = value;
				RaisePropertyChanged("ApplyDisplayConditions");
			}
		}

		private bool cloneByCustomFilterField = false;
		public bool CloneByCustomFilter
		{
			get { return cloneByCustomFilterField; }
			set
			{
				cloneByCustomFilterField = value;
				RaisePropertyChanged("CloneByCustomFilter");
			}
		}

		private Filter customFilterField;
		public Filter CustomFilter
		{
			get { return customFilterField; }
			set
			{
				customFilterField = value;
				RaisePropertyChanged("CustomFilter");
			}
		}

		private string suffixField;
		public string Suffix
		{
			get { return suffixField; }
			set
			{
				suffixField = value;
				RaisePropertyChanged("Suffix");
			}
		} 

		private string prefixField;
		public string Prefix
		{
			get { return prefixField; }
			set
			{
				prefixField = value;
				RaisePropertyChanged("Prefix");
			}
		} 

		private string substringToReplaceField;
		public string SubstringToReplace
		{
			get { return substringToReplaceField; }
			set
			{
				substringToReplaceField = value;
				RaisePropertyChanged("SubstringToReplace");
			}
		} 

		private string replaceStringValueField;
		public string ReplaceStringValue
		{
			get { return replaceStringValueField; }
			set
			{
				replaceStringValueField = value;
				RaisePropertyChanged("ReplaceStringValue");
			}
		}

		/// <summary>
		/// Ignores columnName, so every bound property and Error report the same message.
		/// </summary>
		public string this[string columnName]
		{
			get
			{
				if (CloneByCustomFilter)
				{
					// A non-blank prefix or suffix is enough for naming. Otherwise both the search
					// text and the replacement must be non-blank. These are the same conditions
					// AddPrefix, AddSuffix and ReplaceString use in GetNewFilterName, so passing
					// this check avoids the exception thrown there.
					if (string.IsNullOrWhiteSpace(Prefix) && string.IsNullOrWhiteSpace(Suffix))
					{
						if (string.IsNullOrWhiteSpace(SubstringToReplace))
						{
							return Properties.PopupHudEditor.WrongNamingRules;
						}
						if (string.IsNullOrWhiteSpace(ReplaceStringValue))
						{
							return Properties.PopupHudEditor.WrongNamingRules;
						}
					}
					// A naming error is reported before a missing filter, so only one message
					// shows at a time.
					if (CustomFilter == null)
					{
						return Properties.PopupHudEditor.SelectFilterTemplate;
					}
				}
				return null;
			}
		}

		/// <summary>
		/// Reuses the indexer with a null column, which is safe because the column is never read.
		/// </summary>
		public string Error { get { return this[null]; } }

		public ICommand CreateCustomFilterCommand { get; set; }

		public ICommand RemoveCustomFilterCommand { get; set; }

		private void CreateCustomFilter()
		{
			Filter newFilter;

			// Opens the editor on a fresh Filter through the IMultiEntityEditorService<Filter>
			// obtained from Workflow.
			newFilter = Workflow.Get<IMultiEntityEditorService<Filter>>().ShowEditorDialog(new Filter());

			// A null result leaves the previously chosen filter in place.
			if (newFilter != null)
			{
				CustomFilter = newFilter;
			}
		}
	}
}
