/*
 * Builds a repository rooted at the folder's full path and fills it with every entity item found
 * beneath that folder.
 */
#region

using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Model;

#endregion

namespace ZenreVex.Common
{
    public class RepositoryLoadHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Repository<T> LoadRepositoryFromRootFolder<T>(MultiEntityRootFolder<T> rootFolder) where T : MultiEntity, new()
        {
            var rep = new Repository<T>(new SaveLoadObjectProto(), rootFolder.GetFullPath(),
                PathsProvider.GetExtension<T>(), Config.Directories.Root + PathsProvider.BinDirectory);

            // OfType keeps only entity items, so folder nodes among the descendants are skipped;
            // entities are added in the order GetAllChildren yields them.
            rootFolder.GetAllChildren().OfType<MultiEntityTreeItem<T>>().ForEach(x => rep.AddObject(x.Entity));
            return rep;
        }
    }
}
