using Common;
using ZenreVex.Common.SearchDialog;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Config;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using KellermanSoftware.CompareNetObjects;

namespace ZenreVex.Common
{
    /// <summary>
    /// root folder for storing data items (individual hotkeys, stats, groups, replayers, etc.)
    /// </summary>
    public class RootFolder : FolderTreeItem, IParentWindowClosingObserver, ISelectionScope, IUndoRedoScope
    {
        private Object _selectedItem;
        private SearchBoxViewModel _searchBox;
        private List<ITreeItem> _selectedItems = new List<ITreeItem>();
        private ITreeItem _lastClickedItem;

        /// <summary>
        /// ability to undo statistics folder actions
        /// </summary>
        public RootFolder(string folderName, UndoRedoManager undoRedoManager, ITreeObserver observer)
            : base(folderName, null, undoRedoManager, observer)
        {
            UndoRedoManager = undoRedoManager;
            Observer = observer;
            SearchBox = new SearchBoxViewModel(new SearchController(this, new SearchHitPolicyWordByWord(), this, 300));
            InitCommands();
        }

        [CompareIgnore]
        public UndoRedoManager UndoRedoManager { get; set; }

        /// <summary>
        /// IModelObserver. When the folder content is changed the change notifies the application via the
        /// method call to the Observer object.
        /// </summary>
        [CompareIgnore]
        public ITreeObserver Observer { get; set; }

        /// <summary>
        /// notify if the selected item has been changed
        /// </summary>
        public event Action<Object> SelectedItemChanged = delegate { };

        /// <summary>
        /// selected folder (could be parent folder if file selected)
        /// </summary>
        [CompareIgnore]
        public FolderTreeItem SelectedFolder
        {
            get
            {
                FolderTreeItem ret = SelectedItem as FolderTreeItem;
                if (ret == null)
                {
                    // When the selected item is not a folder, the folder holding it is used. The
                    // result is null when nothing or a non-tree object is selected.
                    ITreeItem selectedItem = SelectedItem.Cast<ITreeItem>();
                    if (selectedItem == null)
                    {
                        return null;
                    }
                    ret = selectedItem.ParentFolder;
                }
                return ret;
            }
        }

        /// <summary>
        /// selected item
        /// </summary>
        [CompareIgnore]
        public Object SelectedItem
        {
            get { return _selectedItem; }
            set
            {
                // The event fires only when the reference changes. Property change is raised on
                // every assignment, including the same value.
                bool isSelectedChanged = (_selectedItem != value);
                _selectedItem = value;

                if (isSelectedChanged)
                {
                    SelectedItemChanged(value);
                }
                RaisePropertyChanged("SelectedItem");
            }
        }

        #region Commands

        /// <summary>
        /// cut selected folders and items and put them to the buffer (for further cut/paste operation)
        /// </summary>
        public ICommand CutSelectionCommand { get; set; }

        /// <summary>
        /// create a new folder
        /// </summary>
        public RelayCommand<FolderTreeItem> CreateFolderCommand { get; set; }

        /// <summary>
        /// delete selected folders and items
        /// </summary>
        public ICommand DeleteSelectionCommand { get; set; }

        /// <summary>
        /// undo the last change
        /// </summary>
        public ICommand UndoCommand { get; set; }

        /// <summary>
        /// redo the last change
        /// </summary>
        public ICommand RedoCommand { get; set; }

        #endregion

        /// <summary>
        /// get the full path to object folder on disk
        /// </summary>
        /// <returns>folder path</returns>
        public override string GetFullPath()
        {
            // Directories.Root is used as a prefix; the folder name (a relative dir from
            // PathsProvider) starts with the separator.
            return Directories.Root + FolderName;
        }

        /// <summary>
        /// get the partial folder path on disk
        /// </summary>
        /// <returns>folder path</returns>
        public override string GetPartialPath()
        {
            return GetFullPath();
        }

        /// <summary>
        /// search box
        /// </summary>
        public SearchBoxViewModel SearchBox
        {
            get { return _searchBox; }
            set
            {
                _searchBox = value;
                RaisePropertyChanged("SearchBox");
            }
        }

        /// <summary>
        /// Init commands.
        /// </summary>
        public void InitCommands()
        {
            CutSelectionCommand = new RelayCommand(CutSelectionExecute, CutSelectionCanExecute);
            CreateFolderCommand = new RelayCommand<FolderTreeItem>(CreateFolderExecute);

            DeleteSelectionCommand = new RelayCommand(DeleteSelectionExecute);
            // Undo and redo are only enabled while the manager reports pending operations.
            // They act on the UndoRedoManager set before InitCommands runs.
            UndoCommand = new RelayCommand(UndoRedoManager.Undo, () => UndoRedoManager.HasUndoOperations == true);
            RedoCommand = new RelayCommand(UndoRedoManager.Redo, () => UndoRedoManager.HasRedoOperations == true);
        }

        /// <summary>
        /// delete selected items and folders command
        /// </summary>
        public virtual void DeleteSelectionExecute()
        {
            // Wrapping everything in one transaction makes the whole deletion a single undo step.
            using (UndoTransaction transaction = new UndoTransaction(UndoRedoManager, "DeleteSelectionExecute"))
            {
                // The selection is copied into a list before the loop, because removing items from
                // their parents while enumerating a live query could change what it yields.
                List<ITreeItem> allSelection = GetAllVisibileSelection().ToList();
                allSelection.ForEach(x =>
                {
                    // Each item is told about the deletion before it is detached, while its
                    // ParentFolder is still set.
                    x.OnDeleted();
                    x.ParentFolder.RemoveItem(x, true);
                });
            }
        }

        /// <summary>
        /// create a new folder command
        /// </summary>
        /// <param name="folder">folder to create new subfolder to</param>
        private void CreateFolderExecute(FolderTreeItem folder)
        {
            FolderTreeItem newFolder;
            // Creating, adding and expanding the folder form a single undo step.
            using (UndoTransaction transaction = new UndoTransaction(UndoRedoManager, "CreateFolderExecute"))
            {
                if (folder == null)
                {
                    // With no target given, the folder goes into the selected folder, or the
                    // parent of a selected item, or the root when nothing is selected.
                    folder = SelectedFolder ?? this;
                }

                // calculate new name, such as 'new folder(3)'
                string newName = UniqueNameHelper.CreateNewName("new folder", folder.GetChildFolders().Select(x => x.FolderName).ToList());

                newFolder = new FolderTreeItem(newName, folder, UndoRedoManager, Observer);
                // The folder is added to its parent before the observer is told about it, so the
                // notified folder is already part of the tree.
                folder.AddItem(newFolder, true);

                Observer.OnFolderCreated(newFolder);
                folder.IsExpanded = true;

                // put the new folder into the edit mode right away,
                // this approach allows us not to exit the edit mode when
                // the folder is added to the Tree View.
                newFolder.IsInEditMode = true;
            }
        }

        #region Selection

        /// <summary>
        /// check if we can copy selection
        /// </summary>
        /// <returns>true if we can copy selection</returns>
        private bool CutSelectionCanExecute()
        {
            // While a search is active, the search-mode selection is used in place of the visible
            // tree selection, so cut acts on what the user sees.
            return FolderTreeItem.CanMoveItems(SearchBox.IsSearching ?
                GetAllVisibleSelectionInSearchMode().ToList() :
                GetAllVisibileSelection().ToList());
        }

        /// <summary>
        /// copy selection. If it is done, we can paste items to another folder later.
        /// </summary>
        private void CutSelectionExecute()
        {
            Buffer.SetData(SearchBox.IsSearching ?
                GetAllVisibleSelectionInSearchMode().ToList() :
                GetAllVisibileSelection().ToList());
        }

        /// <summary>
        /// get data for a drag operation
        /// </summary>
        /// <returns>drag data</returns>
        public override object GetDragData()
        {
            // The root itself cannot be dragged.
            return null;
        }

        #endregion

        #region ISelectionScope

        /// <summary>
        /// initial click
        /// </summary>
        /// <param name="e">arguments</param>
        public void OnSelectionInitiated(SelectionInitiatedArgs e)
        {
            ITreeItem source = e.Source.Cast<ITreeItem>();

            // Ctrl-click toggles one item and leaves the range anchor where it was.
            if (e.IsControlPressed)
            {
                // deselect if already selected
                if (source.IsSelected)
                {
                    Unselect(source);
                }
                else // or select otherwise
                {
                    Select(source);
                }
                return;
            }

            // Range select walks visible items in sorted order and selects from whichever of the
            // anchor or the clicked item comes first until both have been passed. If the anchor is
            // no longer among the visible items, everything from the clicked item to the end gets
            // selected.
            if (e.IsShiftPressed && _lastClickedItem != null)
            {
                bool isChildTreeItemsProcessed = false;

                bool isInSelectionRange = false;

                foreach(ITreeItem item in GetAllVisibleChildrenSorted())
                {
                    if (item == _lastClickedItem)
                    {
                        isInSelectionRange = true;
                    }

                    if (item == source)
                    {
                        isChildTreeItemsProcessed = true;
                    }

                    if (isInSelectionRange || isChildTreeItemsProcessed)
                    {
                        Select(item);
                    }

                    // The loop stops once both ends are reached, so nothing past the range is
                    // touched.
                    if (isInSelectionRange && isChildTreeItemsProcessed)
                    {
                        break;
                    }
                }
                return;
            }

            // A right click on an item that is already selected keeps the current multi-selection,
            // so a context menu acts on all of it. Any other plain click starts a new selection
            // and moves the anchor.
            if (!e.IsRightButtonPressed || !source.IsSelected)
            {
                ClearSelection();
                _lastClickedItem = source;
                Select(source);
            }
        }

        /// <summary>
        /// select an item
        /// </summary>
        /// <param name="item">item to select</param>
        public void Select(ITreeItem item)
        {
            // The list is kept free of duplicates, so a repeated range select does not add the
            // same item twice.
            _selectedItems.AddIfNotContains(item);
            item.IsSelected = true;
            SelectedItem = item;
        }

        /// <summary>
        /// unselect an item
        /// </summary>
        /// <param name="item">item to unselect</param>
        public void Unselect(ITreeItem item)
        {
            // The item is deselected even when it is not in the list, for example one selected
            // inside a collapsed folder.
            _selectedItems.RemoveIfExists(item);
            item.IsSelected = false;
        }

        /// <summary>
        /// unselect all selected items
        /// </summary>
        public void ClearSelection()
        {
            // has to call IsSelected because _selectedItems does not contain all selected items
            // (some of them might be within collapsed folders)
            _selectedItems.ForEach(x => x.IsSelected = false);
            // SelectedItem is not reset here, so it can still point at an item that is no longer
            // selected.
            _selectedItems.Clear();
        }

        #endregion

        #region IParentWindowClosingObserver

        /// <summary>
        /// parent window is closing
        /// </summary>
        public virtual void OnParentWindowClosing()
        {

        }

        #endregion
    }
}
