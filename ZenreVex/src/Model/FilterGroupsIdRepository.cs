/*
 * Maps filter-group ids to 16-bit short ids kept in the filter_groups_ids table.
 */
using ZenreVex.Common;

namespace ZenreVex.Model
{
   public class FilterGroupsIdRepository : ShortIdRepository
   {
      public FilterGroupsIdRepository() : base("filter_groups_ids", ushort.MaxValue)
      {
      }

      /// <summary>
      /// The cast fits because short ids always stay below 65535.
      /// </summary>
      public virtual ushort GetShort(int longId)
      {
         return (ushort)GetShortId(longId);
      }
   }
}
