/*
 * Opens the main statistics popup for a player and reopens it with another popup profile.
 * ShowMainPopup gathers everything the popup needs: the player's statistics from a cache unless
 * one is passed in, notes, a game type, a profile, an optional hero name and event aggregators. It
 * then scans the open windows, closing other players' main popups unless they are pinned, and
 * brings forward an existing popup for the same player instead of opening a second one.
 * ReopenMainPopup closes the player's current main popup before calling ShowMainPopup, so a new
 * window is built with the changed profile rather than the old one being reused. It then moves the
 * new window to where the old one stood.
 */
using Common;
using Gurock.SmartInspect;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Common;
using ZenreVex.Poker;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataView
{
    public class StatisticsPopupService
    {
        /// <summary>
        /// Resolved from Workflow when the type is first used, so those services must already be
        /// registered by then.
        /// </summary>
        static PsdCache psdCache = Workflow.Get<PsdCache>();
        static PlayerNotesProvider playerNotesProvider = Workflow.Get<PlayerNotesProvider>();
        static IProfileForGametypeProvider profileForGametypeProvider = Workflow.Get<IProfileForGametypeProvider>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ShowPopupEditorPreview()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReopenMainPopup(MainPopupViewModel mainPopupViewModel, GameTypeOption gameType, int profileId, bool isHerosStatisticsMode = false)
        {
            var popupLocation = new System.Windows.Point(0, 0);
            System.Windows.Window existPopup = null;

            // The cloned context carries the requested profile and mode into ShowMainPopup, which
            // keeps a profile already set on the context.
            var context = mainPopupViewModel.Context.Clone();
            context.PopupProfile = profileId.GetEntity<PopupProfile>();
            context.IsHerosStatisticsMode = isHerosStatisticsMode;

            // The player's open main popup is closed; the new one opens at its place.
            var window = global::Common.AppWindowsHelper.FindWindow(x => PopupHelper.GetIsMainPopup(x) && PopupHelper.GetPlayer(x).Equals(mainPopupViewModel.Data.Player));
            // The position is read before closing so the replacement can take the same place.
            popupLocation = new System.Windows.Point(window.Left, window.Top);
            window.Close();

            var nickname = mainPopupViewModel.Nickname;
            var room = mainPopupViewModel.Data.Player.Room;

            existPopup = ShowMainPopup(nickname, room, gameType, context);
            // A position of exactly (0,0) is treated as "none", so a window that stood at the
            // screen origin keeps the default placement. A null result, for example from a missing
            // profile, is skipped.
            if (existPopup != null && !popupLocation.Equals(new System.Windows.Point(0, 0)))
            {
                existPopup.Left = popupLocation.X;
                existPopup.Top = popupLocation.Y;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static System.Windows.Window ShowMainPopup(string nickname, ZenreVex.Poker.Rooms room, GameTypeOption gameType = null, StatisticsViewContext context = null,
            ZenreVex.ParseAndProcess.Hand currentHand = null, ZenreVex.DataModel.PlayersStatisticsData psd = null)
        {
            // Null, empty or whitespace-only nicknames show a dialog and open nothing.
            if (string.IsNullOrWhiteSpace(nickname))
            {
                Workflow.Get<IMessageDialogService>().ShowOkDialog("Undefined player nickname");
                return null;
            }

            context = context ?? new StatisticsViewContext();
            var isHerosStatisticsMode = context.IsHerosStatisticsMode;
            var nicknameRoom = nickname.ToNicknameRoom(room);
            
            // A caller-supplied psd wins over the cache.
            if (psd == null)
                psd = psdCache.GetItem(nicknameRoom);

            var playerNotes = playerNotesProvider.GetNotes(nicknameRoom);

            var gto = gameType;
            // With no game type given, it comes from the player's major game type id. If that is
            // unknown, it falls back to the first configured type, and then to a new default
            // option, so gto is never null below.
            if (gameType == null)
            {
                gto = ConfigGameTypes.I.GetGameType(psd.GetMajorGameTypeId());
                if (gto == null)
                    gto = ConfigGameTypes.I.FirstGameType ?? new GameTypeOption(); //insurence in case of no compatible game types options
            }

            context.IsMainPopup = true;
            context.IsStatsPopup = true;
            // A profile already on the context, such as one set by ReopenMainPopup, takes priority
            // over the game type's profile.
            if (context.PopupProfile == null)
                context.PopupProfile = gto.PopupProfile;

            if (isHerosStatisticsMode)
                context.HeroName = ConfigRooms.I.GetHeroname(room) ?? ConfigHeronames.I.GetHeroname(room);

            // The last fallback is the first stored profile; if none exists, a warning is logged
            // and null is returned with no window.
            if (context.PopupProfile == null)
            {
                LogSessions.Main.LogWarning("StatosticsPopupService.ShowMainPopup: No PopupProfile for gametype = " + gto);
                context.PopupProfile = Workflow.Get<Repository<PopupProfile>>().ListObjects.FirstOrDefault();
                if (context.PopupProfile == null)
                    return null;
            }

            // Aggregators are created only when missing, so a context passed in keeps its existing
            // ones.
            context.FilterStatDataEventAggregator = context.FilterStatDataEventAggregator ?? new FiltersDataChangedEventAggregator();
            context.DisplayDataEventAggregator = context.DisplayDataEventAggregator ?? new DisplayDataChangedEventAggregator();
            context.BadgeActivatedEventAggregator = context.BadgeActivatedEventAggregator ?? new PlayerBadgeActivatedEventAggregator();
            context.BadgeDeactivatedEventAggregator = context.BadgeDeactivatedEventAggregator ?? new PlayerBadgeDeactivatedEventAggregator();
            context.ExpressionEventAggregator = context.ExpressionEventAggregator ?? new ExpressionStatChangedEventAggregator();


            // Main popups for other players are closed unless pinned. A main popup for this same
            // player is activated and returned as it is, and the scan stops there, so no new
            // window is opened and the prepared context is not applied.
            foreach (System.Windows.Window item in System.Windows.Application.Current.Windows)
            {
                if (PopupHelper.GetIsMainPopup(item))
                {
                    var currentNickname = PopupHelper.GetPlayer(item);
                    if (!currentNickname.Equals(nicknameRoom))
                        item.CloseIfNotPinned();
                    else
                    {
                        item.Activate();
                        return item;
                    }
                }
            }

            // Hero mode reads hero-specific hand counts and statistics for gto.Id; otherwise the
            // player's own figures are used.
            var result = ManualPopupHelper.OpenMainPopup(new StatisticsViewData
            {
                CurrentHand = currentHand,
                GameTypeOption = gto,
                Psd = psd,
                HandsCount = isHerosStatisticsMode ? psd.GetHerosHandsCount(gto.Id) : psd.GetHandsCount(gto.Id),
                GameTypeStatData = isHerosStatisticsMode ? psd.GetHerosGameTypeDataFull(gto.Id) : psd.GetGameTypeDataFull(gto.Id),
                PlayerNotes = playerNotes,
                FilterIdsWithNotes = playerNotes.GetFilterIdsWithNotes()
            }, context, context.PopupProfile);

            return result;
        }
    }
}
