using KellermanSoftware.CompareNetObjects;

namespace ZenreVex.Config
{
    /// <summary>Deep comparison of two settings objects, member by member.</summary>
    public static class CompareHelper
    {
        public static ComparisonResult Compare(object expected, object actual) => new CompareLogic().Compare(expected, actual);
    }
}
