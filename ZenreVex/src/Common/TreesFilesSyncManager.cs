/*
 * Mirrors changes made in a tree onto the file system. As an ITreeObserver, it turns a moved item,
 * or a created, deleted or renamed folder, into the matching file or directory operation on paths
 * from TreeHelper.GetAbsolutePath, and keeps each entity's PathDirectory pointing at its new
 * folder. The constructor also subscribes to MultiEntityCreated<T>. When an entity is created
 * while MultiEntityRootFolder<T>.IsExecutingCreateEntity is set, the entity's file is moved from
 * the type's default directory into the target folder path held in MultiEntityRootFolder<T>'s
 * static members.
 */
using System.IO;
using System.Linq;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    public class TreesFilesSyncManager<T> : ITreeObserver where T : MultiEntity, new()
    {
        public string RootDirectory;

        public TreesFilesSyncManager()
        {
            // An entity created into a folder of the tree is moved there on disk.
            Workflow.EventAggregator.GetEvent<MultiEntityCreated<T>>().Subscribe(MultiEntityRootFolderOnCreatingEntity);
        }

        public void OnItemMoved(ITreeItem treeItem, FolderTreeItem origin, FolderTreeItem destination)
        {
            var entityTreeItem = treeItem as MultiEntityTreeItem<T>;
            if (entityTreeItem != null)
            {
                // The item already sits under destination, so its directory and its absolute path
                // below both show the new location.
                entityTreeItem.Entity.PathDirectory = TreeHelper.GetAbsolutePath(destination);

                // The old file path is rebuilt from the origin folder plus the file name, because
                // the item's own path now points to the destination.
                var originFilePath = TreeHelper.GetAbsolutePath(origin) + @"\" + entityTreeItem.Entity.GetFileName();
                var destinationFilePath = TreeHelper.GetAbsolutePath(entityTreeItem);
                // The file is moved only if the source exists and the target does not, so an
                // existing file is never overwritten. PathDirectory has already been changed
                // either way.
                if (File.Exists(originFilePath) && !File.Exists(destinationFilePath))
                {
                    File.Move(originFilePath, destinationFilePath);
                }
            }
            else
            {
                var folder = treeItem as FolderTreeItem;
                if (folder != null)
                {
                    OnFolderMoved(folder, origin, destination);
                }
            }
        }

        public void OnFolderMoved(FolderTreeItem folder, FolderTreeItem origin, FolderTreeItem destination)
        {
            // The old directory is origin's path plus the folder name. The new one is read from
            // the folder itself, which is already re-parented.
            Directory.Move(TreeHelper.GetAbsolutePath(origin) + @"\" + folder.FolderName, TreeHelper.GetAbsolutePath(folder));
            // Every entity anywhere below the moved folder takes its PathDirectory from its own
            // parent's new absolute path, because the whole subtree moved on disk.
            folder.GetAllChildren().OfType<MultiEntityTreeItem<T>>().ForEach(x => x.Entity.PathDirectory = TreeHelper.GetAbsolutePath(x.ParentFolder));
        }

        public void OnFolderDeleted(FolderTreeItem folder)
        {
            DirectoryHelper.DeleteIfExists(TreeHelper.GetAbsolutePath(folder));
        }

        public void OnFolderCreated(FolderTreeItem folder)
        {
            DirectoryHelper.CreateIfNotExists(TreeHelper.GetAbsolutePath(folder));
        }

        public void OnFolderRenamed(FolderTreeItem folder, string previousFolderName)
        {
            // For a folder with no parent, the null prefix concatenates as empty, so the source
            // path becomes "\" followed by the previous name.
            Directory.Move((folder.ParentFolder == null ? null : TreeHelper.GetAbsolutePath(folder.ParentFolder)) + @"\" + previousFolderName, TreeHelper.GetAbsolutePath(folder));
        }

        private void MultiEntityRootFolderOnCreatingEntity(T entity)
        {
            // Creations outside the root folder's create flow leave the file where the factory put
            // it.
            if (MultiEntityRootFolder<T>.IsExecutingCreateEntity)
            {
                DirectoryHelper.CreateIfNotExists(MultiEntityRootFolder<T>.CreatingEntityTargetFolderPath);

                // The entity's file is looked for in the default directory for T. PathDirectory
                // changes only when that file existed and was moved.
                if (File.Exists($"{PathsProvider.GetAbsoluteDir<T>()}\\{entity.GetFileName()}"))
                {
                    File.Move($"{PathsProvider.GetAbsoluteDir<T>()}\\{entity.GetFileName()}",
                        $"{MultiEntityRootFolder<T>.CreatingEntityTargetFolderPath}\\{entity.GetFileName()}");

                    entity.PathDirectory = MultiEntityRootFolder<T>.CreatingEntityTargetFolderPath;
                }
            }
        }
    }
}
