using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace Tests.DataView
{
    public class DiagramDataAndOptionsTests
    {
        [Fact]
        public void PreflopHandIdsNewestFirstUnlessBigDb()
        {
            var data = new PreflopDiagramDataMemoryLight();
            data.AddHand(new PocketCards("AhKd"), 1, false, false, 10, true, 0, 0);
            data.AddHand(new PocketCards("7c2d"), 2, false, false, 30, false, 0, 0);
            data.AddHand(new PocketCards("7c2d"), 2, false, false, 30, false, 1, 0);
            data.AddHand(new PocketCards("QsQd"), 3, false, false, 20, true, 0, 0);

            Assert.Equal(new[] { 1, 2, 3 }, data.GetHandsIdsAll(isBigDb: true).ToArray());
            Assert.Equal(new[] { 2, 3, 1 }, data.GetHandsIdsAll().ToArray());
            Assert.Equal(new[] { 3, 1 }, data.GetHandsIdsAll(true, false).ToArray());
        }

        [Fact]
        public void DisplayOptionsCompareListsByItems()
        {
            var a = new DisplayOptions { FiltersToHit = new List<int> { 5 }, IncludingRooms = new List<Rooms> { Rooms.PokerStars } };
            var b = new DisplayOptions { FiltersToHit = new List<int> { 5 }, IncludingRooms = new List<Rooms> { Rooms.PokerStars } };

            Assert.True(a.CollectionPropertiesEquals(b));
            b.FiltersToHit.Add(6);
            Assert.False(a.CollectionPropertiesEquals(b));
            b.FiltersToHit.Remove(6);
            b.IsReg = true;
            Assert.False(a.CollectionPropertiesEquals(b));
        }
    }
}
