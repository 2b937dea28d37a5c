namespace ZenreVex.Common.UndoRedo.Sujan
{
    // The second name the code uses for the undo stack: the same implementation.
    public class UndoRedoManager : Zenmenia.UndoRedoManager { }

    public class UndoRedoOperation<T> : Zenmenia.UndoRedoOperation<T>
    {
        public UndoRedoOperation(System.Action<T> action) : base(action) { }
    }

    public class UndoTransaction : Zenmenia.UndoTransaction
    {
        public UndoTransaction(Zenmenia.UndoRedoManager manager, string name = "") : base(manager, name) { }
    }
}
