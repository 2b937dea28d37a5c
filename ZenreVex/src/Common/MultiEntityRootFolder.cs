using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
	public partial class MultiEntityRootFolder<T> : RootFolder where T : MultiEntity, new()
	{
        public MultiEntityRootFolder(string folderName, UndoRedo.Zenmenia.UndoRedoManager undoRedoManager, ITreeObserver observer)
            : base(folderName, undoRedoManager, observer)
        {
            Observer = observer;
            InitializeCommands();
            SelectedItemChanged += SelectedItem_SelectedItemChanged;
            SelectedEntityChanged += RaiseSelectedEntityChanged;
        }

        [CompareIgnore] public ITreeObserver Observer { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        public event Action<MultiEntityRootFolder<T>> Closed;
        public event Action<MultiEntityTreeItem<T>> EntityCreated;
        public event Action<MultiEntityTreeItem<T>> EntityCloned;
        public bool EditEntityInSeparateEditor = false;

        /// <summary>
        /// Событие, которое возникает, когда изменяется выбранный Entity 
        /// </summary>
        public event Action<T> SelectedEntityChanged = x => { };//просто чтобы упростить вызов события

        private HashSet<int> _entityIds;

        [CompareIgnore] public T SelectedEntity
        {
            get => _selectedEntity;
            set
            {
                // Reference comparison; assigning the same entity again raises no event.
                var is_different = _selectedEntity != value;
                _selectedEntity = value;
                if (is_different)
                    SelectedEntityChanged(value);
            }
        }
        private T _selectedEntity = null;

        //команды
        public RelayCommand<FolderTreeItem> CreateEntityCommand { get; set; }

        private void InitializeCommands() => CreateEntityCommand = new RelayCommand<FolderTreeItem>(CreateEntityExecute);
        private void CreateEntityExecute(FolderTreeItem targetFolder)
        {
            IsExecutingCreateEntity = true;
            ClearSelection();

            // A null argument falls back to the selected folder, then to the root, so targetFolder
            // is never null below.
            targetFolder = targetFolder ?? SelectedFolder ?? this;
            // Static, so the path is shared by every root folder of any entity type while a create
            // runs; handlers elsewhere can read it only between here and the reset below.
            CreatingEntityTargetFolderPath = targetFolder.GetFullPath();//это статические поля, пиздец... но я не понял как сделать иначе((
            var newEntity = Workflow.Get<Factory<T>>().CreateObject(MultiEntityHelper.CreateNewUniqueName<T>());
            // A null result means creation was cancelled; the static flag must be cleared here or
            // later handlers would still see a create in progress.
            if (newEntity == null)//пользователь нажал отмена, ничего не делаем, выходим
            {
                IsExecutingCreateEntity = false;
                return;
            }

            // The tree item is looked up by Id, so it must already exist when the factory returns;
            // if it does not, treeItem is null and the calls below receive null.
            var treeItem = GetTreeItem(newEntity);// новый элемент уже создается в AfterEntityCreatedHandler
            Select(treeItem);//при выделении активируется обработчик события tree.SelectedItemChanged и изменяется

            // The new item is moved only when the target is a subfolder; an item for the root
            // stays where it is.
            if (targetFolder != this)
                targetFolder.MoveItem(treeItem, true, true);
            SelectedItem = treeItem;

            if (EditEntityInSeparateEditor)
                Workflow.Get<IMultiEntityEditorService<T>>().ShowEditor(newEntity);
            EntityCreated?.Invoke(treeItem);
            // This reset is skipped if any step above throws, leaving the static flag set.
            IsExecutingCreateEntity = false;
        }

        public static bool IsExecutingCreateEntity = false;
        public static string CreatingEntityTargetFolderPath = null;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void DeleteSelectionExecute()
        {
            // Static flag lets handlers tell deletions from this command apart from other
            // removals; it stays set if the base call throws.
            IsDeleteSelectionExecuting = true;
            base.DeleteSelectionExecute();
            IsDeleteSelectionExecuting = false;
        }

        public static bool IsDeleteSelectionExecuting = false;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveIntoFiles()
        {
            //сначала удалим всю папку с файла с ее содержимым, потому не очень понятно как отслеживать необходимость удаления файлов фильтров
            //например, когда фильтры переносят в другие папки или удаляют в программе
            //слишком неэффективно отслеживать каждый такой момент
            DirectoryHelper.DeleteIfExists(this.GetAbsolutePath());
            System.IO.Directory.CreateDirectory(this.GetAbsolutePath());
            //создаем папки
            foreach (var folder in GetAllChildren().OfType<FolderTreeItem>())
            {
                System.IO.Directory.CreateDirectory(folder.GetAbsolutePath());
            }

            // Only Filter items are written, whatever T is; items of other entity types get
            // folders but no files.
            foreach (var folder_item in GetAllChildren().OfType<MultiEntityTreeItem<Filter>>())
            {//записываем фильтры
                // The save directory is reset from the item's current parent, so moved items land
                // in their new folder.
                folder_item.Entity.PathDirectory = folder_item.ParentFolder.GetAbsolutePath();
                folder_item.Entity.SaveEntity();
            }
        }

        /// <summary>
        /// Когда элемент дерева дублируется, то свойство Entity у него не задано
        /// Поэтому оно заполняется с помощью этого метода
        /// </summary>
        /// <param name="clonItem"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnMultiEntityItemCloned(MultiEntityTreeItem<T> clonItem)
        {
            EntityCloned?.Invoke(clonItem);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MultiEntityTreeItem<T> GetTreeItem(T entity) => GetAllChildren().OfType<MultiEntityTreeItem<T>>().FirstOrDefault(x => x.Entity.Id == entity.Id);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnParentWindowClosing()
        {
            Closed?.Invoke(this);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SelectedItem_SelectedItemChanged(object value)
        {
            if (value is MultiEntityTreeItem<T>)
                SelectedEntity = (value as MultiEntityTreeItem<T>).Entity;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RaiseSelectedEntityChanged(T x)
        {
            var treeItem = this.GetTreeItem(x);
            // Keeps the tree label in step with the entity's name; an entity not in the tree is
            // ignored.
            if (treeItem != null)
                treeItem.Name = x.Name;
        }
    }
}
