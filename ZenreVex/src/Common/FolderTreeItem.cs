using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common.SearchDialog;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.Common
{
	public partial class FolderTreeItem : ObservableObject, ITreeItem, ISelectable, IHasParent, IExpandable, ISearchableItemsProvider, ISearchableFolder, IDataErrorInfo
	{
		[CompareIgnore] public readonly UndoRedoManager UndoRedoManager;

		private bool _isSelected;
		private bool _isInEditMode;
		private string _folderName;
		private bool _isExpanded;
		private bool _hasSearchHitedItems;

		/// <summary>
		///     Список сущностей в папке
		/// </summary>
		public FolderTreeItem(string folderName, FolderTreeItem parentFolder, UndoRedoManager undoRedoManager, ITreeObserver observer)
		{
			UndoRedoManager = undoRedoManager;
			ParentFolder = parentFolder;
			Observer = observer;
			Children = new ObservableCollection<ITreeItem>();
			// A root keeps the folder it is given (PathsProvider's relative dir, with its separator); names of folders in it are checked.
			if (parentFolder == null) _folderName = folderName; else FolderName = folderName;
			InitCommands();
		}

		public ObservableCollection<ITreeItem> Children { get; set; }

		/// <summary>
		///     Родительская папка
		/// </summary>
		public FolderTreeItem ParentFolder { get; set; }

		/// <summary>
		///     Тот кто следит за изменениями внутри дерева папок
		/// </summary>
		[CompareIgnore]
		public ITreeObserver Observer { set; get; }

		[CompareIgnore]
		public bool IsSelected
		{
			get => _isSelected;

			set
			{
				_isSelected = value;
				RaisePropertyChanged(nameof(IsSelected));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Select(bool toSelect = true)
		{
			IsSelected = toSelect;
		}

		[CompareIgnore]
		public bool IsInEditMode
		{
			get => _isInEditMode;

			set
			{
				_isInEditMode = value;
				RaisePropertyChanged(nameof(IsInEditMode));
			}
		}

		public string FolderName
		{
			get => _folderName;

			set
			{
				// A name already used by a sibling folder, compared case-insensitively, is dropped
				// without any error; the binding then shows the error through the IDataErrorInfo
				// indexer.
				if (IsFolderWithTheSameNameExists(value))
				{
					return;
				}

				// Проверяем, что имя папки корректное
				if (!DirectoryHelper.VerifyFolderName(value))
				{
					return;
				}

				// сохраняем имя до того, как оно поменяется
				var oldValueBuf = _folderName;

				// Only a real change between two non-null names counts as a rename, so the first
				// assignment from the constructor pushes no undo step and notifies no observer.
				var isRenamed = _folderName != null && value != null && value != _folderName;

				_folderName = value;

				// The observer hears only renames made from the edit box; renames from undo or
				// code run with IsInEditMode false and stay silent.
				if (isRenamed && IsInEditMode)
				{
					Observer.OnFolderRenamed(this, oldValueBuf);
				}

				if (isRenamed && oldValueBuf != null)
				{
					// Undo sets the old name back through this same setter, so it is checked again
					// and pushes its own reverse step, which acts as the redo.
					UndoRedoManager.Push(
						new UndoRedoOperation<FolderTreeItem>(x => { x.FolderName = oldValueBuf; }), this,
						"Rename Folder");
				}

				RaisePropertyChanged(nameof(FolderName));
			}
		}

		[CompareIgnore]
		public bool IsExpanded
		{
			get => _isExpanded;

			set
			{
				_isExpanded = value;
				RaisePropertyChanged(nameof(IsExpanded));
			}
		}

		/// <summary>
		///     Родительская сущность
		/// </summary>
		public object Parent
		{
			get => ParentFolder;
			set => ParentFolder = (FolderTreeItem) value;
		}

		/// <summary>
		///     Возвращает true, если папка имеет дочерние элементы, попадающе под условия поиска
		/// </summary>
		public bool HasSearchHitedItems
		{
			get => _hasSearchHitedItems;
			set
			{
				_hasSearchHitedItems = value;
				RaisePropertyChanged(nameof(HasSearchHitedItems));
			}
		}

		/// <summary>
		///     Команда для вставки элементов
		/// </summary>
		public System.Windows.Input.ICommand PasteCommand { get; set; }

		/// <summary>
		///     Команда переименования папки
		/// </summary>
		public System.Windows.Input.ICommand RenameCommand { get; set; }

		private void InitCommands()
		{
			PasteCommand = new RelayCommand(PasteExecute, PasteCanExecute);

			RenameCommand = new RelayCommand(RenameExecute);
		}

		private void PasteExecute()
		{
			// One transaction groups every move of the paste, so a single undo brings all pasted
			// items back.
			using (new UndoTransaction(UndoRedoManager, "FolderTreeItem.PasteExecute"))
			{
				var data = Buffer.GetData<List<ITreeItem>>();
				if (data == null || data.Count == 0)
				{
					return;
				}

				MoveItems(data);

				IsExpanded = true;
			}
		}

		private bool PasteCanExecute()
		{
			// проверяем что у нас есть нужный объект в буфере
			List<ITreeItem> items = Buffer.GetData<List<ITreeItem>>();
			if (items == null)
			{
				return false;
			}

			// если в буфере пусто, то вставлять не нужно
			if (items.Count == 0)
			{
				return false;
			}

			// если вставка происходит не в рамках одной таблицы, то вставлять не нужно
			if (this.GetRootFolder() != items.First().GetRootFolder())
			{
				return false;
			}

			// но, если мы вставляем папку внутрь этой же папки или здесь уже есть папка с таким именем, то вставлять не нужно
			if (items.Any(x => x.ParentFolder == this || x == this ||
			                   x is FolderTreeItem outer && outer.Contains(this) ||
			                   x is FolderTreeItem folder && GetChildFolders().Any(y =>
				                   string.Equals(y.FolderName, folder.FolderName, StringComparison.OrdinalIgnoreCase))))
			{
				return false;
			}

			// все остальные проверки, должны быть уже сделаны в том месте, где элемент помещали в буфер
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void MoveItems(List<ITreeItem> items, bool toPushUndo = true, bool toNotifyObserver = true)
		{
			if (items == null || items.Count == 0)
			{
				return;
			}

			using (new UndoTransaction(UndoRedoManager, "MoveItems"))
			{
				foreach (var item in items)
				{
					MoveItem(item, toPushUndo, toNotifyObserver);
				}
			}
		}

		/// <summary>
		/// Перемещает объект вутри дерева папок
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void MoveItem(ITreeItem item, bool toPushUndo = true, bool toNotifyObserver = true, int insertionIndex = 0)
		{
			// The item must already have a parent folder; a detached item makes this throw.
			var originFolder = item.ParentFolder;

			// получим прежний индекс этого элемента, чтобы можно было отменить действие и вернуть его на прежнее место
			var insertionIndexBuf = originFolder.Children.IndexOf(item);

			if (toPushUndo)
			{
				// The undo step is a move back, which pushes its own reverse move when run; this
				// makes redo possible.
				UndoRedoManager.Push(
					new UndoRedoOperation<FolderTreeItem>(x => { originFolder.MoveItem(item, true, true, insertionIndexBuf); }),
					this, "MoveBack to " + originFolder.FolderName);
			}

			// Removal and insertion push no undo steps of their own, because the single move-back
			// step above already covers both.
			item.ParentFolder.RemoveItem(item, false);

			// The default index of 0 puts moved items at the top of the folder, so moving a list
			// one by one reverses its order.
			InsertItem(insertionIndex, item, false);

			if (toNotifyObserver)
			{
				Observer.OnItemMoved(item, originFolder, this);
			}
		}

		/// <summary>
		/// Возвращает путь к папке относительно корня
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual string GetPartialPath()
		{
			return FolderName;
		}

		/// <summary>
		/// Возвращает полный путь папки начиная с корня.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual string GetFullPath()
		{
			// The root gives a leading separator, so a root named "A" with child "B" yields
			// "\A\B".
			return ParentFolder?.GetFullPath() + @"\" + FolderName;
		}

		/// <summary>
		///     Возвращает коллекцию всех дочерних сущнпстей, включая дочерние папки и их дочерние сущности
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<ITreeItem> GetAllChildren()
		{
			foreach (var item in Children)
			{
				yield return item;

				if (item is FolderTreeItem childFolder)
				{
					foreach (var child in childFolder.GetAllChildren())
					{
						yield return child;
					}
				}
			}
		}

		/// <summary>
		///     Возвращает коллекцию всех выделенных дочерних сущностей, близких к корню (c учетом того, 
		///		что папка занимает столько же места, сколько и ее дочерние сущности)
		///     скрытые папками дочерние сущности, не попадают в результирующую коллекцию
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<ITreeItem> GetAllVisibileSelection()
		{
			// A collapsed folder yields nothing, not even its selected children, because they
			// cannot be seen.
			if (IsExpanded)
			{
				// Selected direct children come first, then the selection found inside each
				// subfolder, so a selected folder and selected items inside it can both be
				// returned.
				foreach (var item in Children.Where(x => x.IsSelected))
				{
					yield return item;
				}

				foreach (var item in Children.OfType<FolderTreeItem>()) 
				{
					foreach (var child in item.GetAllVisibileSelection())
					{
						yield return child;
					}
				}
			}
		}

		/// <summary>
		///     Возвращает коллекцию всех видимых в режиме поиска сущности в данной папке
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<ITreeItem> GetAllVisibleSelectionInSearchMode()
		{
			// Only folders that hold search hits are walked; folders without hits are hidden while
			// searching.
			if (HasSearchHitedItems)
			{
				foreach (var item in Children.OfType<ISearchableItem>()
					.Where(x => x.HitsSearchCriteria).Cast<ITreeItem>().Where(x => x.IsSelected))
				{
					yield return item;
				}

				foreach (var folder in GetChildFolders()
					.Where(x => x.IsSelected && x.HasSearchHitedItems))
				{
					yield return folder;
				}

				foreach (var item in Children.OfType<FolderTreeItem>()
					.Where(x => x.HasSearchHitedItems))
				{
					foreach (var child in item.GetAllVisibleSelectionInSearchMode())
					{
						yield return child;
					}
				}
			}
		}

		/// <summary>
		/// Возвращает коллекцию дочерних сущностей в отсортированном по алфавиту порядке,
		/// учитывая то, что сперва идут папки
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<ITreeItem> GetAllVisibleChildrenSorted()
		{
			// собираем папки
			var childFolders = GetChildFolders().Cast<ITreeItem>().ToList();
			if (childFolders.Count > 0)
			{
				// Folders come before plain items and each group is sorted by itself; the content
				// of an expanded folder follows straight after it.
				childFolders.Sort(new TreeItemsSortComparer());

				foreach (var item in childFolders)
				{
					yield return item;

					var childFolder = (FolderTreeItem) item;
					if (!childFolder.IsExpanded)
					{
						continue;
					}

					// рекурсивно добавляем его дочерние сущности
					foreach (var innerChild in childFolder.GetAllVisibleChildrenSorted())
					{
						yield return innerChild;
					}
				}
			}

			// берем сущности, которые есть в этой папке
			var children = GetChildrenExceptFolders().ToList();
			if (children.Count == 0)
			{
				yield break;
			}

			children.Sort(new TreeItemsSortComparer());

			foreach (var child in children)
			{
				yield return child;
			}
		}

        /// <summary>
        ///     Возвращает коллекцию дочерних сущностей (без учета дочерних папок), исключая при этом папки
        /// </summary>
        public IEnumerable<ITreeItem> GetChildrenExceptFolders()
		{
			return Children.Where(x => !(x is FolderTreeItem));
		}

		/// <summary>
		///     Добавляет элемент в конец списка
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void AddItem(ITreeItem item, bool toPushUndo = true)
		{
			InsertItem(Children.Count, item, toPushUndo);
		}

		/// <summary>
		///     Вставляет элемент по указанному индексу
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void InsertItem(int index, ITreeItem item, bool toPushUndo = true)
		{
			// Cloned or detached trees may have no manager, and then the insert is simply not
			// recorded.
			if (UndoRedoManager != null && toPushUndo)
			{
				// Undo removes the item and pushes the reverse insert in turn.
				UndoRedoManager.Push(new UndoRedoOperation<FolderTreeItem>(x => { x.RemoveItem(item, true); }),
					this, "FolderTreeItem.RemoveItem");
			}

			// The parent is set before the insert so that collection-change handlers already see
			// the new parent.
			item.ParentFolder = this;
			Children.Insert(index, item);
		}

		/// <summary>
		///     Удаляет элемент из списка, если элемент есть в коллекции
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RemoveItemIfExists(ITreeItem item, bool toPushUndo)
		{
			// если элемент есть в папке, то удаляем
			if (Children.Contains(item))
			{
				RemoveItem(item, toPushUndo);
			}
		}

		/// <summary>
		///     Удаляет элемент из списка
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool RemoveItem(ITreeItem item, bool toPushUndo = true)
		{				
			var index = Children.IndexOf(item);
			if (index < 0)
			{
				return false;			
			}

			if (UndoRedoManager != null && toPushUndo)
			{
				// The captured index puts the item back where it was; for example, removing index
				// 2 of five children reinserts it at 2.
				UndoRedoManager.Push(new UndoRedoOperation<FolderTreeItem>(x => { x.InsertItem(index, item, true); }),
					this, "FolderTreeItem.AddItem");
			}

			Children.Remove(item);
		
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UnselectAll()
		{
			GetAllChildren().ForEach(x => x.Select(false));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<ITreeItem> GetAllSelectedChildren()
		{
			return GetAllChildren().Where(x => x.IsSelected);
		}

		/// <summary>
		///     Метод, проверяющий, вложен ли дочерний элемент в эту папку, доэтого проверяя, существует ли этот элемент в
		///     принципе в этой папке
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Contains(ITreeItem item, bool toIncludeSubFolders = true)
		{
			return Contains(x => x == item, toIncludeSubFolders);
		}

		/// <summary>
		///     Метод, проверяющий, вложен ли дочерний элемент в эту папку, доэтого проверяя, существует ли этот элемент в
		///     принципе в этой папке
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Contains(Func<ITreeItem, bool> predicate, bool toIncludeSubFolders = true)
		{
			if (Children.Any(predicate))
			{
				return true;
			}

			// The recursive call always searches subfolders, whatever the caller passed in.
			return toIncludeSubFolders && GetChildFolders().Any(x => x.Contains(predicate));
		}


		/// <summary>
		///     Возвращает первую дочернюю сущность, удовлетворяющую условию, или null
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ITreeItem GetTreeItem(Func<ITreeItem, bool> predicate)
		{
			return GetAllChildren().FirstOrDefault(predicate);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<FolderTreeItem> GetChildFolders()
		{
			return Children.OfType<FolderTreeItem>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool CanReceive(ITreeItem item)
		{
			if (item is FolderTreeItem)
			{
				// A folder is refused when it is this folder, holds this folder, is already a direct
				// child, or shares a name with a child folder ignoring case.
				return item != this && !Contains(item, false) && !((FolderTreeItem) item).Contains(this) &&
				       GetChildFolders().All(x =>
					       !string.Equals(x.FolderName, ((FolderTreeItem) item).FolderName,
						       StringComparison.OrdinalIgnoreCase));
			}

			return !Contains(item, false);
		}

		/// <summary>
		///     Перемещает принятый объект в эту папку
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Receive(ITreeItem item)
		{
			using (new UndoTransaction(UndoRedoManager, "ReceiveItem"))
			{
				// The removal and the add each push their own undo step; the transaction joins
				// them into one.
				item.ParentFolder.RemoveItem(item);
				AddItem(item);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool CanReceive(List<ITreeItem> items)
		{
			// All items must pass, and no folder in the list may hold another item of the list, so
			// a parent and its own child are never moved together.
			return items.All(CanReceive) && CanMoveItems(items);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Receive(List<ITreeItem> items)
		{
			using (new UndoTransaction(UndoRedoManager, "ReceiveTreeItems"))
			{
				items.ForEach(Receive);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool CanMoveItems(List<ITreeItem> items)
		{
			// An empty list counts as not movable, so an empty drag is refused.
			if (items.Count == 0)
			{
				return false;
			}

			foreach (var folder in items.OfType<FolderTreeItem>())
			{
				foreach (var otherItem in items.NotEqual(folder))
				{
					if (folder.Contains(otherItem))
					{
						return false;
					}
				}
			}

			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<ISearchableItem> GetSearchableItems()
		{
			return GetAllChildren().OfType<ISearchableItem>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<ISearchableFolder> GetChildSearhableFolders()
		{
			return Children.OfType<ISearchableFolder>();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IEnumerable<ISearchableItem> GetChildSearchableItems()
		{
			return Children.OfType<ISearchableItem>();
		}

		private bool IsFolderWithTheSameNameExists(string folderName)
		{
			// A root folder has no siblings, so any name counts as unique there.
			return ParentFolder?.GetChildFolders().Any(folder =>
				folder != this && string.Equals(folder.FolderName, folderName, StringComparison.OrdinalIgnoreCase)) ??
			       false;
		}

		#region IDataErrorInfo

		[CompareIgnore]
		public string this[string columnName]
		{
			get
			{
				// Reports the clash that the FolderName setter refused to accept.
				if (columnName == nameof(FolderName) && ParentFolder != null && IsFolderWithTheSameNameExists(FolderName))
				{
					return global::ZenreVex.Properties.Common.FolderWithSameNameExists;
				}

				return null;
			}
		}

		public string Error => string.Empty;

		#endregion

		/// <summary>
		///     Returns an object containing the data to drag.
		/// </summary>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual object GetDragData()
		{
			// Dragging one folder drags the whole visible selection of the tree, read from the
			// root, not just this folder.
			return this.GetRootFolder().GetAllVisibileSelection().ToList();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			return GetFullPath();
		}

		/// <summary>
		///     Находит папку по ее полному пути или null, если папка с таким путем не существует
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FolderTreeItem FindFolder(string folderFullPath)
		{
			// если пути совпали
			if (GetFullPath() == folderFullPath)
			{
				return this;
			}

			// поиск по всем папкам
			foreach (var folder in GetChildFolders())
			{
				var foldePathResult = folder.FindFolder(folderFullPath);
				if (foldePathResult != null)
				{
					return foldePathResult;
				}
			}

			return null;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnDeleted()
		{
			// A copy of the children is walked, because the handlers of a deleted child may change
			// this collection.
			Children.ToList().ForEach(x => x.OnDeleted());

			// Children are reported before their folder, so the folder goes last.
			Observer.OnFolderDeleted(this);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ITreeItem Clone(UndoRedoManager undoRedoManager, FolderTreeItem parentFolder, ITreeObserver observer)
		{
			// A clone always has a parent; a root folder cannot be cloned this way.
			if (parentFolder == null)
			{
				throw new ArgumentNullException(nameof(parentFolder));
			}

			var clonedFolder = new FolderTreeItem(FolderName, parentFolder, undoRedoManager, observer);

			// The cloned children are added with no undo steps, so cloning cannot be undone step
			// by step.
			Children.ForEach(x => clonedFolder.AddItem(
					x.Clone(undoRedoManager, clonedFolder, observer)
					, false));

			return clonedFolder;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RenameExecute()
		{
			IsInEditMode = true;
		}
	}
}
