/*
 * Implements ISearchEntityService for MultiEntity types by opening the shared search dialog with
 * its default watermark.
 */
using ZenreVex.Model;

namespace ZenreVex.Common
{
    public class SearchMultiEntityService<T> : ISearchEntityService<T> where T : MultiEntity
    {
        public T Search()
        {
            return SearchMultiEntityDialogService.ShowSearchDialog<T>();
        }
    }
}
