/*
 * Clones stats-table cells, page items and filter containers together with the filters they
 * reference. Each cloned filter is narrowed either by the criteria in a mass-clone dialog result
 * or by imposing a custom template filter onto it. CloneSelectedCellsInserted and
 * CloneSelectedCellsSeparate both go through CloneCells, which packs the cells into a new table
 * anchored at row and column zero and sends every referenced filter through CloneFilter.
 * CloneFilter keeps a per-instance map from original to cloned filter ids, so a filter shared by
 * several cells is cloned and saved once, then picks CloneByCriteria or CloneByCustomFilter.
 * SetDisplayOptions copies the same dialog criteria onto display options when the dialog asks for
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

using Range = ZenreVex.Common.Range;
namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// The id map lives as long as the instance, so reusing one helper for a second dialog result
    /// returns the filters already cloned for the first instead of cloning them again.
    /// </summary>
    public class MassCloneHelper
    {
        /// <summary>
        /// Every position flag combined; a dialog position equal to this, or not above Default, is
        /// treated as "no position restriction" and is never written anywhere.
        /// </summary>
        private const Positions AllPositions = Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;

        /// <summary>
        /// Pairs of (original filter id, cloned or overwritten filter id) consulted by CloneFilter
        /// before cloning; an entry's second id can be repointed when a same-named filter is
        /// overwritten.
        /// </summary>
        List<Tuple<int, int>> clonedFiltresIdMap = new  List<Tuple<int, int>>();
        Repository<Filter> FilterRepo = Workflow.Get<Repository<Filter>>();

        /// <summary>
        /// Inserts the clones directly below the selection. Example: a selection whose lowest cell
        /// has Row 2 and RowSpan 2 gives row 4; a two-row clone table adds rows 4 and 5, and a
        /// clone cell at (0,0) lands at (4, leftmost selected column).
        /// </summary>
        public void CloneSelectedCellsInserted(StatsTableViewModel vm, MassCloneDialogResult dialogResult)
        {
            // CloneCells applies display options to each cloned cell here, because the clones stay
            // in the same table.
            var cloneModel = CloneCells(vm.SelectedCells.Select(x => x.GetModel()).ToList(), dialogResult);            
            var row = vm.SelectedCells.Max(x => x.Row + x.RowSpan);
            for (int i = 0; i < cloneModel.RowCount; i++)
            {
                vm.AddRow(row);
            }

            int column = vm.SelectedCells.Min(x=>x.Column);
            foreach (var cellModel in cloneModel.Cells)
            {
                cellModel.Column += column;
                cellModel.Row += row;
                vm.ReplaceCell(new StatsTableCellViewModel(vm, cellModel, vm.UndoRedoManager, false));
            }
        }
        
        /// <summary>
        /// Builds a new page item holding only the cloned cells; display options go on the item,
        /// not on each cell, so CloneCells is told to skip them.
        /// </summary>
        public StatPageItemViewModel CloneSelectedCellsSeparate(StatPageItemViewModel vm, MassCloneDialogResult dialogResult)
        {
            if (vm == null) throw new ArgumentNullException(nameof(vm));
            if (dialogResult == null) throw new ArgumentNullException(nameof(dialogResult));
            
            var cloneModel = CloneCells(vm.Content.Cast<StatsTableViewModel>().SelectedCells.Select(x => x.GetModel()).ToList(), dialogResult, false);
            var model = vm.GetModel().CloneByProto();
            model.Content = cloneModel;
            var width = model.Bounds.Width;
            var height = model.Bounds.Height;

            // Keeps the original width and height but moves the copy to the origin.
            model.Bounds = new Rect(0, 0, width, height);
            
            if (dialogResult.ApplyDisplayConditions && dialogResult.CloneByParameters)
            {
                SetDisplayOptions(model.GetOrCreateDisplayOptions(), dialogResult);
            }
            return StatPageItemViewModelFactory.GetViewModel(model, vm.UndoRedoManager, vm.Parent);
        }        

        /// <summary>
        /// Works for any filter container: the clone gets a cloned filter when its FilterId
        /// resolves to an existing Filter, otherwise it keeps the id unchanged.
        /// </summary>
        public T Clone<T>(T obj, MassCloneDialogResult dialogRes) where T: IFilterContainer
        {
            if (dialogRes == null) throw new ArgumentNullException(nameof(dialogRes));

            var clonedeStat = obj.CloneByProto();
            var clonedFilter = clonedeStat.FilterId.GetEntity<Filter>();
            if (clonedFilter != null)
            {
                clonedeStat.FilterId = CloneFilter(clonedFilter, dialogRes).Id;
            }
            return clonedeStat;
        }

        /// <summary>
        /// Computes the selection's bounding box, with max values exclusive (Column + ColumnSpan),
        /// so the new table is just big enough. Example: cells at columns 3 and 5, the latter
        /// spanning 2, give minColumn 3, maxColumn 7 and a width of 4.
        /// </summary>
        public StatsTable CloneCells(List<StatsTableCell> cellsToClone, MassCloneDialogResult dialogRes, bool applyDisplayOptions = true)
        {
            if (dialogRes == null) throw new ArgumentNullException(nameof(dialogRes));

            var minColumn = int.MaxValue;
            var maxColumn = 0;
            var minRow = int.MaxValue;
            var maxRow = 0;

            foreach (var cell in cellsToClone)
            {
                if (cell.Column < minColumn)
                {
                    minColumn = cell.Column;
                }

                if (cell.Column + cell.ColumnSpan > maxColumn)
                {
                    maxColumn = cell.Column + cell.ColumnSpan;
                }

                if (cell.Row < minRow)
                {
                    minRow = cell.Row;
                }

                if (cell.Row + cell.RowSpan > maxRow)
                {
                    maxRow = cell.Row + cell.RowSpan;
                }
            }

            var cloneTable = new StatsTable(maxColumn - minColumn, maxRow - minRow);


            foreach (var t in cellsToClone)
            {
                var cloneCell = t.CloneByProto();
                var filterContainer = cloneCell.Content as IFilterContainer;
                // Plain filter containers carry the id on the clone; otherwise the id is read from
                // the original content as a multi-entity container, and it stays null for any
                // other content.
                var filterId = filterContainer != null ? filterContainer.FilterId : (t.Content as IMultiEntityContainer)?.EntityId;

                if (filterId.HasValue)
                {
                    var filter = filterId.Value.GetEntity<Filter>();
                    if (filter != null)
                    {
                        var clonedFilterId = CloneFilter(filter, dialogRes).Id;
                        // The cloned id is written back only to IFilterContainer or
                        // IMultiEntityContainer<Filter> content; other content keeps its original
                        // id even though a filter clone was made.
                        if (cloneCell.Content is IFilterContainer)
                        {
                            cloneCell.Content.Cast<IFilterContainer>().FilterId = clonedFilterId;
                        }
                        else if (cloneCell.Content is IMultiEntityContainer<Filter>)
                        {
                            cloneCell.Content.Cast<IMultiEntityContainer<Filter>>().EntityId = clonedFilterId;
                        }
                    }
                }

                // Shifts the cell so the bounding box starts at (0,0); a cell at Row 5 with minRow
                // 3 becomes Row 2.
                cloneCell.Row = cloneCell.Row - minRow;
                cloneCell.Column = cloneCell.Column - minColumn;
                cloneTable.ReplaceCell(cloneCell);

                if (applyDisplayOptions && dialogRes.ApplyDisplayConditions && dialogRes.CloneByParameters) SetDisplayOptions(cloneCell.GetOrCreateDisplayOptions(), dialogRes);
            }
            return cloneTable;
        }

        /// <summary>
        /// Writes only criteria the user actually narrowed: a players range of 2–10, a stack range
        /// of 0–infinity and Default or all-positions leave the matching options untouched.
        /// VillainPosition is written into HerosPosition.
        /// </summary>
        public DisplayOptions SetDisplayOptions(DisplayOptions displayOptions, MassCloneDialogResult dialogRes)
        {
            if (!dialogRes.PlayersCount.IsFrom2To10) displayOptions.InitialPlayersRange = dialogRes.PlayersCount.Clone();
            if (dialogRes.PlayerPosition > Positions.Default && dialogRes.PlayerPosition != AllPositions) displayOptions.Position = dialogRes.PlayerPosition;
            if (dialogRes.VillainPosition > Positions.Default && dialogRes.VillainPosition != AllPositions) displayOptions.HerosPosition = dialogRes.VillainPosition;
            // The stack range goes into either the among-VPIP'd pair of options or the plain
            // first-action pair, together with its BB flag, never both.
            if (!dialogRes.EffStackOnFirstActionRange.IsZeroToInf)
            {
                if (dialogRes.IsEffStackAmongVpiped)
                {
                    displayOptions.EffStackOnFirstActionAmongVpipedRange = dialogRes.EffStackOnFirstActionRange.Clone();
                    displayOptions.IsEffStackOnFirstActionAmongVpipedInBB = dialogRes.IsStacksizeInBB;
                }
                else
                {
                    displayOptions.EffStackOnFirstActionRange = dialogRes.EffStackOnFirstActionRange.Clone();
                    displayOptions.IsEffStackOnFirstActionInBB = dialogRes.IsStacksizeInBB;
                }
            }
            
            return displayOptions;
        }

        public Filter CloneFilter(Filter filter, MassCloneDialogResult dialogRes)
        {
            if (filter == null) throw new ArgumentNullException(nameof(filter));

            // A zero result means no mapping exists, since FirstOrDefault yields null and the
            // fallback is 0.
            var clonedId = clonedFiltresIdMap.FirstOrDefault(x => x.Item1 == filter.Id)?.Item2 ?? 0;
            if (clonedId != 0)
                return clonedId.GetFilter();
            var clon = dialogRes.CloneByCustomFilter? CloneByCustomFilter(filter, dialogRes.CustomFilter, dialogRes.GetNewFilterName(filter.Name)):
                CloneByCriteria(
                filter, 
                dialogRes.PlayerPosition, 
                dialogRes.VillainPosition, 
                dialogRes.EffStackOnFirstActionRange, 
                dialogRes.IsStacksizeInBB, 
                dialogRes.IsEffStackAmongVpiped, 
                dialogRes.PlayersCount,
                dialogRes.GetNewFilterName(filter.Name));
            // The mapping is recorded before saving so later cells referencing the same original
            // reuse this clone.
            clonedFiltresIdMap.Add(new Tuple<int, int>(filter.Id, clon.Id));
            
            clon.SaveEntity();

            if (dialogRes.OverwriteExistingFiltersWithSameName)
            {
                // Snapshotted with ToList so Overwrite runs over a fixed list. For each other
                // filter with the clone's name, the map entry pointing at the clone is repointed
                // to that filter's id; after the first match the entry no longer holds clon.Id, so
                // only the first match gets the mapping.
                foreach (var filtre in FilterRepo.ListObjects.Where(x=>x.Name == clon.Name &&!ReferenceEquals(clon, x)).ToList())
                {
                    var existingMap = clonedFiltresIdMap.FirstOrDefault(x => x.Item2 == clon.Id);
                    if (existingMap != null)
                    {
                        clonedFiltresIdMap.Remove(existingMap);
                        clonedFiltresIdMap.Add(new Tuple<int, int>(existingMap.Item1, filtre.Id));
                    }
                    FilterRepo.Overwrite(clon, filtre);
                }
            }
            
            return clon;
        }

        /// <summary>
        /// Copies the filter under the new name, then tightens it with each criterion that differs
        /// from its default; untouched criteria leave the copied filter as it was.
        /// </summary>
        public Filter CloneByCriteria(
            Filter filterToClone,
            Positions playerPosition,
            Positions villainPosition,
            Range playerEffStacksize,
            bool isEffStackInBB,
            bool isEffStackAmongVpiped,
            Range playersCount,
            string newFilterName)
        {
            if (filterToClone == null) throw new ArgumentNullException(nameof(filterToClone));

            var filter = Workflow.Get<Factory<Filter>>().CloneObject(newFilterName, filterToClone, false);

            // The hero position moves into a hand option, and the hero's preflop actions are
            // widened to all positions so they no longer restrict it.
            if (playerPosition > Positions.Default && playerPosition != AllPositions)
            {
                filter.HandOptions.AddOrSet(HandOptionParameters.PlayersPosition, (double)playerPosition);
                filter.GetAllActions(Streets.Preflop).Where(x => x.IsPlayersAction).ForEach(x => x.Positions = AllPositions);
            }

            if (villainPosition > Positions.Default && villainPosition != AllPositions)
            {
                filter.GetAllActions(Streets.Preflop).Where(x => !x.IsPlayersAction).ForEach(x=>x.Positions = villainPosition);
            }

            // The two flags pick one of four parameter pairs for minimum and maximum. A zero Left
            // sets no minimum and an infinite Right sets no maximum; e.g. 0..40 sets only a
            // maximum of 40 on each of the hero's first actions.
            if (!playerEffStacksize.IsZeroToInf)
            {
                foreach (var action in filter.GetFirstActions(x => x.IsPlayersAction).NotNull())
                {
                    if (!playerEffStacksize.Left.IsAlmostZero())
                    {
                        action.Pars.AddOrSet(
                            isEffStackAmongVpiped
                                ? isEffStackInBB ? ActionParameters.VpipStackMin : ActionParameters.VpipStackMinBB
                                : isEffStackInBB
                                    ? ActionParameters.PlayersStackSizeMin
                                    : ActionParameters.PlayerStackSizeMinBB, playerEffStacksize.Left);
                    }

                    if (!double.IsPositiveInfinity(playerEffStacksize.Right))
                    {
                        action.Pars.AddOrSet(
                            isEffStackAmongVpiped
                                ? isEffStackInBB ? ActionParameters.VpipStackMax : ActionParameters.VpipStackMaxBB
                                : isEffStackInBB
                                    ? ActionParameters.PlayersStackSizeMax
                                    : ActionParameters.PlayerStackSizeMaxBB, playerEffStacksize.Right);
                    }
                }
            }

            // 2 on the left and about 10 on the right count as open ends; e.g. 3..10 sets only
            // PlayersInHandLeft.
            if (!playersCount.IsFrom2To10)
            {
                if (!playersCount.Left.IsAlmostEqual(2))
                    filter.HandOptions.AddOrSet(HandOptionParameters.PlayersInHandLeft, playersCount.Left.RoundDeviation());
                if (playersCount.Right < 9.999999)
                {
                    filter.HandOptions.AddOrSet(HandOptionParameters.PlayersInHandRight, playersCount.Right.RoundDeviation());
                }
            }

            return filter;
        }

        /// <summary>
        /// Copies the source under the new name and then overlays the template's actions, street
        /// details, hand options and hand strength onto the copy.
        /// </summary>
        Filter CloneByCustomFilter(Filter filterToClone, Filter template, string newFilterName)
        {
            if (filterToClone == null) throw new ArgumentNullException(nameof(filterToClone));
            if (template == null) throw new ArgumentNullException(nameof(template));

            var filter = Workflow.Get<Factory<Filter>>().CloneObject(newFilterName, filterToClone);
            ImposeActionOnFilter(filter, template);            
            return filter;
        }

        public Filter ImposeActionOnFilter(Filter filter, Filter template)
        {
            if (filter == null) throw new ArgumentNullException(nameof(filter));
            if (template == null) throw new ArgumentNullException(nameof(template));

            // From here on, the rows, actions and details handed to filter come from this returned
            // object, not from the caller's template.
            template = new ObjectCopierProto().Clone(template);
            var index = 0;
            foreach (var street in template.Streets)
            {
                if (street.ActionRows.Count > 0)
                {
                    var tmpActionRow = street.ActionRows;
                    var filterActionRows = filter.GetOrCreateStreetOptions(street.Street).ActionRows;
                    foreach (var row in tmpActionRow)
                    {
                        // Rows are matched by position. Example: a template street with 3 rows
                        // against a filter street with 1 row imposes row 0's actions onto the
                        // filter's row 0 and appends rows 1 and 2.
                        index = tmpActionRow.IndexOf(row);

                        if (filterActionRows.Count > index)
                        {
                            ImposeAction(row.Actions, filterActionRows.ElementAt(index).Actions);
                        }
                        else
                        {
                            filterActionRows.Add(row);
                        }
                    }
                }

                // Only non-default street details replace the filter's; default ones leave
                // existing details alone.
                if (street.StreetDetails != null && !street.StreetDetails.IsDefault())
                {
                    filter.GetOrCreateStreetOptions(street.Street).StreetDetails = street.StreetDetails;
                }
            }

            if (!template.IsHandOptionsDefault())
            {
                // Hand options are merged key by key, so keys that exist only in the filter
                // survive.
                template.HandOptions.ForEach(x => filter.HandOptions.AddOrSet(x.Key, x.Value));
            }

            if (!template.HandStregth.IsDefalut())
            {
                filter.HandStregth = template.HandStregth;
            }
            return filter;
        }

        /// <summary>
        /// Replaces actions position by position and appends extras; filter actions beyond the
        /// template's count are kept. Example: template [A,B] over filter [X,Y,Z] gives [A,B,Z],
        /// and over [X] gives [A,B].
        /// </summary>
        public void ImposeAction(List<ActionInFilter> actionsTemplate, List<ActionInFilter> actionsInFilter)
        {
            foreach (var action in actionsTemplate)
            {
                int index = actionsTemplate.IndexOf(action);
                if (actionsInFilter.Count > index)
                {
                    actionsInFilter.RemoveAt(index);
                    actionsInFilter.Insert(index, action);
                }
                else
                {
                    actionsInFilter.Add(action);
                }
            }
        }
    }
}
