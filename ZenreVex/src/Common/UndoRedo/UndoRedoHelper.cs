using Common;
using Common.ObjectCopier;

namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    public static class UndoRedoHelper
    {
        /// <summary>Gives the view model a new model as one undo step: undo gives back a copy of the old model, and redo the new one.</summary>
        public static void SetModel<T>(ViewModelBase<T> viewModel, T model, UndoRedoManager undoRedoManager, IObjectCopier copier)
        {
            var old = copier.Clone(viewModel.GetModel());
            viewModel.SetModel(model);
            undoRedoManager?.Push(x => SetModel(x, old, undoRedoManager, copier), viewModel);
        }
    }
}
