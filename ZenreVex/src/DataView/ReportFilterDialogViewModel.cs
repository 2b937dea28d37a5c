/*
 * Keeps a report filter dialog, a popup that edits a ReportFilter, in step with a list of
 * removable "cells", one for each filter setting that differs from a fresh default ReportFilter.
 * The constructor wraps the incoming filter in a ReportFilterViewModel and stores a proto clone as
 * the last applied state. Applying, resetting or removing a cell turns the edited model into a new
 * filter, compares it with that cached clone where the code checks, rebuilds or trims the cells,
 * and then reports the change through the observer. Closing the popup by any other path applies
 * the filter, and two flags stop that from happening again when Apply or Reset closes it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZenreVex.DataView;
using Common;
using Microsoft.Practices.Prism;
using System.Windows.Input;
using ZenreVex.Poker;
using ZenreVex.Properties;

namespace ZenreVex.DataView
{
    using PopupHudEditor = ZenreVex.Properties.PopupHudEditor;

	using Poker = ZenreVex.Properties.Poker;

	public class ReportFilterDialogViewModel : ObservableObject
	{
		/// <summary>
		/// Gets every filter that ApplyFilter, ResetFilter and RemoveFilterCell commit.
		/// </summary>
		private readonly IReportFilterChangedObserver notifier;
		/// <summary>
		/// Set only while ResetFilter runs, so closing the popup during a reset does not also apply
		/// the edited filter.
		/// </summary>
		private bool skipUpdate;
		/// <summary>
		/// Set while ApplyFilter runs, so that the IsPopupOpened setter it calls does not call
		/// ApplyFilter again.
		/// </summary>
		private bool applyButtonWasPressed;
		/// <summary>
		/// Last committed filter, kept as a proto clone so later edits through ReportFilter do not
		/// change it; ApplyFilter and ResetFilter compare against it to skip redundant
		/// notifications.
		/// </summary>
		private ReportFilter filterCached;
		private ReportFilterViewModel reportFilter;
		private ObservableCollection<ReportFilterCellViewModel> filterCells;
		private bool isPopupOpened;

		public ReportFilterDialogViewModel(ReportFilter filter, IReportFilterChangedObserver notifier, bool isTourney)
		{
			this.notifier = notifier;
			this.ReportFilter = new ReportFilterViewModel(filter, null, isTourney);
			// Cached as a clone, not by reference, because the view model edits this same filter
			// instance.
			this.filterCached = filter.CloneByProto();
			this.FilterCells = new ObservableCollection<ReportFilterCellViewModel>(this.GetFilterCells(filter));
			this.RemoveFilterCellCommand = new RelayCommand<ReportFilterCellViewModel>(this.RemoveFilterCell);
		}

		public ReportFilterViewModel ReportFilter
		{
			get { return this.reportFilter; }
			set
			{
				this.reportFilter = value;
				this.RaisePropertyChanged(nameof(this.ReportFilter));
			}
		}

		public ObservableCollection<ReportFilterCellViewModel> FilterCells
		{
			get { return this.filterCells; }
			set
			{
				this.filterCells = value;
				this.RaisePropertyChanged(nameof(this.FilterCells));
			}
		}

		public bool IsPopupOpened
		{
			get { return this.isPopupOpened; }
			set
			{
				// PropertyChanged is raised even when the value is unchanged, but the auto-apply
				// below runs only on a real transition.
				var changed = this.isPopupOpened != value;

				this.isPopupOpened = value;

				this.RaisePropertyChanged(nameof(this.IsPopupOpened));

				if (!changed)
					return;

				// A close from outside Apply or Reset, such as clicking away, commits the edits;
				// the flags tell those two commands apart because both close the popup themselves.
				if (!value && !this.applyButtonWasPressed && !this.skipUpdate)
					this.ApplyFilter();
			}
		}

		/// <summary>
		/// Each read of these properties builds a new RelayCommand bound to the same private
		/// method.
		/// </summary>
		public ICommand ApplyFilterCommand => new RelayCommand(this.ApplyFilter);
		public ICommand ResetFilterCommand => new RelayCommand(this.ResetFilter);
		public RelayCommand<ReportFilterCellViewModel> RemoveFilterCellCommand { get; set; }

		private void ResetFilter()
		{
			// Raised before the popup closes so the setter does not apply the half-edited filter
			// on the way to the reset.
			this.skipUpdate = true;

			this.IsPopupOpened = false;

			var filter = new ReportFilter();
			this.ReportFilter.SetModel(filter);

			// Nothing is cleared or reported when the committed filter is already equal to a
			// default one.
			if (!this.filterCached.Equals(filter))
			{
				this.filterCached = filter.CloneByProto();
				this.FilterCells.Clear();
				this.notifier.OnReportFilterChanged(filter);
			}

			this.skipUpdate = false;
		}

		private void ApplyFilter()
		{
			// Must be set before IsPopupOpened is cleared; otherwise the setter would run
			// ApplyFilter recursively.
			this.applyButtonWasPressed = true;

			this.IsPopupOpened = false;

			var filter = this.ReportFilter.GetModel();

			// Skips the notification when nothing changed, or when both the old and new filters
			// match every hand, so only their form differs. For example, if a cell is removed and
			// then re-added as the same value, Equals holds and no event fires.
			if (filter.Equals(this.filterCached) || (filter.HitsAllHands() && this.filterCached.HitsAllHands()))
			{
				this.applyButtonWasPressed = false;
				return;
			}

			// Cells are built from the filter just read, before it is cached, so the list matches
			// what observers receive.
			this.CreateFilterCells(filter);

			this.notifier.OnReportFilterChanged(filter);
			this.filterCached = filter.CloneByProto();

			this.applyButtonWasPressed = false;
		}

		/// <summary>
		/// Removes one setting by running the cell's reset lambda on a fresh model, then pushes
		/// that model back into the editor. Unlike ApplyFilter, it always notifies and has no
		/// equality check; the other cells stay as they were.
		/// </summary>
		private void RemoveFilterCell(ReportFilterCellViewModel cell)
		{
			this.FilterCells.Remove(cell);

			var filter = this.ReportFilter.GetModel();

			// The lambda writes the default value, or null or false, into the one field that this
			// cell stands for.
			cell.ClearValueAction(filter);

			this.ReportFilter.SetModel(filter);
			this.filterCached = filter.CloneByProto();

			this.notifier.OnReportFilterChanged(filter);
		}

		private void CreateFilterCells(ReportFilter filter)
		{
			this.FilterCells.Clear();
			this.FilterCells.AddRange(this.GetFilterCells(filter));
		}

		/// <summary>
		/// Lazy iterator: the cells appear in the order of the checks below, which sets their
		/// display order. Each cell pairs a localized label with a lambda that restores the field's
		/// value from a default filter built here.
		/// </summary>
		private IEnumerable<ReportFilterCellViewModel> GetFilterCells(ReportFilter filter)
		{
			var defFilter = new ReportFilter();
			var defHandFilter = defFilter.ReportHandDataFilter;
			var defTrnyFilter = defFilter.TournamentInfoFilter;
			var handDataFilter = filter.ReportHandDataFilter;
			var trnyInfoFilter = filter.TournamentInfoFilter;

			// Room is read through .Value only after it has been found to differ from the default.
			if (handDataFilter.Room != defHandFilter.Room)
				yield return new ReportFilterCellViewModel($"{Poker.Room}: {handDataFilter.Room.Value.FullName()}", x => x.ReportHandDataFilter.Room = defHandFilter.Room);

			// A range gives a cell only when Overlaps reports false against the default range, not
			// whenever it is merely unequal.
			if (!handDataFilter.FishCount.Overlaps(defHandFilter.FishCount))
				yield return new ReportFilterCellViewModel($"{Poker.FishCount}: {handDataFilter.FishCount.ToStringRounded()}", x => x.ReportHandDataFilter.FishCount = defHandFilter.FishCount);

			if (!handDataFilter.BbAmount.Overlaps(defHandFilter.BbAmount))
				yield return new ReportFilterCellViewModel($"{Poker.BigBlindSize}: {handDataFilter.BbAmount.ToStringRounded()}", x => x.ReportHandDataFilter.BbAmount = defHandFilter.BbAmount);

			if (!handDataFilter.PlayersInHand.Overlaps(defHandFilter.PlayersInHand))
				yield return new ReportFilterCellViewModel($"{Poker.PlayersInHand}: {handDataFilter.PlayersInHand.ToStringRounded()}", x => x.ReportHandDataFilter.PlayersInHand = defHandFilter.PlayersInHand);

			if (!handDataFilter.TableSize.Overlaps(defHandFilter.TableSize))
				yield return new ReportFilterCellViewModel($"{Poker.TableSize}: {handDataFilter.TableSize.ToStringRounded()}", x => x.ReportHandDataFilter.TableSize = defHandFilter.TableSize);

			if (!handDataFilter.InitialStacksize.Overlaps(defHandFilter.InitialStacksize))
				yield return new ReportFilterCellViewModel($"{PopupHudEditor.InitialStacksize}: {handDataFilter.InitialStacksize.ToStringRounded()}", x => x.ReportHandDataFilter.InitialStacksize = defHandFilter.InitialStacksize);

			// This setting and WentToShowdown count as set when not null, and clearing them
			// restores null rather than a default-filter value.
			if (handDataFilter.DistanceToFish != null)
				yield return new ReportFilterCellViewModel($"{Poker.DistanceToFish}: {handDataFilter.DistanceToFish}", x => x.ReportHandDataFilter.DistanceToFish = null);

			if (!handDataFilter.MaxFishVpip.Overlaps(defHandFilter.MaxFishVpip))
				yield return new ReportFilterCellViewModel($"{Poker.FishVpip}: {handDataFilter.MaxFishVpip.ToStringRounded()}", x => x.ReportHandDataFilter.MaxFishVpip = defHandFilter.MaxFishVpip);

			if (!handDataFilter.CurrentSessionLengthMinutes.Overlaps(defHandFilter.CurrentSessionLengthMinutes))
				yield return new ReportFilterCellViewModel($"{Poker.CurrentSessionLengthMinutes}: {handDataFilter.CurrentSessionLengthMinutes.ToStringRounded()}", x => x.ReportHandDataFilter.CurrentSessionLengthMinutes = defHandFilter.CurrentSessionLengthMinutes);

			// Each boolean flag below gives a cell only when true, and removing that cell sets it
			// back to false.
			if (handDataFilter.IsZoom)
				yield return new ReportFilterCellViewModel(Poker.IsZoom, x => x.ReportHandDataFilter.IsZoom = false);

			if (handDataFilter.IsCap)
				yield return new ReportFilterCellViewModel(Poker.IsCap, x => x.ReportHandDataFilter.IsCap = false);

			if (handDataFilter.IsLimit)
				yield return new ReportFilterCellViewModel(Poker.IsLimit, x => x.ReportHandDataFilter.IsLimit = false);

			if (handDataFilter.IsPotLimit)
				yield return new ReportFilterCellViewModel(Poker.IsPotLimit, x => x.ReportHandDataFilter.IsPotLimit = false);

			if (handDataFilter.IsNoLimit)
				yield return new ReportFilterCellViewModel(Poker.IsNoLimit, x => x.ReportHandDataFilter.IsNoLimit = false);

			if (handDataFilter.IsHoldem)
				yield return new ReportFilterCellViewModel(Poker.IsHoldem, x => x.ReportHandDataFilter.IsHoldem = false);

			if (handDataFilter.IsOmaha)
				yield return new ReportFilterCellViewModel(Poker.IsOmaha, x => x.ReportHandDataFilter.IsOmaha = false);

			// Rebuys sit on the root filter, not on the hand-data filter, and the check uses the
			// filter's own IsRebuysRangeDefault.
			if (!filter.IsRebuysRangeDefault)
				yield return new ReportFilterCellViewModel($"{Poker.Rebuys}: {filter.RebuysRange.ToStringRounded()}", x => x.RebuysRange = defFilter.RebuysRange);

			if (handDataFilter.WentToShowdown != null)
				yield return new ReportFilterCellViewModel($"{Poker.WentToShowdown}: {handDataFilter.WentToShowdown.Value}", x => x.ReportHandDataFilter.WentToShowdown = null);

			if (handDataFilter.SomeonePostedBlindsOutOfQueue)
				yield return new ReportFilterCellViewModel($"{Poker.BlindPostersOutOfQueue}", x => x.ReportHandDataFilter.SomeonePostedBlindsOutOfQueue = false);

			if (handDataFilter.WonHand)
				yield return new ReportFilterCellViewModel(Poker.WonHand, x => x.ReportHandDataFilter.WonHand = false);

			if (handDataFilter.IsInPositionFlop)
				yield return new ReportFilterCellViewModel(Poker.IsInPositionFlop, x => x.ReportHandDataFilter.IsInPositionFlop = false);

			if (handDataFilter.IsOutOfPositionFlop)
				yield return new ReportFilterCellViewModel(Poker.IsOutOfPositionOnFlop, x => x.ReportHandDataFilter.IsOutOfPositionFlop = false);

			if (handDataFilter.PlayerPositions != defHandFilter.PlayerPositions)
				yield return new ReportFilterCellViewModel($"{Poker.Positions}: {handDataFilter.PlayerPositions.GetDescription()}", x => x.ReportHandDataFilter.PlayerPositions = defHandFilter.PlayerPositions);

			if (handDataFilter.PositionsOfFirstRaiser != defHandFilter.PositionsOfFirstRaiser)
				yield return new ReportFilterCellViewModel($"{Poker.FirstRaiserPositionLower}: {handDataFilter.PositionsOfFirstRaiser.GetDescription()}", x => x.ReportHandDataFilter.PositionsOfFirstRaiser = defHandFilter.PositionsOfFirstRaiser);

			// Cells for the action filter come from the editor's ActionFilter view model, which is
			// given the model's action filter to turn into cells.
			foreach (var cell in this.ReportFilter.ReportHandDataFilter.ActionFilter.ToFilterCells(handDataFilter.ActionFilter))
				yield return cell;

			// Tournament settings follow the same pattern on TournamentInfoFilter. Their room cell
			// uses the same Room label as the hand-data room, so both can appear with the same
			// label.
			if (!trnyInfoFilter.BuyIn.Overlaps(defTrnyFilter.BuyIn))
				yield return new ReportFilterCellViewModel($"{Poker.BuyIn}: {trnyInfoFilter.BuyIn.ToStringRounded()}", x => x.TournamentInfoFilter.BuyIn = defTrnyFilter.BuyIn);

			if (trnyInfoFilter.Room != defTrnyFilter.Room)
				yield return new ReportFilterCellViewModel($"{Poker.Room}: {trnyInfoFilter.Room.Value.FullName()}", x => x.TournamentInfoFilter.Room = defTrnyFilter.Room);

			if (!trnyInfoFilter.InitialStacksizeInBb.Overlaps(defTrnyFilter.InitialStacksizeInBb))
				yield return new ReportFilterCellViewModel($"{Poker.InitialTrnyStacksizeInBb}: {trnyInfoFilter.InitialStacksizeInBb.ToStringRounded()}", x => x.TournamentInfoFilter.InitialStacksizeInBb = defTrnyFilter.InitialStacksizeInBb);

			if (!trnyInfoFilter.TotalPlayers.Overlaps(defTrnyFilter.TotalPlayers))
				yield return new ReportFilterCellViewModel($"{Poker.TotalPlayerInTrny}: {trnyInfoFilter.TotalPlayers.ToStringRounded()}", x => x.TournamentInfoFilter.TotalPlayers = defTrnyFilter.TotalPlayers);

			if (!trnyInfoFilter.TableSize.Overlaps(defTrnyFilter.TableSize))
				yield return new ReportFilterCellViewModel($"{Poker.TableSize}: {trnyInfoFilter.TableSize.ToStringRounded()}", x => x.TournamentInfoFilter.TableSize = defTrnyFilter.TableSize);

			if (trnyInfoFilter.HasBounty)
				yield return new ReportFilterCellViewModel(Poker.HasBounty, x => x.TournamentInfoFilter.HasBounty = false);
		}
	}
}
