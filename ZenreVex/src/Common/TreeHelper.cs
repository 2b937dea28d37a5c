/*
 * Helpers for a tree of folders and multi-entity items: finding the root, moving or deleting an
 * item's files on disk with an undo entry, building paths, cloning a multi-entity tree, and
 * loading a tree from disk. LoadTree starts the load and hands one set of entity ids down through
 * recursive LoadDirectory calls, so an id already added anywhere in the tree is skipped later.
 * Each level loads its subdirectories before its own files, so an entity found deeper wins over a
 * same-id file higher up. The remaining classes sort tree items for WPF views, folders first, and
 * pick a style per item.
 */
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Config;
using ZenreVex.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using System.Collections;
using System.CodeDom.Compiler;
using Common;

namespace ZenreVex.Common
{
    public static class TreeHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static RootFolder GetRootFolder(this ITreeItem item)
        {

            // The loop body either returns or throws, so it runs at most once.
            while (item is RootFolder == false)
            {
                var folder = item.ParentFolder;

                while (folder != null)
                {
                    // The topmost folder is the one with no parent; the `as` cast yields null if
                    // that folder is not a RootFolder.
                    if (folder.ParentFolder == null)
                    {
                        return folder as RootFolder;
                    }

                    folder = folder.ParentFolder;
                }

                // Reached when the item has no parent folder at all.
                throw new InvalidOperationException();
            }

            return item as RootFolder;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void MoveFile(this ITreeItem item, string sourceDirectory, string destinationDirectory, UndoRedoManager undoRedoManager, bool toPushUndo = true)
        {
            if (toPushUndo)
            {
                // The undo action moves the item back by calling this method with source and
                // destination swapped.
                undoRedoManager.Push<ITreeItem>(x => MoveFile(item, destinationDirectory, sourceDirectory, undoRedoManager), null, "MoveFile");
            }

            if (!Directory.Exists(destinationDirectory))
            {
                Directory.CreateDirectory(destinationDirectory);
            }

            if (item is FolderTreeItem)
            {
                // Paths are joined with a backslash: for source "C:\a" and partial path "x", the
                // folder "C:\a\x" is copied into destination + "\x".
                DirectoryHelper.CreateIfNotExists(destinationDirectory + '\\' + item.GetPartialPath());

                // Folders cannot be moved across this helper in one call, so their contents are
                // copied recursively and the source tree is deleted afterwards.
                DirectoryHelper.CopyFiles(sourceDirectory + '\\' + item.GetPartialPath(), destinationDirectory + '\\' + item.GetPartialPath(), SearchOption.AllDirectories);

                Directory.Delete(sourceDirectory + '\\' + item.GetPartialPath(), true);
            }
            else
            {
                // A plain item is a single file, moved directly; File.Move throws if the target
                // already exists.
                File.Move(sourceDirectory + '\\' + item.GetPartialPath(), destinationDirectory + '\\' + item.GetPartialPath());
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DeleteFile(this ITreeItem item, UndoRedoManager undoRedoManager, bool toPushUndo = true)
        {
            // Deleting is a move into a mirror under the bin directory: the parent's full path has
            // the current directory prefix removed, so "<cwd>\Data\Set" lands in Root +
            // BinDirectory + "\Data\Set". ParentFolder must not be null.
            MoveFile(item, item.ParentFolder.GetFullPath(), Directories.Root + PathsProvider.BinDirectory + item.ParentFolder.GetFullPath().Replace(Environment.CurrentDirectory, ""), undoRedoManager, toPushUndo);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetAbsolutePath(this ITreeItem item)
        {
            // Items without a parent return only their partial path.
            if (item.ParentFolder != null)
            {
                return item.ParentFolder?.GetFullPath() + '\\' + item.GetPartialPath();
            }

            return item.GetPartialPath();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MultiEntityRootFolder<T> CloneMultiEntityTree<T>(MultiEntityRootFolder<T> treeToClone = null, ITreeObserver observer = null) where T : MultiEntity, new()
        {
            // With no tree given, the registered tree from Workflow is cloned.
            var baseTree = treeToClone ?? Workflow.Get<MultiEntityRootFolder<T>>();

            var clonedTree = new MultiEntityRootFolder<T>(
                PathsProvider.GetRelativeDir<T>(),
                baseTree.UndoRedoManager,
                observer ?? new TreeItemObserverProxy(
                    Workflow.Get<TreesFilesSyncManager<T>>(),
                    Workflow.Get<TreesSyncManager<T>>()
                )
            );

            if (observer == null)
                Workflow.Get<TreesSyncManager<T>>().Add(clonedTree);

            // Each top-level child clones itself against the new root and its observer, sharing
            // the source tree's undo manager.
            baseTree.Children.ForEach(
                x => clonedTree.AddItem(
                    x.Clone(
                        baseTree.UndoRedoManager,
                        clonedTree,
                        clonedTree.Observer),
                    false)
            );

            return clonedTree;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static MultiEntityRootFolder<T> LoadTree<T>(MultiEntityRootFolder<T> tree) where T : MultiEntity, new()
        {
            // Shared across the whole recursive load so each entity id is added once.
            var addedEntitiesDuringLoad = new HashSet<int>();

            // Creating the root directory first lets GetDirectories below succeed on a fresh
            // install.
            DirectoryHelper.CreateIfNotExists(tree.GetFullPath());

            var subDirectories = Directory.GetDirectories(tree.GetFullPath());

            foreach (var subDirectory in subDirectories)
            {
                tree.AddItem(LoadDirectory<T>(Path.GetFileName(subDirectory), subDirectory, tree, addedEntitiesDuringLoad), false);
            }

            var files = LockedObjectHelper.GetMultiEntityFiles<T>(tree.GetFullPath(), SearchOption.TopDirectoryOnly);

            foreach (var file in files)
            {
                // Null results are skipped, as are ids already added.
                var entity = LockedObjectHelper.DecryptAndLoad<T>(file);

                if (entity != null && !addedEntitiesDuringLoad.Contains(entity.Id))
                {
                    // The entity records the directory it was read from.
                    entity.PathDirectory = tree.GetFullPath();
                    tree.AddItem(new MultiEntityTreeItem<T>(entity, tree, tree.UndoRedoManager), false);
                    addedEntitiesDuringLoad.Add(entity.Id);
                }
            }

            return tree;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static FolderTreeItem LoadDirectory<T>(string dirName, string dirAbsolutePath, FolderTreeItem parentFolder, HashSet<int> addedEntitiesDuringLoad) where T : MultiEntity, new()
        {
            var folder = new FolderTreeItem(dirName, parentFolder, parentFolder.UndoRedoManager, parentFolder.Observer);
            // Set explicitly in addition to the constructor argument.
            folder.ParentFolder = parentFolder;

            var subDirectories = Directory.GetDirectories(dirAbsolutePath);

            foreach (var subDirectory in subDirectories)
            {
                folder.AddItem(LoadDirectory<T>(Path.GetFileName(subDirectory), subDirectory, folder, addedEntitiesDuringLoad), false);
            }

            var files = LockedObjectHelper.GetMultiEntityFiles<T>(dirAbsolutePath, SearchOption.TopDirectoryOnly);

            foreach (var file in files)
            {
                var entity = LockedObjectHelper.DecryptAndLoad<T>(file);

                if (entity != null && !addedEntitiesDuringLoad.Contains(entity.Id))
                {
                    entity.PathDirectory = dirAbsolutePath;
                    // Items reuse the parent folder's undo manager, the same one the new folder
                    // received.
                    folder.AddItem(new MultiEntityTreeItem<T>(entity, folder, parentFolder.UndoRedoManager), false);
                    addedEntitiesDuringLoad.Add(entity.Id);
                }
            }

            return folder;
        }
    }

    public class TreeItemSortConverter : MarkupConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Returns a view sorted by TreeItemsSortComparer, so bound lists show folders first.
            return new ListCollectionView(value as IList)
            {
                CustomSort = new TreeItemsSortComparer()
            };
        }
    }

    public class TreeItemsSortComparer : IComparer, IComparer<ITreeItem>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Compare(object x, object y)
        {
            // Two folders are ordered by FolderName, ignoring case.
            if (y is FolderTreeItem && x is FolderTreeItem)
            {
                return string.Compare(x.Cast<FolderTreeItem>().FolderName, y.Cast<FolderTreeItem>().FolderName, StringComparison.OrdinalIgnoreCase);
            }
            else if (x is FolderTreeItem)
            {
                // A folder always precedes a non-folder; for example, folder "b" before file "a.x"
                // gives -1.
                return -1;
            }
            else if (y is FolderTreeItem)
            {
                return 1;
            }

            // Two non-folders are ordered by partial path, ordinal and case-insensitive.
            return string.Compare(x.Cast<ITreeItem>().GetPartialPath(), y.Cast<ITreeItem>().GetPartialPath(), StringComparison.OrdinalIgnoreCase);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int Compare(ITreeItem x, ITreeItem y)
        {
            // Forwards to the object overload so both interfaces share one ordering.
            return Compare((object)x, (object)y);
        }
    }

    public class TreeViewStyleSelector : System.Windows.Controls.StyleSelector
    {
        public System.Windows.Style FolderItemStyle { get; set; }

        public System.Windows.Style SingleItemStyle { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override System.Windows.Style SelectStyle(object item, DependencyObject container)
        {
            // Anything that is not a folder, including null, gets SingleItemStyle.
            if (item is FolderTreeItem)
            {
                return FolderItemStyle;
            }

            return SingleItemStyle;
        }
    }
}
