using System.Collections.Generic;
using Xunit;
using ZenreVex.DataView;
using ZenreVex.Poker;

namespace Tests.DataView
{
    public class PlayerDataEventAggregatorTests
    {
        [Fact]
        public void OnlySubscribersOfTheSameIdPlayerAndKeyAreCalled()
        {
            var aggregator = new PlayerDataEventAggregator<int>();
            var alice = new NicknameRoom { Nickname = "alice", Room = Rooms.PokerStars };
            var bob = new NicknameRoom { Nickname = "bob", Room = Rooms.PokerStars };
            var got = new List<string>();
            aggregator.Subscribe(7, alice, null, x => got.Add("alice7:" + x));
            aggregator.Subscribe(7, bob, null, x => got.Add("bob7:" + x));
            aggregator.Subscribe(8, alice, "cash", x => got.Add("alice8cash:" + x));

            aggregator.OnDataChanged(alice, 7, null, 1);
            aggregator.OnDataChanged(alice, 8, null, 2);
            aggregator.OnDataChanged(alice, 8, "cash", 3);

            Assert.Equal(new[] { "alice7:1", "alice8cash:3" }, got);
        }
    }
}
