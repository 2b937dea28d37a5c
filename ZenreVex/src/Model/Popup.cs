/*
 * Holds a popup's tabbed stat pages and its look: background, smaller-tab flag and tab placement.
 * It also gathers tables, cells, notes containers, filter ids and filters from those pages by
 * flattening each page's own queries. Reading the popup back through protobuf moves the old
 * vertical flag into TabsPlacement. Cloning copies the whole graph through protobuf and then gives
 * the popup and its pages new ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Model.Interfaces;
using ProtoBuf;

namespace ZenreVex.Model
{
    [System.Serializable]
    [ProtoContract]
    public class Popup : ProtoObject, IHasFiltersToImport, IHasId, IHasDisplayFilters, ICloneable<Popup>
    {
        [ProtoMember(1)]
        public List<StatPage> StatPages { get; set; }
        [ProtoMember(2)]
        [Obsolete("В 3.1.14 начал использовать TabsPlacement")]
        public bool IsVertical { get; set; }
        [ProtoMember(5)]
        public string Background;
        [ProtoMember(6)]
        public bool IsSmallerTabsSize;
        [ProtoMember(7)]
        public int Id { get; set; }
        [ProtoMember(8)]
        public PopupTabsPlacement TabsPlacement { get; set; }

        /// <summary>
        /// Starts with an empty page list, a default background string and a freshly generated id,
        /// so a new popup never has a null StatPages.
        /// </summary>
        public Popup()
        {
            StatPages = new List<StatPage>();
            Background = "#FF2D2D30";
            Id = IdHelper.GenerateUniqueId();
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so Id and Background are set before the
        /// page list is replaced by a copy of the sequence; a null sequence makes ToList throw.
        /// </summary>
        public Popup(IEnumerable<StatPage> statPages) : this()
        {
            StatPages = statPages.ToList();
        }

        /// <summary>
        /// Runs after protobuf fills the object. A stored IsVertical of true becomes LeftTop
        /// placement, and the flag is then cleared. Without clearing it, every later save and load
        /// would force LeftTop again and overwrite any placement chosen since.
        /// </summary>
        [ProtoAfterDeserialization]
        public void OnDeserialized()
        {
            if (IsVertical)
            {
                TabsPlacement = PopupTabsPlacement.LeftTop;
                IsVertical = false;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public StatPage GetFirstTab()
        {
            // Null when the popup has no pages.
            return StatPages.FirstOrDefault();
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public StatPage GetStatPage(string pageName)
        {
            // Titles are matched with string ==, which is exact and case-sensitive; with duplicate
            // titles the earliest page wins, and null means no match.
            return StatPages.FirstOrDefault(x => x.Title == pageName);
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<StatPageItem> GetAllStatPageItems()
        {
            return StatPages.SelectMany(x => x.GetAllStatPageItems());
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<StatsTableCell> GetAllCells()
        {
            return GetAllStatsTables()
                .SelectMany(x => x.Cells);
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<StatsTable> GetAllStatsTables()
        {
            // Distinct uses StatsTable's default equality, so a table reached from more than one
            // page is yielded once; GetAllCells builds on this list.
            return StatPages.SelectMany(x => x.GetAllStatsTables())
                .Distinct();
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<NotesContainer> GetAllNotesContainers()
        {
            // Keeps repeats; use GetAllNotesContainersDistinct when a container shared by pages
            // must appear only once.
            return StatPages.SelectMany(x => x.GetAllNotesContainers());
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<NotesContainer> GetAllNotesContainersDistinct()
        {
            // Removes repeats by Id through ComparerLamda rather than by reference.
            return StatPages.SelectMany(x => x.GetAllNotesContainers()).Distinct(new ComparerLamda<NotesContainer>(x => x.Id));
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<int> GetFiltersToImport(bool includeAssignedPopups = true)
        {
            // The includeAssignedPopups flag is passed unchanged to every stat page item.
            return GetAllStatPageItems().SelectMany(x => x.GetFiltersToImport(includeAssignedPopups));
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<int> GetDisplayFiltersIds()
        {
            return GetAllStatPageItems().SelectMany(x => x.GetDisplayFiltersIds());
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<Filter> GetAllFiltersWithDependancies()
        {
            // Lazy iterator. Direct filters are yielded first while their dependency ids pile up;
            // the second loop runs only once the caller has enumerated past every direct filter.
            // For example, import ids 1,2,2 and display ids 2,3 give the union 1,2,3. Ids that
            // GetEntity cannot resolve are dropped by NotNull.
            List<int> dependancyIds = new List<int>();

            foreach (var filter in GetFiltersToImport()
                .Union(GetDisplayFiltersIds())
                .Distinct()
                .Select(x => x.GetEntity<Filter>())
                .NotNull())
            {
                dependancyIds = dependancyIds.Union(filter.GetDependancyFilterIds()).ToList();
                yield return filter;
            }
            
            foreach (var filter in dependancyIds.Distinct().GetEntities<Filter>())
            {
                yield return filter;
            }
            
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<Filter> GetFiltersToImportWithDependancies()
        {
            List<int> dependancyIds = new List<int>();

            // Same two-phase order as GetAllFiltersWithDependancies, but display filter ids are
            // left out.
            foreach (var filter in GetFiltersToImport()
                .Distinct()
                .Select(x => x.GetEntity<Filter>())
                .NotNull())
            {
                dependancyIds = dependancyIds.Union(filter.GetDependancyFilterIds()).ToList();
                yield return filter;
            }
            
            foreach (var filter in dependancyIds.Distinct().GetEntities<Filter>())
            {
                yield return filter;
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<int> GetAllFilterGroupIds()
        {
            // Each resolved filter adds both its GroupsIds and BoardGroupsIds, and the final
            // Distinct merges groups shared between filters.
            return GetFiltersToImport()
                .Distinct()
                .Select(x => x.GetEntity<Filter>())
                .NotNull()
                .SelectMany(x => x.GroupsIds.Union(x.BoardGroupsIds))
                .Distinct();
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<IFilterContainer> GetAllFilterContainers()
        {
            return StatPages.SelectMany(x => x.GetAllFilterContainers());
        }

        [System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
        public Popup Clone()
        {
            // A protobuf round trip deep-copies the popup. Only the popup and its pages then get
            // new ids; deeper items keep the ids they were copied with.
            var obj = this.CloneByProto();
            obj.Id = IdHelper.GenerateUniqueId();

            foreach (var statPage in obj.StatPages)
            {
                statPage.Id = IdHelper.GenerateUniqueId();
            }

            return obj;
        }
    }
}
