namespace Tests.Database
{
    /// <summary>
    /// Maps ids by plain truncation with no database; a long id of 65537 becomes 1, so distinct ids
    /// can collide.
    /// </summary>
    public class FilterIdRepositoryForTests : ZenreVex.Model.FilterIdRepository
    {
        public override ushort GetShort(int longId) => (ushort)longId;
    }
}
