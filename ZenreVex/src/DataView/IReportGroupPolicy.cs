using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Gives the row a report hand falls in; hands with a null group are left out.
    /// </summary>
    public interface IReportGroupPolicy
    {
        object GetGroup(ReportHandData reportHandData);
    }
}
