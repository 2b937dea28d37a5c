using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>User filters that no popup, HUD, filter group, expression stat or badge uses, directly or as a dependency.</summary>
    public static class UnusedEntitiesHelper
    {
        public static List<Filter> GetUnsedFilters()
        {
            var used = new HashSet<int>(Workflow.Get<Repository<PopupProfile>>().ListObjects.Select(x => x.Popup)
                .Concat(Workflow.Get<Repository<HudProfile>>().ListObjects.Select(x => x.Popup)).Where(x => x != null)
                .SelectMany(x => x.GetAllFiltersWithDependancies()).Select(x => x.Id));
            var referenced = Workflow.Get<Repository<FilterGroup>>().ListObjects.Select(x => x.FilterId)
                .Concat(Workflow.Get<Repository<ExpressionStat>>().ListObjects.SelectMany(x => x.Expression?.FiltersIds ?? new List<int>()))
                .Concat(Workflow.Get<Repository<Badge>>().ListObjects.SelectMany(x => x.StatisticalExpression?.FiltersIds ?? new List<int>()));
            foreach (var id in referenced.ToList())
            {
                used.Add(id);
                used.UnionWith(id.GetFilter()?.GetDependancyFilterIds() ?? Enumerable.Empty<int>());
            }
            return Workflow.Get<Repository<Filter>>().ListObjects.Where(x => !x.IsBase && !used.Contains(x.Id)).ToList();
        }

        /// <summary>Moves the unused filters' files to the bin folder.</summary>
        public static void RemoveUnusedFilters()
        {
            var repository = Workflow.Get<Repository<Filter>>();
            GetUnsedFilters().ForEach(repository.RemoveAndDeleteObject);
        }
    }
}
