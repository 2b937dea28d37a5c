/*
 * Edits a report's hand-action filter as lists of selectable items plus three nullable pickers,
 * copying values to and from a ReportHandDataActionFilter model. SetModel builds one item per
 * available preflop facing and action row, and three parallel flop, turn and river lists from one
 * shared row set, marking an item selected when the model already contains its value. GetModel
 * writes back only the selected items and the three nullable values. ToFilterCells turns a filter
 * into display cells, one per active criterion, and each cell carries an action that clears that
 * criterion.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Poker;
using ZenreVex.Properties;

namespace ZenreVex.DataView
{
	public class ReportHandDataActionFilterViewModel : ViewModelBase<ReportHandDataActionFilter>
	{
		public ReportHandDataActionFilterViewModel(ReportHandDataActionFilter model) : base(model) { }

		public override void SetModel(ReportHandDataActionFilter model)
		{
			// The Other facing is left out of the choices, so if the model holds it, no item
			// exists for it and the next GetModel drops it.
			PreflopActionFacing = PreflopActionFacingHelper.AllPreflopActionFacingExceptOther.ToList(x => new PreflopActionFacingViewModel(x, model.PreflopActionFacing.Contains(x)));
			PreflopActionRows = ActionRowsHelper.AvailablePreflopRowsExceptNone.ToList(x => new PreflopActionRowViewModel(x, model.PreflopActionRows.Contains(x)));

			// One pass over the shared row set gives the three street lists the same rows in the
			// same order, one item per row per street.
			foreach (var row in ActionRowsHelper.AvailablePostflopRowsExceptNone)
			{
				// The postflop lists are filled with Add into the lists created by their field
				// initializers, while the preflop lists are replaced by new lists.
				FlopActionRows.Add(new PostflopActionRowViewModel(row, model.FlopActionRows.Contains(row)));
				TurnActionRows.Add(new PostflopActionRowViewModel(row, model.TurnActionRows.Contains(row)));
				RiverActionRows.Add(new PostflopActionRowViewModel(row, model.RiverActionRows.Contains(row)));
			}

			AllInStreet = model.AllInStreet;
			LastStreet = model.LastStreet;
			PlayersCountOnFlop = model.PlayersCountOnFlop;
		}

		/// <summary>
		/// Mutates the passed model and returns it. The order of each list follows the
		/// available-row order, not the order of selection: with rows A, B, C, selecting C then A
		/// yields [A, C].
		/// </summary>
		public override ReportHandDataActionFilter GetModel(ReportHandDataActionFilter model)
		{
			model.PreflopActionFacing = PreflopActionFacing.Where(x => x.IsSelected).ToList(x => x.Action);
			model.PreflopActionRows = PreflopActionRows.Where(x => x.IsSelected).ToList(x => x.Row);
			model.FlopActionRows = FlopActionRows.Where(x => x.IsSelected).ToList(x => x.Row);
			model.TurnActionRows = TurnActionRows.Where(x => x.IsSelected).ToList(x => x.Row);
			model.RiverActionRows = RiverActionRows.Where(x => x.IsSelected).ToList(x => x.Row);
		    model.AllInStreet = AllInStreet;
			model.LastStreet = LastStreet;
			model.PlayersCountOnFlop = PlayersCountOnFlop;

            return model;
		}
		
		/// <summary>
		/// Builds a new list on every read. The element type is nullable to match the bound
		/// properties, where null means no constraint; ToFilterCells emits no cell for null.
		/// </summary>
		public List<Streets?> AvailableStreets 
			=> new List<Streets?> { Streets.Preflop, Streets.Flop, Streets.Turn, Streets.River };

		public List<PlayersCountOnFlop?> AvailablePlayerCounts 
			=> new List<PlayersCountOnFlop?> { Poker.PlayersCountOnFlop.Two, Poker.PlayersCountOnFlop.Three, Poker.PlayersCountOnFlop.FourOrMore };
		

		/// <summary>
		/// Like the other setters, this raises a change notification on every assignment, even if
		/// the value is unchanged.
		/// </summary>
		private Streets? allInStreet;
		public Streets? AllInStreet
		{
			get => allInStreet;
			set
			{
				allInStreet = value;
				RaisePropertyChanged();
			}
		}

		private Streets? lastStreet;
		public Streets? LastStreet
		{
			get => lastStreet;
			set
			{
				lastStreet = value;
				RaisePropertyChanged();
			}
		}

		private PlayersCountOnFlop? playersCountOnFlop;
		public PlayersCountOnFlop? PlayersCountOnFlop
		{
			get => playersCountOnFlop;
			set
			{
				playersCountOnFlop = value;
				RaisePropertyChanged();
			}
		}

		private List<PreflopActionRowViewModel> preflopActionRows;
		public List<PreflopActionRowViewModel> PreflopActionRows
		{
			get => preflopActionRows;
			set
			{
				preflopActionRows = value;
				RaisePropertyChanged();
			}
		}

		/// <summary>
		/// Initialized non-null because SetModel adds to it; the preflop lists stay null until
		/// SetModel assigns them.
		/// </summary>
		private List<PostflopActionRowViewModel> flopActionRows = new List<PostflopActionRowViewModel>();
		public List<PostflopActionRowViewModel> FlopActionRows
		{
			get => flopActionRows;
			set
			{
				flopActionRows = value;
				RaisePropertyChanged();
			}
		}

		private List<PostflopActionRowViewModel> turnActionRows = new List<PostflopActionRowViewModel>();
		public List<PostflopActionRowViewModel> TurnActionRows
		{
			get => turnActionRows;
			set
			{
				turnActionRows = value;
				RaisePropertyChanged();
			}
		}

		private List<PostflopActionRowViewModel> riverActionRows = new List<PostflopActionRowViewModel>();
		public List<PostflopActionRowViewModel> RiverActionRows
		{
			get => riverActionRows;
			set
			{
				riverActionRows = value;
				RaisePropertyChanged();
			}
		}
		
		private List<PreflopActionFacingViewModel> preflopActionFacing;
		public List<PreflopActionFacingViewModel> PreflopActionFacing
		{
			get => preflopActionFacing;
			set
			{
				preflopActionFacing = value;
				RaisePropertyChanged();
			}
		}

		/// <summary>
		/// Reads only the filter argument, not this view model's state. With yield, cells are
		/// created lazily as the result is enumerated, always in this fixed criterion order.
		/// </summary>
		public IEnumerable<ReportFilterCellViewModel> ToFilterCells(ReportHandDataActionFilter filter)
		{
			if (filter.PreflopActionFacing.Count > 0)
			{
				// Facing values are localized by looking up each enum name in the Poker resources,
				// while the row cells below print the raw enum names. Clearing assigns a new empty
				// list, so enumerating again yields no cell for it.
				yield return new ReportFilterCellViewModel($"{Properties.Poker.PreflopActionFacing}: {filter.PreflopActionFacing.AggregateToStr(x => PropertiesHelper<Properties.Poker>.GetValue(x.ToString()), ",")}", x => x.ReportHandDataFilter.ActionFilter.PreflopActionFacing = new List<Poker.PreflopActionFacing>());
			}

			if (filter.PreflopActionRows.Count > 0)
			{
				yield return new ReportFilterCellViewModel($"{Properties.Poker.Preflop}: {filter.PreflopActionRows.AggregateToStr(x => x.ToString(), ",")}", x => x.ReportHandDataFilter.ActionFilter.PreflopActionRows = new List<Poker.PreflopActionRows>());
			}

			if (filter.FlopActionRows.Count > 0)
			{
				yield return new ReportFilterCellViewModel($"{Properties.Poker.Flop}: {filter.FlopActionRows.AggregateToStr(x => x.ToString(), ",")}", x => x.ReportHandDataFilter.ActionFilter.FlopActionRows = new List<Poker.PostflopActionRows>());
			}

			if (filter.TurnActionRows.Count > 0)
			{
				yield return new ReportFilterCellViewModel($"{Properties.Poker.Turn}: {filter.TurnActionRows.AggregateToStr(x => x.ToString(), ",")}", x => x.ReportHandDataFilter.ActionFilter.TurnActionRows = new List<Poker.PostflopActionRows>());
			}

			if (filter.RiverActionRows.Count > 0)
			{
				yield return new ReportFilterCellViewModel($"{Properties.Poker.River}: {filter.RiverActionRows.AggregateToStr(x => x.ToString(), ",")}", x => x.ReportHandDataFilter.ActionFilter.RiverActionRows = new List<Poker.PostflopActionRows>());
			}

			if (filter.AllInStreet.HasValue)
			{
				// The street is shown as its raw enum name. Clearing sets it to null, which
				// removes this cell on the next enumeration.
				yield return new ReportFilterCellViewModel($"{Properties.Poker.AllInStreet}: {filter.AllInStreet.Value}", x =>
				{
					x.ReportHandDataFilter.ActionFilter.AllInStreet = null;
				});
			}

			if (filter.LastStreet.HasValue)
			{
				yield return new ReportFilterCellViewModel($"{Properties.Poker.LastStreet}: {filter.LastStreet.Value}", x => 
				{
					x.ReportHandDataFilter.ActionFilter.LastStreet = null;
				});
			}

			if (filter.PlayersCountOnFlop != null)
			{
				// Unlike the street cells, the player count is localized through the Common
				// resources, looked up by its enum name.
				yield return new ReportFilterCellViewModel($"{Properties.Poker.PlayersCountOnFlop}: {PropertiesHelper<Properties.Common>.GetValue(filter.PlayersCountOnFlop.Value.ToString())}", x => 
				{
					x.ReportHandDataFilter.ActionFilter.PlayersCountOnFlop = null;
				});
			}
		}
	}
}
