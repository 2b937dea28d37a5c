/*
 * Computes a stats table cell's border thickness from the border options and from which sides of
 * the cell touch other cells. GetBorderThickness scans the cell list once and ORs four neighbour
 * tests. Each test checks that one cell's edge line equals the other's opposite edge line and that
 * their spans on the other axis overlap. OuterOnly and the single-side types draw only sides
 * without a neighbour, while Inner draws only sides that have one.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Common;
using ZenreVex.Common;
using System.Runtime.CompilerServices;

using Range = ZenreVex.Common.Range;
namespace ZenreVex.PopupHudEditor
{
	public class StatsTableBorderHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Thickness GetBorderThickness(StatsTableCellViewModel cell, IList<StatsTableCellViewModel> cells, BorderOptions options)
		{
			// All returns a uniform EdgeValue without scanning the cells.
			if (options.BorderType == BorderTypes.All)
				return new Thickness(options.EdgeValue);

			bool hasLeftNeighbour = false;
			bool hasTopNeighbour = false;
			bool hasRightNeighbour = false;
			bool hasBottomNeighbour = false;

			// Once a flag is true it stays true, so a single matching cell is enough to mark that
			// side.
			foreach (var c in cells.NotEqual(cell))
			{
				hasLeftNeighbour = hasLeftNeighbour || IsCellNeighbourOnLeft(cell, c);
				hasTopNeighbour = hasTopNeighbour || IsCellNeighbourOnTop(cell, c);
				hasRightNeighbour = hasRightNeighbour || IsCellNeighbourOnRight(cell, c);
				hasBottomNeighbour = hasBottomNeighbour || IsCellNeighbourOnBottom(cell, c);
			}

			if (options.BorderType == BorderTypes.OuterOnly)
				return ThicknessHelper.Create(!hasLeftNeighbour, !hasTopNeighbour, !hasRightNeighbour, !hasBottomNeighbour).Multiply(options.EdgeValue);
			else if (options.BorderType == BorderTypes.LeftOnly)
				return ThicknessHelper.Create(!hasLeftNeighbour, false, false, false).Multiply(options.EdgeValue);
			else if (options.BorderType == BorderTypes.TopOnly)
				return ThicknessHelper.Create(false, !hasTopNeighbour, false, false).Multiply(options.EdgeValue);
			else if (options.BorderType == BorderTypes.RightOnly)
				return ThicknessHelper.Create(false, false, !hasRightNeighbour, false).Multiply(options.EdgeValue);
			else if (options.BorderType == BorderTypes.BottomOnly)
				return ThicknessHelper.Create(false, false, false, !hasBottomNeighbour).Multiply(options.EdgeValue);
			else if (options.BorderType == BorderTypes.Inner)
				return ThicknessHelper.Create(hasLeftNeighbour, hasTopNeighbour, hasRightNeighbour, hasBottomNeighbour).Multiply(options.EdgeValue);
			else if (options.BorderType == BorderTypes.NoBoder)
				return new Thickness();
			else
				throw new NotImplementedException();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsCellNeighbourOnLeft(StatsTableCellViewModel cell, StatsTableCellViewModel possibleNeighbourCell)
		{
			// The candidate is on the left when its column plus its span equals this cell's
			// column. For example, a cell at column 0 with span 2 touches one at column 2. Their
			// row ranges, each running from Row to Row plus RowSpan, must also overlap in either
			// direction.
			return possibleNeighbourCell.Column + possibleNeighbourCell.ColumnSpan == cell.Column &&
				(new Range(cell.Row, cell.Row + cell.RowSpan).Overlaps(new Range(possibleNeighbourCell.Row, possibleNeighbourCell.Row + possibleNeighbourCell.RowSpan)) ||
				new Range(cell.Row, cell.Row + cell.RowSpan).IsOverlappedBy(new Range(possibleNeighbourCell.Row, possibleNeighbourCell.Row + possibleNeighbourCell.RowSpan)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsCellNeighbourOnTop(StatsTableCellViewModel cell, StatsTableCellViewModel possibleNeighbourCell)
		{
			// This is the vertical counterpart of the left test: the candidate's bottom row line
			// must equal this cell's Row, and their column ranges must overlap.
			return possibleNeighbourCell.Row + possibleNeighbourCell.RowSpan == cell.Row &&
				(new Range(cell.Column, cell.Column + cell.ColumnSpan).Overlaps(new Range(possibleNeighbourCell.Column, possibleNeighbourCell.Column + possibleNeighbourCell.ColumnSpan)) ||
				new Range(cell.Column, cell.Column + cell.ColumnSpan).IsOverlappedBy(new Range(possibleNeighbourCell.Column, possibleNeighbourCell.Column + possibleNeighbourCell.ColumnSpan)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsCellNeighbourOnRight(StatsTableCellViewModel cell, StatsTableCellViewModel possibleNeighbourCell)
		{
			// This mirrors the left test: this cell's column plus its span must equal the
			// candidate's column.
			return cell.Column + cell.ColumnSpan == possibleNeighbourCell.Column &&
				(new Range(cell.Row, cell.Row + cell.RowSpan).Overlaps(new Range(possibleNeighbourCell.Row, possibleNeighbourCell.Row + possibleNeighbourCell.RowSpan)) ||
				new Range(cell.Row, cell.Row + cell.RowSpan).IsOverlappedBy(new Range(possibleNeighbourCell.Row, possibleNeighbourCell.Row + possibleNeighbourCell.RowSpan)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool IsCellNeighbourOnBottom(StatsTableCellViewModel cell, StatsTableCellViewModel possibleNeighbourCell)
		{
			// This mirrors the top test: this cell's row plus its span must equal the candidate's
			// row.
			return cell.Row + cell.RowSpan == possibleNeighbourCell.Row &&
				(new Range(cell.Column, cell.Column + cell.ColumnSpan).Overlaps(new Range(possibleNeighbourCell.Column, possibleNeighbourCell.Column + possibleNeighbourCell.ColumnSpan)) ||
				new Range(cell.Column, cell.Column + cell.ColumnSpan).IsOverlappedBy(new Range(possibleNeighbourCell.Column, possibleNeighbourCell.Column + possibleNeighbourCell.ColumnSpan)));
		}
	}
}
