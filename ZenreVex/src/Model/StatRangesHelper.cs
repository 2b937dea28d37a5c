using ZenreVex.DataModel;

namespace ZenreVex.Model
{
    public static class StatRangesHelper
    {
        /// <summary>A stat hits the range when it has at least the range's opportunities and its value lies in the range.</summary>
        public static bool HitsStatsRange(FilterStatRange range, StatValue statValue)
        {
            return statValue?.Value != null && statValue.Opps >= range.MinOpportuniesCount && range.Range.Contains(statValue.Value.Value);
        }
    }
}
