using System;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace Tests.Model
{
    public class StatisticalExpressionTests
    {
        [Fact]
        public void ParseNamesReplacesLongestFilterNamesByIds()
        {
            var id = new Random().Next(1000000, 2000000);
            MultyEntityExtensions.FiltersRep.Value.AddObject(new Filter { Id = id, Name = "VPIPx" + id });
            MultyEntityExtensions.FiltersRep.Value.AddObject(new Filter { Id = id + 1, Name = "VPIPx" + id + " BTN" });

            var expression = StatisticalExpression.ParseNames($"[VPIPx{id} BTN] > [VPIPx{id}]");

            Assert.Equal($"[{id + 1}] > [{id}]", expression.Value);
            Assert.Equal(new[] { id, id + 1 }, expression.FiltersIds.OrderBy(x => x));
        }

        [Fact]
        public void StatRangeNeedsValueInRangeAndEnoughOpportunities()
        {
            var range = new FilterStatRange { Range = new ZenreVex.Common.Range(20, 30), MinOpportuniesCount = 10 };

            Assert.True(StatRangesHelper.HitsStatsRange(range, new StatValue { Value = 25, Opps = 10 }));
            Assert.False(StatRangesHelper.HitsStatsRange(range, new StatValue { Value = 25, Opps = 9 }));
            Assert.False(StatRangesHelper.HitsStatsRange(range, new StatValue { Value = 31, Opps = 50 }));
            Assert.False(StatRangesHelper.HitsStatsRange(range, new StatValue { Value = null, Opps = 50 }));
        }
    }
}
