/*
 * Moves and resizes a stats table on the HUD editor canvas, with undo. A resize does not stretch
 * the grid itself: the size change becomes a padding change spread over the table's cells, and
 * cells holding a postflop diagram keep their padding. CanShift runs the same padding calculation
 * and rejects a resize that would leave any such cell's padding failing IsPositive, so callers
 * should ask it before Shift.
 */
using System.Linq;
using System.Windows;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using Common;

using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public class StatsTablePageItemViewModel : StatPageItemViewModel
    {
        private readonly StatsTableViewModel statsTable;
        private readonly UndoRedoManager undoRedo;

        private UndoTransaction undoTransaction;

        public StatsTablePageItemViewModel(StatPageItem model, StatsTableViewModel statsTable, UndoRedoManager undoRedo, object parent = null) : base(model, statsTable, undoRedo, parent)
        {
            this.statsTable = statsTable;
            this.undoRedo = undoRedo;
        }

        public override bool CanShift(DeltaSize delta)
        {
            if (!delta.Width.IsAlmostZero() || !delta.Height.IsAlmostZero())
            {
                var deltaPadding = CalculateDeltaPadding(delta, statsTable.ColumnsCount, statsTable.RowsCount);
                return statsTable.Cells.Where(x => !(x.Content is PostflopDiagramCellContentViewModel)).
                    All(x => x.Padding.Shift(deltaPadding).IsPositive());
            }

            return true;
        }

        public override void Shift(DeltaSize delta)
        {
            // The inverse shift is recorded before anything changes, so undo replays Shift with
            // the negated delta and reverses the move, the padding and the size together.
            undoRedo.Push(x => x.Shift(delta.GetMultiplied(-1)), this, "");

            Bounds.X += delta.X;
            Bounds.Y += delta.Y;

            if (!delta.Width.IsAlmostZero() || !delta.Height.IsAlmostZero())
            {
                var deltaPadding = CalculateDeltaPadding(delta, statsTable.ColumnsCount, statsTable.RowsCount);
                statsTable.Cells.Where(x => !(x.Content is PostflopDiagramCellContentViewModel)).
                    ForEach(x => x.Padding = x.Padding.Shift(deltaPadding));

                // A NaN width or height is left unchanged, so on that axis only the cell padding
                // takes the resize.
                if (!double.IsNaN(Bounds.Width))
                    Bounds.Width += delta.Width;
                if (!double.IsNaN(Bounds.Height))
                    Bounds.Height += delta.Height;
            }

            Bounds.X = Bounds.X.Rounded();
            Bounds.Y = Bounds.Y.Rounded();
        }

        /// <summary>
        /// A width change goes to the third Thickness slot when X is unchanged, meaning the right
        /// edge was dragged, and to the first otherwise; height goes to the fourth or second slot
        /// the same way. Example: width +30 with X unchanged over 3 columns gives each cell 30 / 3
        /// = 10 more padding on that side.
        /// </summary>
        private Thickness CalculateDeltaPadding(DeltaSize delta, int columnsCount, int rowsCount)
        {
            var result = new Thickness();
            if (!delta.Width.IsAlmostZero())
            {
                if (delta.X.IsAlmostZero())
                    result = result.Shift(0, 0, delta.Width, 0);
                else
                    result = result.Shift(delta.Width, 0, 0, 0);
            }
            if (!delta.Height.IsAlmostZero())
            {
                if (delta.Y.IsAlmostZero())
                    result = result.Shift(0, 0, 0, delta.Height);
                else
                    result = result.Shift(0, delta.Height, 0, 0);
            }
            return result.Divide(columnsCount, rowsCount, columnsCount, rowsCount);
        }
    }
}
