using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Model.Interfaces;

namespace ZenreVex.Model
{
    /// <summary>The polymorphic root of everything a page item or a table cell can hold.</summary>
    [ProtoContract]
    [ProtoInclude(100, typeof(Popup))]
    [ProtoInclude(101, typeof(StatsTable))]
    [ProtoInclude(102, typeof(TextCellContent))]
    [ProtoInclude(103, typeof(StatCellContent))]
    [ProtoInclude(104, typeof(BadgeCellContent))]
    [ProtoInclude(105, typeof(HandsCounterCellContent))]
    [ProtoInclude(106, typeof(PostflopDiagramCellContent))]
    [ProtoInclude(107, typeof(NotesIconCellContent))]
    [ProtoInclude(108, typeof(PreflopDiagramOptions))]
    [ProtoInclude(109, typeof(NotesContainer))]
    [ProtoInclude(110, typeof(HandsContainer))]
    [ProtoInclude(111, typeof(HandStrengthCard))]
    [ProtoInclude(112, typeof(HandStrengthCardCell))]
    [ProtoInclude(113, typeof(HandStrengthCardOperator))]
    public abstract class ProtoObject
    {
    }

    public enum PopupTabsPlacement
    {
        Top = 0,
        TopLeft = 0,
        LeftTop = 1,
        RightVertical = 2,
        LeftRight = 3,
        BottomLeft = 4
    }

    /// <summary>A tab of a popup (or the only page of a HUD).</summary>
    [ProtoContract]
    public class StatPage
    {
        public StatPage Clone() => this.CloneByProto();

        [ProtoMember(1)]
        public int Id = IdHelper.GenerateUniqueId();

        [ProtoMember(2)]
        public string Name;

        [ProtoMember(3)]
        public bool IsBase;

        [ProtoMember(4)]
        public string Title;

        [ProtoMember(5)]
        public List<StatPageItem> StatPageItems = new List<StatPageItem>();

        /// <summary>The page's items and, recursively, the items of popups placed on it.</summary>
        public IEnumerable<StatPageItem> GetAllStatPageItems()
        {
            return StatPageItems.SelectMany(x => new[] { x }.Concat(x.Content is Popup popup ? popup.GetAllStatPageItems() : Enumerable.Empty<StatPageItem>()));
        }

        public IEnumerable<StatsTable> GetAllStatsTables()
        {
            return GetAllStatPageItems().Select(x => x.Content).OfType<StatsTable>();
        }

        public IEnumerable<NotesContainer> GetAllNotesContainers()
        {
            return GetAllStatPageItems().Select(x => x.Content).OfType<NotesContainer>();
        }

        public IEnumerable<IFilterContainer> GetAllFilterContainers()
        {
            return GetAllStatPageItems().Select(x => x.Content).OfType<IFilterContainer>()
                .Concat(GetAllStatsTables().SelectMany(x => x.Cells).Select(x => x.Content).OfType<IFilterContainer>());
        }
    }

    /// <summary>Something placed on a page: a table, a popup, a diagram, notes or hands.</summary>
    [ProtoContract]
    public class StatPageItem : IHasFiltersToImport, IHasDisplayFilters
    {
        [ProtoMember(1)]
        public Guid IdInPage;

        [ProtoMember(2)]
        public Rect Bounds;

        [ProtoMember(3)]
        public DisplayOptions DisplayOptions;

        [ProtoMember(4)]
        public ProtoObject Content;

        /// <summary>The filter of the content (a filter container), as StatsTableCell.ContentFilterId.</summary>
        public int? ContentFilterId => Content is IFilterContainer container ? container.FilterId
            : Content is IMultiEntityContainer<Filter> multiEntityContainer ? multiEntityContainer.EntityId : (int?)null;

        [ProtoMember(5)]
        public BorderOptions Border;

        [ProtoMember(6)]
        public bool IsDisplayOptionsHidden;

        public StatPageItem()
        {
        }

        public StatPageItem(ProtoObject content)
        {
            Content = content;
        }

        public DisplayOptions GetOrCreateDisplayOptions()
        {
            return DisplayOptions ?? (DisplayOptions = new DisplayOptions());
        }

        public IEnumerable<int> GetFiltersToImport(bool includeAssignedPopups = true)
        {
            var fromContent = Content is IHasFiltersToImport hasFilters ? hasFilters.GetFiltersToImport(includeAssignedPopups)
                : Content is IFilterContainer container ? new[] { container.FilterId } : Enumerable.Empty<int>();
            return fromContent.Concat(DisplayOptions?.GetFiltersToImport(includeAssignedPopups) ?? Enumerable.Empty<int>());
        }

        public IEnumerable<int> GetDisplayFiltersIds()
        {
            return (DisplayOptions?.GetDisplayFiltersIds() ?? Enumerable.Empty<int>())
                .Concat(Content is IHasDisplayFilters hasDisplay ? hasDisplay.GetDisplayFiltersIds() : Enumerable.Empty<int>());
        }
    }

    [ProtoContract]
    public class PreflopDiagramOptions : ProtoObject, IFilterContainer
    {
        [ProtoMember(1)]
        public int FilterId { get; set; }

        [ProtoMember(2)]
        public int SizeId;

        public PreflopDiagramOptions()
        {
        }

        public PreflopDiagramOptions(int filterId)
        {
            FilterId = filterId;
        }
    }

    [ProtoContract]
    public class NotesContainer : ProtoObject
    {
        [ProtoMember(1)]
        public Guid Id = Guid.NewGuid();

        [ProtoMember(2)]
        public string NoteGroupTitle;

        public NoteGroup NoteGroup => new NoteGroup { Id = Id, Title = NoteGroupTitle };
    }

    [ProtoContract]
    public class HandsContainer : ProtoObject, IFilterContainer
    {
        [ProtoMember(1)]
        public int FilterId { get; set; }
    }

    /// <summary>A cell showing the stat of an entity (filter or expression stat) given by id.</summary>
    [ProtoContract]
    [ProtoInclude(100, typeof(StatCellContent<Filter>))]
    [ProtoInclude(101, typeof(StatCellContent<ExpressionStat>))]
    public class StatCellContent : ProtoObject, IMultiEntityContainer, IPopupAssignable, IHasFiltersToImport
    {
        [ProtoMember(1)]
        public int EntityId { get; set; }

        [ProtoMember(2)]
        public Templatable<FontOptions> TemplatableFontOptions;

        [ProtoMember(3)]
        public List<ColorRange> ColorRanges;

        [ProtoMember(4)]
        public int ColorRangesDependancyId;

        [ProtoMember(5)]
        public bool DoNotShowVsHeroStatInScopes;

        [ProtoMember(6)]
        public bool DoNotSubstituteByVsHeroStat;

        [ProtoMember(7, IsRequired = true)]
        public HorizontalAlignment HorizontalAlignment = HorizontalAlignment.Center;

        [ProtoMember(8, IsRequired = true)]
        public VerticalAlignment VerticalAlignment = VerticalAlignment.Center;

        [ProtoMember(9)]
        public bool IsPopupAssigned { get; set; }

        [ProtoMember(10)]
        public int AssignedPopupId { get; set; }

        public FontOptions FontOptions => TemplatableFontOptions?.Value;

        public virtual IEnumerable<int> GetFiltersToImport(bool includeAssignedPopups = true)
        {
            if (ColorRangesDependancyId > 0)
                yield return ColorRangesDependancyId;
            if (IsPopupAssigned && includeAssignedPopups && AssignedPopupId.GetEntity<PopupProfile>() is PopupProfile popup)
                foreach (var id in popup.Popup.GetFiltersToImport(false))
                    yield return id;
        }
    }

    [ProtoContract]
    public class StatCellContent<T> : StatCellContent, IMultiEntityContainer<T> where T : MultiEntity
    {
        public StatCellContent()
        {
        }

        public StatCellContent(T entity)
        {
            EntityId = entity.Id;
        }

        public override IEnumerable<int> GetFiltersToImport(bool includeAssignedPopups = true)
        {
            var own = typeof(T) == typeof(Filter) ? new[] { EntityId }
                : typeof(T) == typeof(ExpressionStat) ? EntityId.GetEntity<ExpressionStat>()?.Expression?.FiltersIds ?? new List<int>()
                : Enumerable.Empty<int>();
            return own.Concat(base.GetFiltersToImport(includeAssignedPopups));
        }
    }

    [ProtoContract]
    public class BadgeCellContent : ProtoObject, IHasFiltersToImport
    {
        [ProtoMember(1)]
        public int BadgeId;

        public BadgeCellContent()
        {
        }

        public BadgeCellContent(Badge badge)
        {
            BadgeId = badge.Id;
        }

        public Badge Badge => BadgeId.GetEntity<Badge>();

        public IEnumerable<int> GetFiltersToImport(bool includeAssignedPopups = true)
        {
            return Badge?.StatisticalExpression?.FiltersIds ?? new List<int>();
        }
    }

    [ProtoContract]
    public class HandsCounterCellContent : ProtoObject, IFilterContainer, IMultiEntityContainer<Filter>
    {
        [ProtoMember(1)]
        public int FilterId { get; set; }

        [ProtoMember(2)]
        public Templatable<FontOptions> TemplatableFontOptions;

        [ProtoMember(3, IsRequired = true)]
        public HorizontalAlignment HorizontalAlignment = HorizontalAlignment.Center;

        [ProtoMember(4, IsRequired = true)]
        public VerticalAlignment VerticalAlignment = VerticalAlignment.Center;

        public int EntityId { get => FilterId; set => FilterId = value; }
    }

    /// <summary>A bar of a filter's postflop groups inside a table cell.</summary>
    [ProtoContract]
    public class PostflopDiagramCellContent : ProtoObject, IFilterContainer
    {
        [ProtoMember(1)]
        public int FilterId { get; set; }

        [ProtoMember(2)]
        public bool IsOptionsPersonal;

        [ProtoMember(3)]
        public bool ShowWeakHandsPercent;

        [ProtoMember(4)]
        public bool ShowPercents;

        [ProtoMember(5)]
        public bool ShowHandsCount;

        [ProtoMember(6)]
        public bool IsVertical;

        [ProtoMember(7)]
        public bool IndicatorsHasEqualSizes;

        [ProtoMember(8)]
        public bool DivideValuesByWtsd;
    }

    [ProtoContract]
    public class NotesIconCellContent : ProtoObject
    {
    }

    [ProtoContract]
    public class NicknameCellContent : TextCellContent
    {
    }
}

namespace ZenreVex.DataView
{
    /// <summary>One of the fixed preflop diagram sizes.</summary>
    public class PreflopDiagramSize
    {
        public int Id;
        public double Edge;
        public bool ShowCardMarkers;
        public bool ShowGridLines;
        public bool MarginBetwwenCells = true;
        public double CornerRadius;
        public bool ShowCellAbbreviations;
        public double CellAbbrFontSize;
        public FontWeight AbbreviationFontWeight = FontWeights.Normal;
        public bool ShowHandsCounts;
        public double HandsCountFontSizeReduced;
    }
}
