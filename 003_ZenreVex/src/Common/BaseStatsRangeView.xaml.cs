namespace ZenreVex.Common
{
    using System.Windows.Controls;

    /// <summary>
    /// Base class for the range view, with no members of its own.
    /// </summary>
    public class BaseStatsRangeView : UserControl
    {
    }
}
