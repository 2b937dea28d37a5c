/*
 * Ties a stat page item that holds a preflop diagram to that diagram's view model. When the item
 * is resized, its width is snapped to the nearest allowed diagram size, and the view model's size
 * follows.
 */
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Config;
using ZenreVex.DataView;

using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public class PreflopDiagramPageItemViewModel : StatPageItemViewModel
    {
        private readonly PreflopDiagramViewModel viewModel;
        private readonly UndoRedoManager undoRedoManager;

        public PreflopDiagramPageItemViewModel(StatPageItem model, PreflopDiagramViewModel viewModel, UndoRedoManager undoRedoManager, object parent = null) : base(model, viewModel, undoRedoManager, parent)
        {
            this.viewModel = viewModel;
            this.undoRedoManager = undoRedoManager;
        }

        public override void Shift(DeltaSize delta)
        {
            base.Shift(delta);
            // Snapping uses width only, since a diagram size is described by a single edge.
            var size = PreflopDiagramAllowedSizes.GetNearestSize(Bounds.Width);
            // Only pushing a different size avoids redundant property notifications and config
            // writes on every small shift.
            if (size.Id != viewModel.SizeId)
            {
                viewModel.SetSize(size);
            }
        }
    }
}
