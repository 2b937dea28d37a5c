/*
 * A view model that splits a FilterStatRange model into editable parts and writes them back: a
 * range editor, a filter selector and a minimum opportunity count. Every property setter raises
 * change notification.
 */
using System;
using Range = ZenreVex.Common.Range;
using ZenreVex.Common;

namespace ZenreVex.FilterEditor
{
	public class FilterStatRangeViewModel : global::Common.ViewModelBase<Model.FilterStatRange>
	{
		public FilterStatRangeViewModel(Model.FilterStatRange model, bool setModel = true, object parent = null)
			: base(model, setModel, parent)
		{
		}

		public override void SetModel(Model.FilterStatRange model)
		{
			// The range editor gets the model's range and the range of a newly constructed model,
			// and it cannot select infinity as the right bound.
			this.Range = new RangeViewModel(model.Range, new Model.FilterStatRange().Range,
				rangeChangedObserver: null, undoRedoManager: null)
			{
				IsRightInfinityPossible = false
			};
			// The stored filter id is resolved to its entity before it is wrapped for selection.
			this.Filter = new SelectableMultiEntityViewModel<Model.Filter>(model.FilterId.GetEntity<Model.Filter>(), true, null);
			this.MinOpportuniesCount = model.MinOpportuniesCount;
		}

		public override Model.FilterStatRange GetModel(Model.FilterStatRange model)
		{
			// Writes into the model instance passed in and returns that same instance.
			model.Range = this.Range.GetModel();
			model.MinOpportuniesCount = this.MinOpportuniesCount;
			// When the selector yields no filter, the id stored is 0.
			model.FilterId = this.Filter.GetModel()?.Id ?? 0;
			return model;

		}

		public RangeViewModel Range
		{
			get { return this.range; }
			set
			{
				this.range = value;
				this.RaisePropertyChanged(nameof(this.Range));
			}
		}

		public int MinOpportuniesCount
		{
			get { return this.minOpportunies; }
			set
			{
				this.minOpportunies = value;
				this.RaisePropertyChanged(nameof(this.MinOpportuniesCount));
			}
		}

		public SelectableMultiEntityViewModel<Model.Filter> Filter
		{
			get { return this.filter; }
			set
			{
				this.filter = value;
				this.RaisePropertyChanged(nameof(this.Filter));
			}
		}

		private RangeViewModel range;
		private int minOpportunies;
		private SelectableMultiEntityViewModel<Model.Filter> filter;
	}
}
