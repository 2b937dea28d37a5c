/*
 * Describes one table cell: its origin, its span, its styling, and content held as a ProtoObject.
 * Several members inspect the content through interfaces to find popup and filter ids, or to
 * decide whether the content is default. The Intersects overloads give the overlap test that
 * StatsTable.ReplaceCell uses to clear cells under a span.
 */
using System.Collections.Generic;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Model.Interfaces;
using ProtoBuf;
using ProtoBuf.Meta;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class StatsTableCell : IHasIsDefault, IHasFiltersToImport, IHasDisplayFilters
    {
        [ProtoMember(1)]
        public int Row;

        [ProtoMember(2)]
        public int Column;

        [ProtoMember(3)]
        public int RowSpan;

        [ProtoMember(4)]
        public int ColumnSpan;

        [ProtoMember(5)]
        public Templatable<CellBackground> Background;

        [ProtoMember(6)]
        public SerializableThickness BorderThickness;

        [ProtoMember(8)]
        public ProtoObject Content;

        [ProtoMember(11)]
        public Templatable<BorderOptions> Border;

        [ProtoMember(13)]
        public DisplayOptions DisplayOptions;

        [ProtoMember(14)]
        public SerializableThickness Padding;

        [ProtoMember(15)]
        public HorizontalAlignment HorizontalAlignment;

        [ProtoMember(16)]
        public VerticalAlignment VerticalAlignment;

        [ProtoMember(17)]
        public bool IsDisplayOptionsHidden;

        /// <summary>
        /// One shared instance, built with spans of 1, new thicknesses and no content.
        /// </summary>
        public static StatsTableCell Default = new StatsTableCell();

        public StatsTableCell()
        {
            // Spans start at 1 because Intersects and StatsTable.ReplaceCell treat 1 as a single
            // position.
            RowSpan = 1;
            ColumnSpan = 1;
            BorderThickness = new SerializableThickness();
            Padding = new SerializableThickness();
        }

        public StatsTableCell(int column, int row, ProtoObject content) : this()
        {
            Column = column;
            Row = row;
            Content = content;
        }

        public int AssignedPopupId
        {
            get
            {
                // Returns 0 both when the content cannot take a popup and when none is assigned.
                if (Content is IPopupAssignable assignable && assignable.IsPopupAssigned)
                {
                    return assignable.AssignedPopupId;
                }

                return 0;
            }
        }

        public int? ContentFilterId
        {
            get
            {
                // An IFilterContainer is checked first, so content that implements both interfaces
                // reports its FilterId.
                if (Content is IFilterContainer container)
                {
                    return container.FilterId;
                }

                if (Content is IMultiEntityContainer<Filter> multiEntityContainer)
                {
                    return multiEntityContainer.EntityId;
                }

                return null;
            }
        }

        /// <summary>Moves the cell so that (column, row) becomes the origin.</summary>
        public void SetPositionRelativeTo(int column, int row)
        {
            // For example, calling this with (2,1) moves a cell at (5,3) to (3,2).
            Column -= column;
            Row -= row;
        }

        /// <summary>An own background equal to the default colour is dropped, so the cell keeps only colours it really sets.</summary>
        public void SetDefaultColor()
        {
            // Only a custom value is compared; a background taken from a template (non-zero
            // TemplateId) is kept.
            if (Background != null && Background.TemplateId == 0 && Background.CustomValue?.Background == CellBackground.Default.Background)
                Background = null;
        }

        public bool RequiresBorder()
        {
            // Returns true for every cell, whatever its state.
            return true;
        }

        public bool IsDefault()
        {
            if (Background != null)
            {
                return false;
            }

            // A cell stays default if it has only a non-default thickness or only a Border, not
            // both.
            if (!BorderThickness.IsDefault() && Border != null)
            {
                return false;
            }

            if (Content != null)
            {
                // Content that cannot report its own default state counts as non-default. Spans,
                // padding, alignment and display options do not affect the result.
                if (Content is IHasIsDefault isDefault)
                {
                    return isDefault.IsDefault();
                }

                return false;
            }

            return true;
        }

        public bool IsContentDefault()
        {
            return Content == null || Content is IHasIsDefault isDefault && isDefault.IsDefault();
        }

        public DisplayOptions GetOrCreateDisplayOptions()
        {
            if (DisplayOptions == null)
            {
                // The new options are stored on the cell, so later calls return the same object.
                DisplayOptions = new DisplayOptions();
            }

            return DisplayOptions;
        }

        public override string ToString()
        {
            return $"{Column},{Row},{ColumnSpan},{RowSpan},{Content}";
        }

        public IEnumerable<int> GetDisplayFiltersIds()
        {
            if (DisplayOptions != null)
            {
                // Runs lazily; nothing is read until the caller enumerates.
                foreach (var filterId in DisplayOptions.GetDisplayFiltersIds())
                {
                    yield return filterId;
                }
            }
        }

        public IEnumerable<int> GetFiltersToImport(bool includeAssignedPopups = true)
        {
            if (DisplayOptions != null)
            {
                // Ids from the display options come first, followed by those from the content.
                foreach (var filterId in DisplayOptions.GetFiltersToImport(includeAssignedPopups))
                {
                    yield return filterId;
                }
            }

            if (Content is IHasFiltersToImport hasFiltersToImport)
            {
                foreach (var filterId in hasFiltersToImport.GetFiltersToImport(includeAssignedPopups))
                {
                    yield return filterId;
                }
            }
        }

        public bool Intersects(StatsTableCell cell)
        {
            return Intersects(cell.Column, cell.Row, cell.ColumnSpan, cell.RowSpan);
        }

        public bool Intersects(int column, int row, int columnSpan = 1, int rowSpan = 1)
        {
            if (columnSpan == 1 && rowSpan == 1)
            {
                // Point test over an inclusive range. For Column 2 and ColumnSpan 3, columns 2 to
                // 4 intersect and column 5 does not.
                if (Column > column || column > Column + ColumnSpan - 1) return false;
                if (Row > row || row > Row + RowSpan - 1) return false;
                return true;
            }

            // Area test: rectangles are built from both cells' origins and spans and passed to
            // OverlayedBy.
            return new Rect(column, row, columnSpan, rowSpan).OverlayedBy(new Rect(Column, Row, ColumnSpan, RowSpan));
        }
    }
}
