/*
 * Extension methods that translate int filter and filter-group ids to ushort short ids and back.
 * They delegate to two repositories that are fetched from Workflow once, in the static
 * constructor.
 */
using Common;
using ZenreVex.Model;

namespace ZenreVex.DataModel
{
    public static class IdExtentions
    {
        private static readonly FilterIdRepository _filterIdRepository;
        private static readonly FilterGroupsIdRepository _filterGroupsIdRepository;

        public static ushort GetFilterShortId(this int filterId)
        {
            return _filterIdRepository.GetShort(filterId);
        }

        public static ushort GetFilterGroupShortId(this int filterGroupId)
        {
            return _filterGroupsIdRepository.GetShort(filterGroupId);
        }

        public static int GetFilterGroupLongId(this ushort filterGroupShortId)
        {
            return _filterGroupsIdRepository.GetLongId(filterGroupShortId);
        }

        /// <summary>
        /// The static constructor runs before the first use of any of these methods, so both
        /// repositories must already be registered in Workflow by then. They are read only once and
        /// never fetched again.
        /// </summary>
        static IdExtentions()
        {
            _filterIdRepository = Workflow.Get<FilterIdRepository>();
            _filterGroupsIdRepository = Workflow.Get<FilterGroupsIdRepository>();
        }
    }
}
