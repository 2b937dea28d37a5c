using Common;
using ZenreVex.Common;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ZenreVex.FilterEditor
{
    // keeps a sequence of viewed entities
    // the most recently selected entity is moved to the end
    public class ViewedMultiEntitiesProvider<T>
    {
        /// <summary>
        /// Each entity appears at most once; the end of the list is the most recent.
        /// </summary>
        public List<T> ViewedEntities;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnSelectedItemChanged(T obj)
        {
            // Removing first keeps entries unique and moves a repeated selection to the end.
            ViewedEntities.RemoveIfExists(obj);
            ViewedEntities.Add(obj);
        }
    }
}
