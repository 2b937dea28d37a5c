using KellermanSoftware.CompareNetObjects;

namespace ZenreVex.Config
{
    /// <summary>
    /// Deep comparison of two settings objects, member by member: instance members only (a static
    /// property such as Range.ZeroToInf gives a new object each time), and none marked as not stored.
    /// </summary>
    public static class CompareHelper
    {
        public static ComparisonResult Compare(object expected, object actual) =>
            new CompareLogic(new ComparisonConfig { CompareStaticProperties = false, AttributesToIgnore = { typeof(System.Xml.Serialization.XmlIgnoreAttribute) } }).Compare(expected, actual);
    }
}
