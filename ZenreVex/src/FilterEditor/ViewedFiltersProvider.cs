/*
 * Keeps one static list of filter view models for the whole process, in the order they were last
 * selected, fed by the selection event of the filter items pool.
 */
using Common;
using ZenreVex.Common;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ZenreVex.FilterEditor
{
    // keeps a sequence of viewed FilterViewModels
    // the most recently selected filter is moved to the end
    public class ViewedFiltersProvider
    {
        public static List<FilterViewModel> ViewedFilters;
        [MethodImpl(MethodImplOptions.NoInlining)]
        static ViewedFiltersProvider()
        {
            #region Init
            ViewedFilters = new List<FilterViewModel>();
            // A static constructor runs on first use of the type, so selections made before then
            // are not recorded.
            Workflow.EventAggregator.GetEvent<SelectedItemChangedInItemsPool<FilterViewModel>>().Subscribe(OnSelectedItemChanged);
            #endregion
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        static void OnSelectedItemChanged(FilterViewModel item)
        {
            // Removing first keeps each filter in the list only once.
            ViewedFilters.RemoveIfExists(item);
            ViewedFilters.Add(item);
        }
    }
}
