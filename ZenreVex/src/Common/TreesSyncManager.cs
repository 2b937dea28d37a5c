/*
 * Keeps every open tree of the same entity type in step. Trees are registered through Add and
 * dropped again when they raise Closed. Each change one tree reports through ITreeObserver is
 * replayed on every other registered tree. The tree that reports the change is skipped, and the
 * matching folders are located by full path through FindFolder. Event aggregator subscriptions add
 * entity items to the trees when an entity is created or cloned, and remove them when it is
 * deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;

namespace ZenreVex.Common
{
    public class TreesSyncManager<T> : ITreeObserver where T : MultiEntity, new()
    {
        /// <summary>
        /// The trees currently kept in sync. Every replay and entity event walks this list.
        /// </summary>
        public List<MultiEntityRootFolder<T>> Trees = new List<MultiEntityRootFolder<T>>();

        public void Add(MultiEntityRootFolder<T> tree)
        {
            Trees.Add(tree);
            // Subscribing to Closed lets a closed tree leave the list, so it stops receiving
            // replays.
            tree.Closed += OnTreeClosed;
        }

        public void OnTreeClosed(MultiEntityRootFolder<T> tree)
        {
            Trees.Remove(tree);
        }

        public TreesSyncManager()
        {
            // Entities created, cloned or deleted through the factory and the repository appear in or leave every tree.
            Workflow.EventAggregator.GetEvent<MultiEntityCreated<T>>().Subscribe(MultiEntityRootFolderOnCreatingEntity);
            Workflow.EventAggregator.GetEvent<MultiEntityCloned<T>>().Subscribe(EntityClonedCrossSync);
            Workflow.EventAggregator.GetEvent<MultiEntityDeleted<T>>().Subscribe(RemoveEntityFromTreesCrossSync);
        }

        private void RemoveEntityFromTreesCrossSync(T entity)
        {
            // Unlike the observer methods, this handler covers all registered trees, with none
            // skipped.
            foreach (var tree in Trees)
            {
                // Every item showing the deleted entity is removed, including duplicates in
                // several folders. The matches are copied to a list first, so the removals do not
                // alter the sequence being enumerated.
                tree.GetAllChildren().OfType<MultiEntityTreeItem<T>>()
                    .Where(x => x.Entity == entity)
                    .ToList()
                    .ForEach(x => x.ParentFolder.RemoveItem(x, true));
            }
        }

        private void EntityClonedCrossSync(MultiEntityClonedEventArgs<T> e)
        {
            foreach (var tree in Trees)
            {
                // The clone goes into the folder holding the first item of the source entity. If a
                // tree does not show the source, it goes into that tree's root.
                var parentFolder = tree.GetAllChildren().OfType<MultiEntityTreeItem<T>>()
                    .FirstOrDefault(x => x.Entity == e.Source)?.ParentFolder ?? tree;

                parentFolder.AddItem(new MultiEntityTreeItem<T>(e.Clon, parentFolder, parentFolder.UndoRedoManager), true);
            }
        }

        private void MultiEntityRootFolderOnCreatingEntity(T entity)
        {
            foreach (var tree in Trees)
            {
                // During a create-entity call, the item goes into the folder whose full path
                // equals CreatingEntityTargetFolderPath. If no folder matches, or the creation
                // came from elsewhere, it goes into the root.
                var rootForEntity = MultiEntityRootFolder<T>.IsExecutingCreateEntity
                    ? tree.GetAllChildren().OfType<FolderTreeItem>().FirstOrDefault(x => x.GetFullPath() == MultiEntityRootFolder<T>.CreatingEntityTargetFolderPath)
                      ?? tree
                    : tree;

                rootForEntity.AddItem(new MultiEntityTreeItem<T>(entity, rootForEntity, rootForEntity.UndoRedoManager), false);
            }
        }

        public void OnItemMoved(ITreeItem treeItem, FolderTreeItem origin, FolderTreeItem destination)
        {
            if (treeItem == null)
            {
                throw new ArgumentNullException("treeItem");
            }

            if (origin == null)
            {
                throw new ArgumentNullException("origin");
            }

            if (destination == null)
            {
                throw new ArgumentNullException("destination");
            }

            // The tree that raised the move has already applied it, so only the other trees are
            // updated.
            var rootFolderToIgnore = TreeHelper.GetRootFolder(treeItem);
            var originPath = origin.GetFullPath();
            var destinationPath = destination.GetFullPath();

            foreach (var rootFolder in Trees.NotEqual(rootFolderToIgnore))
            {
                // Moving Entity
                var item = treeItem as MultiEntityTreeItem<T>;
                if (item != null)
                {
                    // In each other tree, the item to move is looked for in the folder at the
                    // origin's path, matched by entity. A missing folder or item leaves that tree
                    // unchanged.
                    var treeItemToMove = rootFolder.FindFolder(originPath)?.Children?
                        .OfType<MultiEntityTreeItem<T>>()
                        .FirstOrDefault(x => x.Entity == item.Entity);

                    if (treeItemToMove != null)
                    {
                        if (treeItem.ParentFolder == null)
                        {
                            throw new ArgumentException("treeItem.ParentFolder");
                        }

                        // The item is inserted at the same index it now has in the source tree's
                        // new parent, which keeps sibling order identical across trees.
                        rootFolder.FindFolder(destinationPath)?.MoveItem(treeItemToMove, false, false, treeItem.ParentFolder.Children.IndexOf(treeItem));
                    }
                }

                // Moving Folder
                var folderTreeItem = treeItem as FolderTreeItem;
                // Items that are neither a folder nor an entity item of T need no further work.
                if (folderTreeItem == null)
                {
                    continue;
                }

                if (treeItem.ParentFolder == null)
                {
                    throw new ArgumentException("treeItem.ParentFolder");
                }

                // The moved folder is found under its old path. For example, origin "Root\A" and
                // folder "B" give "Root\A\B". It is then moved into the destination at the source
                // index.
                rootFolder.FindFolder(destinationPath)?.MoveItem(rootFolder.FindFolder(originPath + @"\" + folderTreeItem.FolderName), false, false, treeItem.ParentFolder.Children.IndexOf(treeItem));
            }
        }

        public void OnFolderDeleted(FolderTreeItem folder)
        {
            var rootFolder = TreeHelper.GetRootFolder(folder);
            var folderPath = folder.GetFullPath();
            foreach (var tree in Trees.NotEqual(rootFolder))
            {
                var folderToDelete = tree.FindFolder(folderPath);
                // A folder that has no parent in a target tree, such as that tree's root, is not
                // removed.
                folderToDelete?.ParentFolder?.RemoveItem(folderToDelete, true);
            }
        }

        public void OnFolderCreated(FolderTreeItem folder)
        {
            if (folder == null)
            {
                throw new ArgumentNullException("folder");
            }

            if (folder.ParentFolder == null)
            {
                throw new InvalidOperationException("Parent folder can't be null");
            }

            var rootFolder = TreeHelper.GetRootFolder(folder);
            var parentFolderPath = folder.ParentFolder.GetFullPath();
            // Null entries in the list are skipped as well as the source tree.
            foreach (var tree in Trees.NotEqual(rootFolder).NotNull())
            {
                var parentFolder = tree.FindFolder(parentFolderPath);
                if (parentFolder == null)
                {
                    continue;
                }

                // The copy takes its undo manager and observer from the target tree's parent
                // folder, not from the source tree.
                var newFolderTreeItem = new FolderTreeItem(folder.FolderName, parentFolder, parentFolder.UndoRedoManager, parentFolder.Observer);
                parentFolder.AddItem(newFolderTreeItem, true);
            }
        }

        public void OnFolderRenamed(FolderTreeItem folder, string previousFolderName)
        {
            var rootFolder = TreeHelper.GetRootFolder(folder);
            // The renamed folder must have a parent, because ParentFolder is read here without a
            // null check.
            var parentFolderPath = folder.ParentFolder.GetFullPath();
            foreach (var tree in Trees.NotEqual(rootFolder))
            {
                // The old name is matched ignoring case; trees lacking the parent folder or the
                // folder are left unchanged.
                var rootFolderForRename = tree.FindFolder(parentFolderPath)?.GetChildFolders().FirstOrDefault(x => string.Equals(x.FolderName, previousFolderName, StringComparison.OrdinalIgnoreCase));
                if (rootFolderForRename != null)
                    rootFolderForRename.FolderName = folder.FolderName;
            }
        }
    }
}
