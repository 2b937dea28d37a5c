using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Config;
using ZenreVex.FilterEditor;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace Tests.Model
{
    [Collection("CurrentDirectory")]
    public class ModelTests
    {
        [Fact]
        public void ConfigSavedFalseOverTrueDefaultLoadsBack()
        {
            var cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Directory.CreateTempSubdirectory("zv-model-").FullName;
            try
            {
                var config = new ConfigReplayer { ShowOpponentsCards = false, AutoPlayActionIntervalMs = 250 };
                config.ReplayersForRooms[Rooms.PokerStars] = "stars";
                config.Save();

                var loaded = new ConfigReplayer().Load();
                Assert.False(loaded.ShowOpponentsCards);
                Assert.True(loaded.ShowHerosCards);
                Assert.Equal(250, loaded.AutoPlayActionIntervalMs);
                Assert.Equal("stars", loaded.ReplayersForRooms[Rooms.PokerStars]);
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }
        }

        [Fact]
        public void RoomsWithoutFileGetDefaultsAndBackFilledRooms()
        {
            var cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Directory.CreateTempSubdirectory("zv-model-").FullName;
            try
            {
                var rooms = new ConfigRooms().Load();

                // Default leaves Unrecognized out; Load adds it back with the default seats.
                Assert.Equal(5, rooms.RoomsOptions.Single(x => x.Room == Rooms.Unrecognized).GetPreferedSeat(9));
                Assert.Equal(6, rooms.RoomsOptions.Single(x => x.Room == Rooms.IPoker).GetPreferedSeat(10));
                // No 8-max option: the nearest table size (9) decides.
                Assert.Equal(5, rooms.RoomsOptions.Single(x => x.Room == Rooms.PokerStars).GetPreferedSeat(8));
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }
        }

        [Fact]
        public void RoomWithEveryPreferredSeatRemovedGivesNoSeatAfterReload()
        {
            var cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Directory.CreateTempSubdirectory("zv-model-").FullName;
            try
            {
                var rooms = new ConfigRooms().Load();
                rooms.RoomsOptions.Single(x => x.Room == Rooms.PokerStars).SeatOptions.Clear();
                rooms.Save();

                // An empty list is not written, so it loads back as null.
                Assert.Equal(0, new ConfigRooms().Load().GetPreferedSeat(9, Rooms.PokerStars));
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }
        }

        [Fact]
        public void ActionsTabWritesBackStreetsRowsAndSizes()
        {
            var filter = new Filter();
            filter.SetActions(Streets.Flop,
                new List<ActionInFilter> { new ActionInFilter { Type = ActionTypes.Bet, Positions = Positions.BTN } },
                new List<ActionInFilter>
                {
                    new ActionInFilter { Type = ActionTypes.Raise, IsPlayersAction = true, Pars = new Dictionary<ActionParameters, double> { { ActionParameters.AmountToPotLeft, 0.5 } } }
                });

            var result = new FilterActionTabViewModel(filter, new UndoRedoManager()).GetModel(new Filter());

            var flop = result.Streets.Single();
            Assert.Equal(Streets.Flop, flop.Street);
            Assert.Equal(2, flop.ActionRows.Count);
            Assert.Equal(Positions.BTN, flop.ActionRows[0].Actions.Single().Positions);
            var raise = flop.ActionRows[1].Actions.Single();
            Assert.True(raise.IsPlayersAction);
            Assert.Equal(0.5, raise.Pars[ActionParameters.AmountToPotLeft]);
            // The first row has no player action, so no hero action is common to all rows.
            Assert.Null(result.GetLastHerosActionInFilter());
        }
    }
}
