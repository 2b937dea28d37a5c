/*
 * View model for the list of available filter groups, relying entirely on its generic base to hold
 * FilterGroup models wrapped as FilterGroupViewModel items.
 */
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// View model for available list of groups
    /// </summary>
    public class AvailableFilterGroupsViewModel : MultiEntityListViewModel<FilterGroup, FilterGroupViewModel>
    {
        #region Constructors

        public AvailableFilterGroupsViewModel(UndoRedoManager undoRedoManager)
            : base(undoRedoManager, null)
        {
        }
        #endregion
    }
}
