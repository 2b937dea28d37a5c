/*
 * Data passed with tree item events: the root folder, the item and its index.
 */
namespace ZenreVex.Common
{
    public class TreeItemEventArgs
    {
        public RootFolder RootFolder;
        public ITreeItem Item;
        public int ItemIndex;
    }
}
