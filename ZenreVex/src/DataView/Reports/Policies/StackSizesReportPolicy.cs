/*
 * Groups report hands by starting stack in big blinds, using either a supplied list of ranges or
 * one of the cash and tournament presets shown here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;
using Range = ZenreVex.Common.Range;
using ZenreVex.DataModel;

namespace ZenreVex.DataView.Reports.Policies
{
    public class StackSizesReportPolicy : IReportGroupPolicy
    {
        public List<Range> StacksizeRanges;
        public static List<Range> CashReportStacksizes = new List<Range>
        {
            new Range(0, 20), // 0-20BB
            new Range(20, 40),  //20-40BB
            new Range(40, 80),  //40-80BB
            new Range(80, 120), // 80-120BB
            new Range(120, 200), // 120-200BB
            new Range(200, 300), //200-300BB
            new Range(300, double.PositiveInfinity), // 300BB or more
        };
        public static List<Range> TourneysReportStacksizes = new List<Range>() {
            new Range(0, 10),// 0-10BB
            new Range(10, 15),  // 10-15BB
            new Range(15, 25), // 15-25BB
            new Range(25, 40), // 25-40BB
            new Range(40, 70),// 40-70BB
            new Range(70, 100), // 70-100BB
            new Range(100,  double.PositiveInfinity), // 100BB or more            
        };

        public StackSizesReportPolicy(List<Range> stacksizeRanges)
        {
            StacksizeRanges = stacksizeRanges;
        }

        public object GetGroup(ReportHandData reportHandData)
        {
            // Both operands are cast to double so the ratio keeps its fraction: 2550 / 100 = 25.5
            // BB, which falls in the tournament 25–40 range. The first matching range in list
            // order wins, and if none matches, FirstOrDefault's default is returned.
            return StacksizeRanges.FirstOrDefault(x => x.Contains((double)reportHandData.InitialStackSize / (double)reportHandData.BBAmount, 0));
        }
    }
}
