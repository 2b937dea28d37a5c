/*
 * Maps filter ids to 16-bit short ids through the filters_ids table. Also defines a test variant
 * of the group repository that bypasses storage.
 */
using ZenreVex.Common;

namespace ZenreVex.Model
{
   public class FilterIdRepository : ShortIdRepository
   {
      public FilterIdRepository() : base("filters_ids", ushort.MaxValue)
      {
      }
      
      public virtual ushort GetShort(int longId)
      {
         return (ushort)GetShortId(longId);
      }
   }

   public class FilterGroupsIdRepositoryForTests : FilterGroupsIdRepository
   {
      /// <summary>
      /// Casts the id directly with no load or table access, so 70000 becomes 4464.
      /// </summary>
      public override ushort GetShort(int longId) => (ushort)longId;
   }
}
