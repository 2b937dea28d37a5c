/*
 * Wraps one MultiEntity of type T as a node in a folder tree and copies its name, lock state and
 * pack name into observable properties for binding. The parent folder sets the entity's directory:
 * assigning ParentFolder writes the folder's full path into Entity.PathDirectory. Selection,
 * deletion and drag operations reach the tree's root folder through TreeHelper.GetRootFolder.
 * Deletion and undeletion each push the other onto the shared undo/redo manager, so repeated undo
 * and redo alternate between them. Cloning and editing use services from Workflow.Get, and editing
 * depends on the root folder's EditEntityInSeparateEditor flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Common;
using KellermanSoftware.CompareNetObjects;

namespace ZenreVex.Common
{
    /// <summary>
    /// MultiEntityTreeItem
    /// </summary>
    public class MultiEntityTreeItem<T> : ObservableObject, ITreeItem, ISelectable, IHasParent, IDragSource, SearchDialog.ISearchableItem where T : MultiEntity, new()
    {
		#region Fields

		/// <summary>
		/// The folder that owns this node, kept in step with Entity.PathDirectory by the
		/// ParentFolder setter.
		/// </summary>
		private FolderTreeItem _ParentFolder;

		/// <summary>
		/// The undo/redo manager that OnDeleted and OnDeletedUndo push onto; it is left out of
		/// CompareNetObjects comparisons.
		/// </summary>
		[CompareIgnore]
		private UndoRedo.Zenmenia.UndoRedoManager UndoRedoManager;

		private T _Entity;
		/// <summary>
		/// The edit permission is read from the root folder's EditEntityInSeparateEditor flag on
		/// first use and then cached, so later changes to that flag are not seen by this item.
		/// </summary>
		private Lazy<bool> canEdit;

		private bool _IsSelected;
		private string _Name;
		private bool _HitsSearchCriteria;
		private int _SearchPriority;
		private bool _IsLocked;
		private string _PackName;

		#endregion Fields

		#region Constructor

		/// <summary>
		/// Инициализирует новый экземпляр класса Common.MultiEntityTreeItem.
		/// </summary>
		public MultiEntityTreeItem(T entity, FolderTreeItem parentFolder, UndoRedo.Zenmenia.UndoRedoManager undoRedoManager)
		{
			UndoRedoManager = undoRedoManager;
			Entity = entity;
			// Name, IsLocked and PackName are copied once here, so later changes on the entity do
			// not show through these properties.
			Name = entity.Name;
			IsLocked = entity.IsLocked;
			PackName = entity.PackName;
			// Setting the parent rewrites Entity.PathDirectory, so it follows the Entity assignment.
			ParentFolder = parentFolder;

			// The lambda runs only on first evaluation, after construction, when the parent chain
			// already exists; the root folder must be a MultiEntityRootFolder<T> for the cast to
			// succeed.
			canEdit = new Lazy<bool>(() => TreeHelper.GetRootFolder(this).Cast<MultiEntityRootFolder<T>>().EditEntityInSeparateEditor);

			CloneCommand = new RelayCommand(Clone);
			EditCommand = new RelayCommand(Edit, () => canEdit.Value);
		}
		#endregion

		public T Entity
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return _Entity; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { _Entity = value; }
		}

		#region Public methods
		[MethodImpl(MethodImplOptions.NoInlining)]
		public string GetPartialPath()
        {
            // The partial path is only the entity's file name, and ToString adds the parent
            // folder's path in front of it.
            return Entity.GetFileName();
        }
        #endregion

        #region Properties
        public FolderTreeItem ParentFolder
        {
            get
            {
                return _ParentFolder;
            }
            set
            {
                _ParentFolder = value;

                // A null parent leaves PathDirectory as it was, so detaching a node does not clear
                // the entity's directory.
                if (value != null)
                {
                    Entity.PathDirectory = value.GetFullPath();
                }
            }
        }

        [CompareIgnore]
        public bool IsSelected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _IsSelected;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _IsSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

		public string SearchableText { [MethodImpl(MethodImplOptions.NoInlining)] get { return Name; } }

		public bool HitsSearchCriteria
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _HitsSearchCriteria;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Equal values return early without a change notification, whereas IsSelected,
                // Name, IsLocked and PackName notify on every assignment.
                if (_HitsSearchCriteria == value)
                    return;

                _HitsSearchCriteria = value;

                RaisePropertyChanged(nameof(HitsSearchCriteria));
            }
        }

		public int SearchPriority
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _SearchPriority;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (_SearchPriority == value)
                    return;

                _SearchPriority = value;

                RaisePropertyChanged(nameof(SearchPriority));
            }
        }

        public bool IsLocked
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _IsLocked;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _IsLocked = value;

                RaisePropertyChanged(nameof(IsLocked));
            }
        }

        public string PackName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return _PackName;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _PackName = value;
                RaisePropertyChanged(nameof(PackName));
            }
        }

		public object Parent
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return ParentFolder;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// The cast throws InvalidCastException for any object that is not a
				// FolderTreeItem, while null passes through to the ParentFolder setter.
				ParentFolder = (FolderTreeItem)value;
			}
		}
		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Select(bool toSelect = true)
        {
            // The node's own flag is set first, and then the root folder is told so that its
            // selection tracking matches.
            IsSelected = toSelect;
            if (toSelect)
                TreeHelper.GetRootFolder(this).Select(this);
            else
                TreeHelper.GetRootFolder(this).Unselect(this);
        }

		/// <summary>
		/// Called when the item were deleted (pushes Undo/Redo and removes it from the collection)
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnDeleted()
        {
            // The undo action is registered before the entity leaves the repository, and undoing
            // it calls OnDeletedUndo, which registers OnDeleted in turn.
            UndoRedoManager.Push(item => OnDeletedUndo(), this, "");
            Workflow.Get<Repository<T>>().RemoveAndDeleteObject(Entity);
		}

		#region ITreeItem methods

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ITreeItem Clone(UndoRedo.Zenmenia.UndoRedoManager undoRedoManager, FolderTreeItem parentFolder, ITreeObserver observer)
        {
            // Only parentFolder is checked, and the new node receives the same Entity reference,
            // so its constructor rewrites PathDirectory on the shared entity to the new parent's
            // path.
            if (parentFolder == null)
                throw new ArgumentNullException(nameof(parentFolder));

            return new MultiEntityTreeItem<T>(Entity, parentFolder, UndoRedoManager);
        }

        /// <summary>
        /// Called when the item were undeleted (pushes Undo/Redo and adds it to collection)
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnDeletedUndo()
        {
            UndoRedoManager.Push(item => OnDeleted(), this, "");

            // Add to the Repository
            Workflow.Get<Repository<T>>().AddObjectIfNotExists(Entity);

            // The entity is saved after it is put back into the repository, so that its data is
            // written out again after the deletion.
            Entity.SaveEntity();
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<object> GetDragDatas()
        {
            var result = new List<object>();
            // The drag payload has two elements: this node first, then a list of every visible
            // selected item taken from the root folder at this moment.
            result.Add(this);
            result.Add(TreeHelper.GetRootFolder(this).GetAllVisibileSelection().ToList());
            return result;
        }

        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public override string ToString()
		{
			// For a parent path "A\B" and file name "x.xml" the result is "A\B\x.xml", and a null
			// ParentFolder throws NullReferenceException.
			return ParentFolder.GetFullPath() + "\\" + GetPartialPath();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public object GetDragData()
        {
            // Single-object drag data is the entity itself, while GetDragDatas returns tree nodes.
            return Entity;
        }

        public ICommand CloneCommand
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			get; [MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}

		public ICommand EditCommand
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get; [MethodImpl(MethodImplOptions.NoInlining)]
			set;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Clone()
		{
			// The clone's name is the original name plus " clon", so "Door" becomes "Door clon",
			// and a null result skips both the editor and the selection steps.
			T clone = Workflow.Get<Factory<T>>().CloneObject(Entity.Name + " clon", Entity);

			// When the separate-editor flag is on, the editor opens before the clone's node is
			// selected.
			if (clone != null && TreeHelper.GetRootFolder(this).Cast<MultiEntityRootFolder<T>>().EditEntityInSeparateEditor)
				Workflow.Get<IMultiEntityEditorService<T>>().ShowEditor(clone);

			if (clone != null)
			{
				var parentFolder = TreeHelper.GetRootFolder(this).Cast<MultiEntityRootFolder<T>>();
				// The selection is cleared first, so the clone's node ends up as the only selected
				// item.
				parentFolder.ClearSelection();
				// The clone's tree item in the root folder is selected and announced.
				var treeItemEntryNode = parentFolder.GetTreeItem(clone);
				treeItemEntryNode.Select();
				parentFolder.OnMultiEntityItemCloned(treeItemEntryNode);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Edit()
		{
			// The cached permission is checked again, so direct calls to this method follow the
			// same rule as the command.
			if (EditCommand.CanExecute(null))
				Workflow.Get<IMultiEntityEditorService<T>>().ShowEditor(Entity);
		}

	}
}
