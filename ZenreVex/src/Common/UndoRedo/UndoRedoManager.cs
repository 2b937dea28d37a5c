using System;
using System.Collections.Generic;

namespace ZenreVex.Common.UndoRedo.Zenmenia
{
    /// <summary>
    /// An undo step: replays its action on the target it was pushed with.
    /// </summary>
    public class UndoRedoOperation<T>
    {
        private readonly Action<T, object> action;

        public UndoRedoOperation(Action<T> action) : this((x, p) => action(x)) { }

        public UndoRedoOperation(Action<T, object> action)
        {
            this.action = action;
        }

        public void Execute(T target, object parameter)
        {
            action(target, parameter);
        }
    }

    /// <summary>
    /// Groups every push between its start and end into one undo step.
    /// </summary>
    public class UndoTransaction : IDisposable
    {
        private readonly UndoRedoManager manager;
        internal readonly List<Action> Actions = new List<Action>();

        public string Name { get; }

        public UndoTransaction(string name = "")
        {
            Name = name;
        }

        public UndoTransaction(UndoRedoManager manager, string name = "") : this(name)
        {
            this.manager = manager;
            manager?.StartTransaction(this);
        }

        public void Dispose()
        {
            manager?.EndTransaction(this);
        }
    }

    /// <summary>
    /// Undo and redo stacks. A push made while undoing lands on the redo stack, one made while
    /// redoing on the undo stack; any other push clears the redo stack.
    /// </summary>
    public class UndoRedoManager
    {
        private readonly Stack<UndoTransaction> undoSteps = new Stack<UndoTransaction>();
        private readonly Stack<UndoTransaction> redoSteps = new Stack<UndoTransaction>();
        private readonly Stack<UndoTransaction> openTransactions = new Stack<UndoTransaction>();
        private bool isUndoing;
        private bool isRedoing;

        public bool HasUndoOperations => undoSteps.Count > 0;

        public bool HasRedoOperations => redoSteps.Count > 0;

        public void Push<T>(UndoRedoOperation<T> operation, T target, string name = "")
        {
            Add(() => operation.Execute(target, this), name);
        }

        public void Push<T>(Action<T> action, T target, string name = "")
        {
            Add(() => action(target), name);
        }

        public void Push<T>(Action<T, object> action, T target, string name = "")
        {
            Add(() => action(target, this), name);
        }

        public void StartTransaction(UndoTransaction transaction)
        {
            openTransactions.Push(transaction);
        }

        public void EndTransaction(UndoTransaction transaction)
        {
            if (openTransactions.Count == 0 || openTransactions.Peek() != transaction)
                return;
            openTransactions.Pop();
            if (transaction.Actions.Count == 0)
                return;
            if (openTransactions.Count > 0)
                openTransactions.Peek().Actions.AddRange(transaction.Actions);
            else
                Store(transaction);
        }

        public void Undo()
        {
            if (HasUndoOperations)
                Replay(undoSteps.Pop(), true);
        }

        public void Redo()
        {
            if (HasRedoOperations)
                Replay(redoSteps.Pop(), false);
        }

        private void Add(Action action, string name)
        {
            if (openTransactions.Count > 0)
            {
                openTransactions.Peek().Actions.Add(action);
                return;
            }
            var step = new UndoTransaction(name);
            step.Actions.Add(action);
            Store(step);
        }

        private void Store(UndoTransaction step)
        {
            if (isUndoing)
                redoSteps.Push(step);
            else
            {
                if (!isRedoing)
                    redoSteps.Clear();
                undoSteps.Push(step);
            }
        }

        private void Replay(UndoTransaction step, bool undo)
        {
            isUndoing = undo;
            isRedoing = !undo;
            var inverse = new UndoTransaction(this, step.Name);
            try
            {
                for (int i = step.Actions.Count - 1; i >= 0; i--)
                    step.Actions[i]();
            }
            finally
            {
                inverse.Dispose();
                isUndoing = isRedoing = false;
            }
        }
    }
}
