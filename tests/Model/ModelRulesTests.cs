using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;
using HandValues = ZenreVex.HandValues;
using Range = ZenreVex.Common.Range;

namespace Tests.Model
{
    public class ModelRulesTests
    {
        [Fact]
        public void FilterLastStreetTakesTheLaterOfActionsAndHandStrength()
        {
            var filter = new Filter().SetActions(Streets.Preflop, new ActionInFilter { Type = ActionTypes.Raise, IsPlayersAction = true });
            Assert.Equal(Streets.Preflop, filter.GetLastStreet());
            Assert.True(filter.IsLastPlayersActionRaise());

            filter.HandStregth.Card = new HandStrengthCard { Items = { new HandStrengthCardCell { TurnHandValueMask = (HandValues)1 } } };
            Assert.Equal(Streets.Turn, filter.GetLastStreet());
        }

        [Fact]
        public void ReplaceOptionsCopiesNonDefaultsAndClearsTheOppositeFlag()
        {
            var options = new DisplayOptions { IsReg = true, IsInPositionToHero = true };
            Assert.True(new DisplayOptions().IsDefault());
            Assert.False(options.IsDefault());

            options.ReplaceOptions(new DisplayOptions { IsFish = true, HandsRange = new Range(10, 100) });

            Assert.Equal((true, false, true), (options.IsFish, options.IsReg, options.IsInPositionToHero));
            Assert.Equal(new Range(10, 100), options.HandsRange);
        }

        [Fact]
        public void DefaultGameTypesFindTheirOptionAndJudgeRegulars()
        {
            var config = new ConfigGameTypes().Default();
            Assert.Throws<InvalidOperationException>(() => config.GetGameTypeOrThrow(9));
            var cash = config.GetGameTypeOrThrow(1).FishRegOption;

            // 60 hands, VPIP 25, PFR 20, no limps: a regular by the default ranges; 40 hands are too few.
            Assert.True(cash.IsReg(new BaseStats { Hands = 60, VpipOpps = 100, VpipCases = 25, PfrCases = 20 }));
            Assert.False(cash.IsReg(new BaseStats { Hands = 40, VpipOpps = 100, VpipCases = 25, PfrCases = 20 }));
            Assert.False(cash.IsReg(new BaseStats { Hands = 60, VpipOpps = 100, VpipCases = 50, PfrCases = 10 }));
        }

        [Fact]
        public void HighlyLockedUnpurchasedEntityIsRemoved()
        {
            var repository = Workflow.Get<Repository<Badge>>();
            Badge Entity(int id, bool locked, bool removable) => new Badge { Id = id, Name = "b" + id, IsLocked = locked, ShouldBeRemovedIfNotPurchased = removable, PackId = "pack" };
            repository.ListObjects.AddRange(new[] { Entity(1, true, true), Entity(2, true, false), Entity(3, false, true) });

            ModelModule.RemoveHighlyLockedMultiEntities<Badge>();

            Assert.Equal(new[] { 2, 3 }, repository.ListObjects.Select(x => x.Id));
        }
    }
}
