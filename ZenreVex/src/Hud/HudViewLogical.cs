using System;
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataView;

namespace ZenreVex.Hud
{
    public partial class HudViewLogical
    {
        /// <summary>
        /// Lays out the menu and, for every player but the configured hero, the stat page items of
        /// the profile whose display options the player meets.
        /// </summary>
        public HudViewLogical(HudData hudData, Size hudAreaSize, Size tableWindowAreaSize, ISwitchProfileDialogObserver iSwitchProfileDialogObserver)
        {
            _session = hudData.TableHudManager?.Log ?? LogSessions.Hud;
            _hudWindowAreaSize = hudAreaSize;
            _tableWindowAreaSize = tableWindowAreaSize;
            // The gap around the table on each side.
            _hudTableListAreaSize = new Size((hudAreaSize.Width - tableWindowAreaSize.Width) / 2, (hudAreaSize.Height - tableWindowAreaSize.Height) / 2);
            _playerStatisticsDataProvider = Workflow.Get<IPlayerStatisticsDataProvider>();
            _playerNotesProvider = Workflow.Get<PlayerNotesProvider>();
            DisplayDataChangedEventAggregator = new DisplayDataChangedEventAggregator();

            var isReplayer = hudData.HandSource == HandSources.Replayer;
            _statisticsViewContext = new StatisticsViewContext
            {
                TableHudManager = hudData.TableHudManager,
                IsHud = true,
                HudProfile = hudData.HudProfile,
                PopupProfile = hudData.MainPopupProfile,
                IsEditorsPreview = hudData.IsEditorsPreview,
                IsReplayer = isReplayer,
                ISwitchProfileDialogObserver = iSwitchProfileDialogObserver,
                DisplayDataEventAggregator = DisplayDataChangedEventAggregator,
                PlayerOnPrefferedSeat = hudData.PlayerOnPrefferedSeat,
                HeroName = hudData.Hand.Heroname
            };
            _noteGroups = _statisticsViewContext.NoteGroups;
            _hudDataNew = hudData;

            var hand = hudData.Hand;
            var menu = new HudMenuLogical
            {
                GameType = hudData.GameTypeOption,
                HudProfileId = hudData.HudProfile.Id,
                ISwitchProfileDialogObserver = iSwitchProfileDialogObserver,
                TableHwnd = hudData.TableHwnd,
                IsReplayer = isReplayer,
                HudDeltaParams = new HudDeltaParams(hand.Room, hand.TableSize, hudData.GameType, 0, Guid.Empty, isReplayer)
            };
            var menuPosition = HudDeltaHelper.GetPosition(menu.HudDeltaParams, _tableWindowAreaSize, _hudTableListAreaSize);
            AddLogicalChild(menu.WithMargin(menuPosition.X, menuPosition.Y, 0, 0).AlignTopLeft());

            foreach (var player in hand.Players.Where(x => x != hand.HeroPlayerByConfig))
            {
                var data = CreateStatisticsViewData(player, hudData);
                var items = hudData.HudProfile.Popup.StatPages.SelectMany(x => x.StatPageItems).Where(x => x.DisplayOptions == null
                    || DisplayOptionsHelper.HitsInitialOptions(hand, player, hudData.PlayerOnPrefferedSeat, x.DisplayOptions, data.HandsCount, !player.IsReg, data.GameTypeStatData, x.ContentFilterId ?? 0)
                    && (data.PlayerDynamicDisplayData == null || DisplayOptionsHelper.HitsDynamicOptions(x.DisplayOptions, data.PlayerDynamicDisplayData)));

                foreach (var item in items)
                    AddChildStatPageItemView(item, player, hudData, data, _statisticsViewContext);
            }
        }
    }
}
