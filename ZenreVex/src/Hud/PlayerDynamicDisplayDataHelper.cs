/*
 * Builds the per-player display snapshot for one hand by copying the player's preflop and street
 * flags. It converts the player's effective stacks into big blinds and M using the hand's own
 * blind and M values.
 */
using Common;
using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using LinqExtensions = Common.LinqExtensions;

namespace ZenreVex.Hud
{
	public class PlayerDynamicDisplayDataHelper
	{
        #region Methods

        /// <summary>
        /// A null filter list becomes an empty set, so HitedDisplayFiltersIds is never null.
        /// </summary>
        public static PlayerDynamicDisplayData GetData(Hand hand, PlayerInHand player, List<int> hitedDisplayFilters)
        {
            // Effective stacks that are null stay null; otherwise they are divided by
            // hand.BBAmount or hand.M before RoundDeviation, for example 1500 over a 100 big blind
            // gives 15. IsHeroFolded is true when the hand has no hero at all.
            var result = new PlayerDynamicDisplayData()
            {
                Player = player.Nickname.ToNicknameRoom(hand.Room),

                CurrentStreet = hand.LastStreet,

                HitedDisplayFiltersIds = hitedDisplayFilters != null ? LinqExtensions.ToHashSet(hitedDisplayFilters) : new HashSet<int>(),

                IsFolded = player.IsFolded,
                OpenRaisedPreflop = player.OpenRaisedPreflop,

                Called3betPreflop = player.Called3betPreflop,
                CalledOpenRaisePreflop = player.CalledOpenRaisePreflop,
                Did3betPreflop = player.Did3betPreflop,

                IsHeadsUpOnFlop = player.WasHuOnFlop,

                EffStackOnFirstActionInBB = player.EffStackOnFirstAction == null ? null as double? : (player.EffStackOnFirstAction.Value / hand.BBAmount).RoundDeviation(),
                EffStackOnFirstActionInM = player.EffStackOnFirstAction == null ? null as double? : (player.EffStackOnFirstAction.Value / hand.M).RoundDeviation(),

                EffStackOnFirstActionAmongVpipedInBB = player.EffStackAmongVpipedOnFirstAction == null ? null as double? : (player.EffStackAmongVpipedOnFirstAction.Value / hand.BBAmount).RoundDeviation(),
                EffStackOnFirstActionAmongVpipedInM = player.EffStackAmongVpipedOnFirstAction == null ? null as double? : (player.EffStackAmongVpipedOnFirstAction.Value / hand.M).RoundDeviation(),

                PlayersLeftCount = hand.PlayersLeftCount,

                IsHeroFolded = !hand.HasHero || hand.GetHero().IsFolded,
            };

            return result;
        }

        #endregion
    }
}
