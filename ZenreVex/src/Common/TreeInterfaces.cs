using System.Collections.Generic;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.Common
{
	/// <summary>
	/// A folder or entity in an entity folder tree.
	/// </summary>
	public interface ITreeItem : ISelectable
	{
		FolderTreeItem ParentFolder { get; set; }

		void Select(bool toSelect = true);

		string GetPartialPath();

		void OnDeleted();

		ITreeItem Clone(UndoRedoManager undoRedoManager, FolderTreeItem parentFolder, ITreeObserver observer);

		object GetDragData();
	}

	/// <summary>
	/// Told of every change made to a tree, to mirror it to other trees or to disk.
	/// </summary>
	public interface ITreeObserver
	{
		void OnItemMoved(ITreeItem treeItem, FolderTreeItem origin, FolderTreeItem destination);

		void OnFolderDeleted(FolderTreeItem folder);

		void OnFolderCreated(FolderTreeItem folder);

		void OnFolderRenamed(FolderTreeItem folder, string previousFolderName);
	}

	/// <summary>
	/// Passes each tree change on to several observers in turn.
	/// </summary>
	public class TreeItemObserverProxy : ITreeObserver
	{
		private readonly ITreeObserver[] observers;

		public TreeItemObserverProxy(params ITreeObserver[] observers)
		{
			this.observers = observers;
		}

		public void OnItemMoved(ITreeItem treeItem, FolderTreeItem origin, FolderTreeItem destination)
		{
			foreach (var observer in observers)
				observer?.OnItemMoved(treeItem, origin, destination);
		}

		public void OnFolderDeleted(FolderTreeItem folder)
		{
			foreach (var observer in observers)
				observer?.OnFolderDeleted(folder);
		}

		public void OnFolderCreated(FolderTreeItem folder)
		{
			foreach (var observer in observers)
				observer?.OnFolderCreated(folder);
		}

		public void OnFolderRenamed(FolderTreeItem folder, string previousFolderName)
		{
			foreach (var observer in observers)
				observer?.OnFolderRenamed(folder, previousFolderName);
		}
	}

	public interface ISelectable
	{
		bool IsSelected { get; set; }
	}

	public interface ISelectable<T> : ISelectable
	{
		event System.Action<T> Selected;
	}

	public interface ISelectionScope
	{
		void OnSelectionInitiated(SelectionInitiatedArgs e);
	}

	public interface IExpandable
	{
		bool IsExpanded { get; set; }
	}

	public interface IUndoRedoScope
	{
		UndoRedoManager UndoRedoManager { get; }
	}
}
