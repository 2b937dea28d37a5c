using System.Collections.Generic;
using ZenreVex.Common;

namespace ZenreVex.Model.Interfaces
{
    /// <summary>Filters (by id) the item's stats need imported.</summary>
    public interface IHasFiltersToImport
    {
        IEnumerable<int> GetFiltersToImport(bool includeAssignedPopups = true);
    }

    /// <summary>Filters (by id) the item's display conditions use.</summary>
    public interface IHasDisplayFilters
    {
        IEnumerable<int> GetDisplayFiltersIds();
    }

    public interface IPopupAssignable
    {
        bool IsPopupAssigned { get; set; }

        int AssignedPopupId { get; set; }
    }

    public interface IHasFontOptions
    {
        FontOptions FontOptions { get; set; }
    }
}

namespace ZenreVex.Common
{
    /// <summary>Content that refers to one filter.</summary>
    public interface IFilterContainer
    {
        int FilterId { get; set; }
    }
}

namespace ZenreVex.Model
{
    /// <summary>Content that refers to an entity by id.</summary>
    public interface IMultiEntityContainer
    {
        int EntityId { get; set; }
    }

    public interface IMultiEntityContainer<T> : IMultiEntityContainer where T : MultiEntity
    {
    }
}

namespace ZenreVex.PopupHudEditor
{
    /// <summary>A layout part that can be copied with its filters re-targeted by a mass clone.</summary>
    public interface IMassCloneable
    {
        global::Common.ViewModelBase MassClone(MassCloneDialogResult dialogResult, object parent, MassCloneHelper massCloneHelper);
    }

    /// <summary>A layout part holding several filters.</summary>
    public interface IMultipleFiltersContainer
    {
        IEnumerable<int> GetFilterIds();
    }
}
