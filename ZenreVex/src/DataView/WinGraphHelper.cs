using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ZenreVex.Common;
using Range = ZenreVex.Common.Range;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Builds the cumulative win graph of hands: points normalised to 0..1 (Y = 0 at the top), grid lines
    /// and the summary. Amounts follow WinGraphVector.MinAmount/MaxAmount: big blinds for BB and chips,
    /// otherwise main-currency cents converted to the chosen unit.
    /// </summary>
    public static class WinGraphHelper
    {
        public static WinGraphViewData GetWinGraphViewData(List<ReportHandData> datas, WinGraphOptions options, out WinGraphSummary summary, int maxPointsCount)
        {
            var hands = datas.OrderBy(x => x.Date).ToList();
            int step = Math.Max(1, (hands.Count + maxPointsCount - 1) / Math.Max(1, maxPointsCount));
            var vector = new WinGraphVector();
            var vectors = new List<KeyValuePair<int, WinGraphVector>> { new KeyValuePair<int, WinGraphVector>(0, vector) };
            for (int i = 0; i < hands.Count; i++)
            {
                vector += hands[i];
                if ((i + 1) % step == 0 || i == hands.Count - 1)
                    vectors.Add(new KeyValuePair<int, WinGraphVector>(i + 1, vector));
            }

            double min = Math.Min(0, vectors.Min(x => x.Value.MinAmount(options)));
            double max = Math.Max(0, vectors.Max(x => x.Value.MaxAmount(options)));
            if (max - min < 1e-9)
                max = min + 1;
            bool inBb = options.AmountUnits == AmountUnits.BigBlind || options.AmountUnits == AmountUnits.Chip;
            Func<double, double> y = v => 1 - (v - min) / (max - min);
            Func<double, double> units = v => inBb ? v : WinGraphVector.ToUnits(v, options.AmountUnits);
            int count = Math.Max(1, hands.Count);

            var data = new WinGraphViewData
            {
                HandsCount = hands.Count,
                AmountRange = new Range(min, max),
                WinGraphPoints = vectors.Select(x => new WinGraphPoint
                {
                    X = (double)x.Key / count,
                    AmountWon = y(inBb ? x.Value.AmountWonInBB : units(x.Value.AmountWon)),
                    AllinEv = y(inBb ? x.Value.AllinEVInBB : units(x.Value.AllinEV)),
                    AmountWonAtSd = y(inBb ? x.Value.AmountWonAtSDInBB : units(x.Value.AmountWonAtSD)),
                    AmountWonWithoutSd = y(inBb ? x.Value.AmountWonWithoutSDInBB : units(x.Value.AmountWonWithoutSD)),
                }).ToList(),
            };

            // Currency amounts are in cents, so grid titles show them divided by 100.
            double titleDivider = inBb ? 1 : 100;
            string unitsTitle = options.AmountUnits.ToAbbreviation();
            data.VerticalGridLines = GetGridSteps(0, count).Select(h => new GraphGridLineData
            {
                Offset = h / count,
                Title = GetTitle(h, null, 0),
            }).ToList();
            data.HorizontalGridLines = GetGridSteps(min, max).Select(a => new GraphGridLineData
            {
                Offset = y(a),
                Title = GetTitle(a / titleDivider, unitsTitle, 2),
                IsMainAxe = Math.Abs(a) < 1e-9,
                IsHighlightedAxe = Math.Abs(a) < 1e-9,
            }).ToList();

            summary = new WinGraphSummary { HandsCount = hands.Count, AmountUnits = options.AmountUnits };
            if (hands.Count > 0)
            {
                summary.DateStarts = hands[0].Date;
                summary.DateEnds = hands[hands.Count - 1].Date;
                double tables = HandsFlowHelper.GetAveragePlayedTables(hands, out TimeSpan timePlayed);
                summary.TimePlayed = timePlayed;
                summary.TablesCountAverage = double.IsNaN(tables) ? (double?)null : tables;
                summary.HandsPerHour = timePlayed.TotalHours > 0 ? (int)(hands.Count / timePlayed.TotalHours) : (int?)null;
                summary.NetWon = (inBb ? vector.AmountWonInBB : units(vector.AmountWon)) / titleDivider;
                summary.EvNetWon = (inBb ? vector.AllinEVInBB : units(vector.AllinEV)) / titleDivider;
                summary.WinRateBb100 = Math.Round(vector.AmountWonInBB * 100 / hands.Count, 2);
            }

            return data;
        }

        /// <summary>
        /// Value with its units: "$12.5", "-$3", or "1,000" without units.
        /// </summary>
        public static string GetTitle(double value, string units, int decimals)
        {
            var number = Math.Abs(Math.Round(value, decimals)).ToString("#,0.##", CultureInfo.InvariantCulture);
            return $"{(Math.Round(value, decimals) < 0 ? "-" : "")}{units}{number}";
        }

        /// <summary>
        /// Round steps (1, 2 or 5 times a power of ten) covering [from; to], about five of them.
        /// </summary>
        private static IEnumerable<double> GetGridSteps(double from, double to)
        {
            double raw = (to - from) / 5;
            if (raw <= 0)
                yield break;
            double power = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double step = new[] { 1, 2, 5, 10 }.Select(x => x * power).First(x => x >= raw);
            for (double v = Math.Ceiling(from / step) * step; v <= to + 1e-9; v += step)
                yield return v;
        }
    }
}
