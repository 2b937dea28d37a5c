/*
 * Builds HudData snapshots of a hand for HUD display: one at hand start and one after each action.
 * The providers are looked up once from Workflow in the static constructor and shared by both
 * methods. Each method uses the profile passed in, or else the provider's profile for the hand's
 * GameType, and returns null after a warning when there is none. The action snapshot runs every
 * display filter of the profile's popup proxy against the hand. It groups the hit filter ids by
 * nickname and passes each player's list into that player's display data.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Методы, которые объединяют <see cref="HudData"/>, <see cref="Hand"/>, <see cref="HudProfile"/>, <see cref="ReplayersProxies"/>.
    /// </summary>
    public class HudDataHelper
    {
        private static readonly HudProfileProxyProvider hudProfileProxyProvider;
        private static readonly FilterCheckProxyProvider filterCheckProxyProvider;

        /// <summary>
        /// Public and writable, so callers can replace the provider that the static constructor
        /// set.
        /// </summary>
        public static IProfileForGametypeProvider ProfileForGametypeProvider;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HudData GetHudDataOnHandStart(Hand hand, HandSources handSource, PlayerInHand playerOnPrefferedSeat, SessionAdvanced logSes, HudProfile hudProfile = null)
        {
            // An explicit hudProfile argument takes precedence over the one looked up by GameType.
            hudProfile = hudProfile ?? ProfileForGametypeProvider.GetHudProfile(hand.GameType);
            if (hudProfile == null)
            {
                logSes.LogErrorUnqiue("HudProfile for GameTypeOption = {0} is null in the ReplayerHudController.OnHandStateChanged", null, Gurock.SmartInspect.Level.Warning);
                return null;
            }

            // The start snapshot is marked as the initial state and has no per-player display data
            // or filter hits. The preferred seat falls back from the given player to HeroPlayer,
            // then to HeroPlayerSitOuted.
            HudData hudData = new HudData
            {
                Hand = hand,
                GameTypeOption = hand.GameTypeOption,
                IsInitialHandState = true,
                HandSource = handSource,
                HudProfile = hudProfile,
                TableHwnd = hand.TableHwnd,
                TableName = hand.TableName,
                PlayerDynamicDisplayDatas = null,
                PlayerOnPrefferedSeat = playerOnPrefferedSeat ?? hand.HeroPlayer ?? hand.HeroPlayerSitOuted,
                HudPopupProxy = hudProfileProxyProvider.GetProxy(hudProfile.Id),
                MainPopupProfile = ProfileForGametypeProvider.GetPopupProfile(hand.GameType),
                DynamicMessage = hand.DynamicMessage,
            };

            return hudData;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HudData GetHudDataOnActionInHand(Hand hand, HandSources handSource, PlayerInHand playerOnPrefferedSeat, SessionAdvanced logSes, HudProfile hudProfile = null)
        {
            // A hand without a table window handle is rejected with an exception before any
            // profile lookup; unlike a missing profile, this is not turned into a null result.
            if (hand.TableHwnd == System.IntPtr.Zero)
                throw new System.InvalidOperationException("hand.TableHwnd can't be zero");

            hudProfile = hudProfile ?? ProfileForGametypeProvider.GetHudProfile(hand.GameType);
            if (hudProfile == null)
            {
                logSes.LogErrorUnqiue("HudProfile for GameTypeOption = {0} is null in the ReplayerHudController.OnHandStateChanged", null, Gurock.SmartInspect.Level.Warning);
                return null;
            }

            PopupProxy popupProxy = hudProfileProxyProvider.GetProxy(hudProfile.Id);
            // Maps each nickname to the ids of the display filters that the player hit in this
            // hand.
            var playersHitedFilters = new Dictionary<string, List<int>>();

            HandAnalyzer ha = new HandAnalyzer(hand, new ActionHitsRanges());
            // With no popup proxy, no filter is checked and the map stays empty.
            if (popupProxy != null)
                foreach (FilterCheckProxy fi in popupProxy.DisplayFiltersProxies)
                {
                    // CheckCases gives the nicknames that hit the filter, or null. For example, if
                    // filter 7 is hit by A and B and filter 9 by A, the map becomes A to [7, 9]
                    // and B to [7].
                    List<string> nicknames = ha.CheckCases(fi);
                    if (nicknames != null)
                        nicknames.ForEach(x => playersHitedFilters.AddOrAddToList(x, fi.BaseFilter.Id));
                }

            HudData hd = new HudData
            {
                Hand = hand,
                HandSource = handSource,
                HudProfile = hudProfile,
                GameTypeOption = hand.GameTypeOption,
                TableHwnd = hand.TableHwnd,
                TableName = hand.TableName,
                PlayerDynamicDisplayDatas = hand.Players.Select(x => PlayerDynamicDisplayDataHelper.GetData(hand, x, playersHitedFilters.GetValue(x.Nickname))).ToList(),
                PlayerOnPrefferedSeat = playerOnPrefferedSeat ?? hand.HeroPlayer ?? hand.HeroPlayerSitOuted,
                HudPopupProxy = popupProxy,
                MainPopupProfile = ProfileForGametypeProvider.GetPopupProfile(hand.GameType),
                PlayersHitedFilters = playersHitedFilters,
                DynamicMessage = hand.DynamicMessage,
            };

            return hd;
        }

        #region Class Constructor

        /// <summary>
        /// The static constructor runs before the first use of HudDataHelper, so all three services
        /// must already be available from Workflow by then.
        /// </summary>
        static HudDataHelper()
        {
            hudProfileProxyProvider = Workflow.Get<HudProfileProxyProvider>();
            filterCheckProxyProvider = Workflow.Get<FilterCheckProxyProvider>();

            ProfileForGametypeProvider = Workflow.Get<IProfileForGametypeProvider>();
        }

        #endregion
    }
}
