/*
 * Holds a grid as a flat list of cells, each of which records its own column and row, and
 * serializes it with protobuf-net. Lookups scan the list for the cell whose origin matches.
 * Replacing a cell with a spanning one drops the cells it overlaps. Filter id queries concatenate
 * each cell's ids without removing duplicates.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Model.Interfaces;
using ProtoBuf;
using ProtoBuf.Meta;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class StatsTable : ProtoObject, IHasFiltersToImport, IHasDisplayFilters
    {
        [ProtoMember(1)]
        public int RowCount;

        [ProtoMember(2)]
        public int ColumnCount;

        [ProtoMember(3)]
        public List<StatsTableCell> Cells;

        [ProtoMember(4)]
        public bool DisplayAsTableInHud;

        /// <summary>
        /// Leaves a 0×0 grid with an empty cell list.
        /// </summary>
        public StatsTable()
        {
            Cells = new List<StatsTableCell>();
        }

        /// <summary>Without cells given, every position gets an empty text cell.</summary>
        public StatsTable(int columnCount, int rowCount, IEnumerable<StatsTableCell> cells = null)
        {
            ColumnCount = columnCount;
            RowCount = rowCount;
            // Cells are generated column by column: for 2 columns and 3 rows the order is
            // (0,0),(0,1),(0,2),(1,0),(1,1),(1,2).
            Cells = cells?.ToList() ?? Enumerable.Range(0, columnCount).SelectMany(c => Enumerable.Range(0, rowCount).Select(r => new StatsTableCell(c, r, new TextCellContent()))).ToList();
        }

        public StatsTableCell GetCell(int column, int row)
        {
            // Matches only a cell's origin, so a position covered by another cell's span returns
            // null.
            return Cells.FirstOrDefault(x => x.Column == column && x.Row == row);
        }

        public void ReplaceCell(StatsTableCell cell)
        {
            // The new cell must sit at an existing cell's origin; otherwise the call does nothing.
            int index = Cells.FindIndex(x => x.Column == cell.Column && x.Row == cell.Row);
            if (index < 0)
            {
                return;
            }

            Cells[index] = cell;

            if (cell.ColumnSpan > 1 || cell.RowSpan > 1)
            {
                // The reference check keeps the new cell itself. For example, a cell at (1,1) with
                // ColumnSpan 2 removes the cell at (2,1).
                Cells.RemoveAll(x => x != cell && x.Intersects(cell));
            }
        }

        public IEnumerable<int> GetFiltersToImport(bool includeAssignedPopups = true)
        {
            return Cells.SelectMany(x => x.GetFiltersToImport(includeAssignedPopups));
        }

        public override string ToString()
        {
            return "StatsTable {" + ColumnCount + "," + RowCount + "}";
        }

        public IEnumerable<int> GetDisplayFiltersIds()
        {
            return Cells.SelectMany(x => x.GetDisplayFiltersIds());
        }
    }
}
