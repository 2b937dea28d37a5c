using System.Collections.Generic;
using System.Linq;
using ZenreVex.Telemetry;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Counts how many tables had a HUD at once, each time a table is added, for the closing event.
    /// </summary>
    public static class HudTelemetry
    {
        static readonly Dictionary<int, int> tablesCountSeen = new Dictionary<int, int>();

        public static void OnTablesCountChanged(int count)
        {
            lock (tablesCountSeen)
                tablesCountSeen[count] = (tablesCountSeen.TryGetValue(count, out var n) ? n : 0) + 1;
        }

        public static Dictionary<string, string> GetProperties()
        {
            lock (tablesCountSeen)
                return new Dictionary<string, string>
                {
                    [TeleMetrics.MaxTablesCount] = (tablesCountSeen.Count == 0 ? 0 : tablesCountSeen.Keys.Max()).ToString(),
                    [TeleMetrics.MostOftenTablesCount] = (tablesCountSeen.Count == 0 ? 0 : tablesCountSeen.OrderByDescending(x => x.Value).First().Key).ToString()
                };
        }
    }
}
