/*
 * Keeps a HUD's per-player panels in step with each new hand snapshot. Update swaps the snapshots
 * and sends each player whose dynamic display data changed to OnDynamicDisplayDataChanged. That
 * method drops panels whose display options no longer match and adds configured stat page items
 * that now qualify, placing each one through AddChildStatPageItemView. Update then prunes the
 * panels of folded players. OnTableSizeChanged moves every panel to fit a new table size. Each
 * child's stored HudDeltaParams, together with the shared area sizes, fixes its position, and
 * RequiresUpdate is raised whenever the child list changes.
 */
namespace ZenreVex.Hud
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Windows;
    using global::Common;
    using Gurock.SmartInspect;
    using ZenreVex.Common;
    using ZenreVex.Config;
    using ZenreVex.DataModel;
    using ZenreVex.DataView;
    using ZenreVex.Database;
    using ZenreVex.Model;
    using ZenreVex.ParseAndProcess;
    using ZenreVex.Poker;

    public partial class HudViewLogical : GridLogical
    {
        private IPlayerStatisticsDataProvider _playerStatisticsDataProvider;
        private PlayerNotesProvider _playerNotesProvider;
        public DisplayDataChangedEventAggregator DisplayDataChangedEventAggregator;
        /// <summary>
        /// Seat rotation, subtracted from each player's seat number before a panel's position is
        /// worked out.
        /// </summary>
        public int Offset;
        private List<NoteGroup> _noteGroups;
        private StatisticsViewContext _statisticsViewContext;
        /// <summary>
        /// Previous snapshot; Update compares against it so that unchanged players are not rebuilt.
        /// </summary>
        private HudData _hudDataOld;
        private HudData _hudDataNew;
        private readonly Size _hudWindowAreaSize;
        /// <summary>
        /// Replaced by OnTableSizeChanged, so children added later are placed against the latest
        /// table size.
        /// </summary>
        private Size _tableWindowAreaSize;
        private readonly Size _hudTableListAreaSize;
        private SessionAdvanced _session;
        /// <summary>
        /// Runs the constructor inside a task started by Task.Factory.StartNew, and the awaiting
        /// caller receives the built view.
        /// </summary>
        public static async Task<HudViewLogical> InitAsync(
            HudData hudData,
            Size hudAreaSize,
            Size tableWindowAreaSize,
            ISwitchProfileDialogObserver iSwitchProfileDialogObserver)
        {
            return await Task.Factory.StartNew(() => new HudViewLogical(hudData, hudAreaSize, tableWindowAreaSize, iSwitchProfileDialogObserver));
        }

        public void Update(HudData hudData)
        {
            _session.EnterMethod("HudViewLogical.Update");
            try
            {
                // The shift must happen first, because the comparison below reads _hudDataOld
                // while the panel-building code reads _hudDataNew.
                _hudDataOld = _hudDataNew;
                _hudDataNew = hudData;

                hudData.LogPlayerDynamicDisplayDatas(_session);

                foreach (var displayData in hudData.PlayerDynamicDisplayDatas)
                {
                    // When the old snapshot is the initial hand state, oldData stays null and
                    // every player counts as changed. Players are matched by object.Equals on
                    // Player.
                    var oldData = _hudDataOld.IsInitialHandState ? null : _hudDataOld.PlayerDynamicDisplayDatas?.FirstOrDefault(x => object.Equals(x.Player, displayData.Player));
                    // While restrictions are applied, no panels are added or removed here and
                    // nothing is published, although the fold handling below still runs.
                    if (!_statisticsViewContext.IsRestrictionsApllied && (oldData == null || !displayData.Equals(oldData)))
                    {
                        OnDynamicDisplayDataChanged(displayData);
                        DisplayDataChangedEventAggregator.Publish(displayData);
                    }

                    // The hero-folded rule is ignored in the replayer, but the plain folded rule
                    // applies there too.
                    if ((displayData.IsFolded && ConfigHudGeneral.I.HideHudIfFolded) || (displayData.IsHeroFolded && ConfigHudGeneral.I.HideHudIfHeroFolded && !_statisticsViewContext.IsReplayer))
                    {
                        var itemsToRemove = Children.OfType<StatPageItemViewLogical>().Where(x => x.Player.Equals(displayData.Player)).ToList();
                        foreach (var item in itemsToRemove)
                        {
                            // A stats table that still has cells to show after a fold stays and is
                            // told of the fold; every other kind of item is removed.
                            if (item.FirstChild is StatsTableViewLogical statsTable)
                            {
                                if (statsTable.HasCellsToShowAfterFold())
                                {
                                    statsTable.OnPlayerFolded();
                                }
                                else
                                {
                                    Children.Remove(item);
                                }
                            }
                            else
                            {
                                Children.Remove(item);
                            }
                        }

                        // This is raised whenever a panel matched, even if it was only notified
                        // and not removed.
                        if(itemsToRemove.Count > 0)
                        {
                            RequiresUpdate = true;
                        }
                    }
                }

                OnUpdateFinished();
            }
            catch (Exception ex)
            {
                // The exception is logged as a warning and swallowed, so LeaveMethod below still
                // pairs with EnterMethod.
                LogSessions.Hud.LogExceptionUnique("in HudViewLogical.Update", ex, null, Level.Warning);
            }
            _session.LeaveMethod("HudViewLogical.Update");
        }

        private StatisticsViewData CreateStatisticsViewData(PlayerInHand playerInHand, HudData hudData)
        {
            // Statistics and notes are keyed by nickname plus room, so the same nickname in
            // another room gets separate data.
            var nicknameRoom = playerInHand.Nickname.ToNicknameRoom(hudData.Hand.Room);
            var psd = _playerStatisticsDataProvider.GetPsd(nicknameRoom);
            // Dynamic display data is matched here by nickname, whereas Update matches it by
            // Player equality. The result is null when the snapshot has no such list or no entry
            // for the player.
            return new StatisticsViewData
            {
                Psd = psd,
                HandsCount = psd.GetHandsCount(hudData.Hand.GameTypeOption.Id),
                GameTypeStatData = psd.GetGameTypeDataFull(hudData.Hand.GameTypeOption.Id),
                CurrentHand = hudData.Hand,
                GameTypeOption = hudData.Hand.GameTypeOption,
                NoteGroups = _noteGroups,
                PlayerNotes = _playerNotesProvider.GetNotes(nicknameRoom),
                FilterIdsWithNotes = _playerNotesProvider.GetNotes(nicknameRoom).GetFilterIdsWithNotes(),
                PlayerInHand = playerInHand,
                PlayerDynamicDisplayData = hudData.PlayerDynamicDisplayDatas?.FirstOrDefault(x => x.Player.Nickname == playerInHand.Nickname)
            };
        }

        private Point AddChildStatPageItemView(StatPageItem statPageItem, PlayerInHand player, HudData hudData, StatisticsViewData statisticsViewData, StatisticsViewContext statisticsViewContext)
        {
            // The seat is rotated into the range 1..TableSize with a single wrap. For example,
            // seat 2 with Offset 4 at a 6-max table gives -2, then 4; seat 5 with Offset -3 gives
            // 8, then 2. This holds only while Offset lies within ±TableSize.
            int seatNmb = player.SeatNmb - Offset;
            if (seatNmb > hudData.Hand.TableSize)
            {
                seatNmb -= hudData.Hand.TableSize;
            }
            else if (seatNmb <= 0)
            {
                seatNmb += hudData.Hand.TableSize;
            }

            var delta = new HudDeltaParams(
                hudData.Hand.Room,
                hudData.Hand.TableSize,
                hudData.GameType,
                seatNmb,
                statPageItem.IdInPage,
                _statisticsViewContext.IsReplayer);

            // The position comes from the delta and the current table size. The same delta is
            // handed to the child, so OnTableSizeChanged can recompute it later.
            var position = HudDeltaHelper.GetPosition(delta, _tableWindowAreaSize, _hudTableListAreaSize);
            AddLogicalChild(new StatPageItemViewLogical(statPageItem, statisticsViewData, statisticsViewContext, delta).WithMargin(position.X, position.Y, 0, 0).AlignTopLeft());
            return position;
        }

        public void OnDynamicDisplayDataChanged(PlayerDynamicDisplayData displayData)
        {
            // Builds fresh view data from the current snapshot for every call, then adds the panel
            // and flags a redraw.
            void AddOrUpdateStatPageItem(StatPageItem statPageItem, PlayerInHand playerInHand)
            {
                var statisticsViewData = CreateStatisticsViewData(playerInHand, _hudDataNew);
                AddChildStatPageItemView(statPageItem, playerInHand, _hudDataNew, statisticsViewData, _statisticsViewContext);
                RequiresUpdate = true;
            }

            // Only items with display options that no longer hit the dynamic options are removed.
            // Items with null DisplayOptions are never removed here. Removed items are also
            // flagged as out of the visual tree.
            var childsToRemove = Children.OfType<StatPageItemViewLogical>().Where(x => object.Equals(x.Player, displayData.Player) 
            && x.StatPageItem.DisplayOptions != null 
            && !DisplayOptionsHelper.HitsDynamicOptions(x.StatPageItem.DisplayOptions, displayData)).Cast<FrameworkElementLogical>().ToList();
            childsToRemove.ForEach(a =>
            {
                Children.Remove(a);
                a.IsRemovedFromVisualTree = true;
            });

            if (childsToRemove.Count > 0)
            {
                RequiresUpdate = true;
            }

            // The panel's player, found in the hand by nickname.
            var playerInHand = _hudDataNew.Hand.GetPlayer(displayData.Player.Nickname);

            // The configured hero never gets new panels, but the removals above still apply to the
            // hero.
            if (_hudDataNew.Hand.HeroPlayerByConfig != null && _hudDataNew.Hand.HeroPlayerByConfig == playerInHand)
            {
                return;
            }

            // A player without statistics data counts as 0 hands with no game-type data.
            var psd = _playerStatisticsDataProvider.GetPsd(displayData.Player);
            var handsCount = psd?.GetHandsCount(_hudDataNew.Hand.GameTypeOption.Id) ?? 0;
            var gameTypeStatData = psd?.GetGameTypeDataFull(_hudDataNew.Hand.GameTypeOption.Id);

            // An item qualifies when it has display options of the dynamic kind that hit both the
            // dynamic and the initial options. In the replayer it also qualifies under the
            // fold-related settings. A null ContentFilterId is passed on as 0.
            bool NeedToShow(StatPageItem x)
            {
                bool hitsOptions = x.DisplayOptions != null
                    && (x.DisplayOptions.CanMissOnStartButHitOnAction()
                        || _statisticsViewContext.IsReplayer && (x.DisplayOptions.HideWhenPlayerFolded || ConfigHudGeneral.I.HideHudIfFolded && !displayData.IsFolded))
                    && DisplayOptionsHelper.HitsDynamicOptions(x.DisplayOptions, displayData)
                    && DisplayOptionsHelper.HitsInitialOptions(_hudDataNew.Hand, playerInHand, _hudDataNew.PlayerOnPrefferedSeat, x.DisplayOptions, handsCount, !playerInHand.IsReg, gameTypeStatData, x.ContentFilterId ?? 0);

                // In the replayer, an item without display options is still allowed when
                // HideHudIfFolded is on and the player has not folded.
                if (!hitsOptions && !(_statisticsViewContext.IsReplayer && x.DisplayOptions == null && ConfigHudGeneral.I.HideHudIfFolded && !displayData.IsFolded))
                {
                    return false;
                }

                // An item with the same IdInPage already shown for this player is rejected, which
                // prevents duplicate panels.
                return !Children.OfType<StatPageItemViewLogical>().Any(y => y.StatPageItem.IdInPage == x.IdInPage && y.Player.Equals(displayData.Player));
            }

            // All items of every popup stat page are taken. Because Where is lazy, NeedToShow
            // checks each item only when the loop reaches it, after earlier items were already
            // added.
            var statPagesItemsWitchAllowedDisplayOptions = _hudDataNew.HudProfile.Popup.StatPages.SelectMany(x => x.StatPageItems)
                        .Where(NeedToShow);
            
            foreach (var statPageItem in statPagesItemsWitchAllowedDisplayOptions)
            {
                AddOrUpdateStatPageItem(statPageItem, playerInHand);
            }
        }

        public StatsTableViewLogical FindStatsTableViewLogical(StatsTable statsTable)
        {
            // Searches the stats tables one level under every stat page item using ==, and returns
            // null when none matches.
            return Children.OfType<StatPageItemViewLogical>().SelectMany(x => x.Children).OfType<StatsTableViewLogical>().FirstOrDefault(x => x.StatTable == statsTable);
        }

        /// <summary>
        /// The size is stored before the loop, so the new size stands even if repositioning throws
        /// midway.
        /// </summary>
        public void OnTableSizeChanged(Size newTableSize)//update margin of all inner views
        {
            _tableWindowAreaSize = newTableSize;
            try
            {
                foreach (var child in Children)
                {
                    // Children that are neither menus nor stat page items end up at margin 0,0.
                    Point p = new Point();
                    if (child is HudMenuLogical mv)
                    {
                        p = HudDeltaHelper.GetPosition(mv.HudDeltaParams, newTableSize, _hudTableListAreaSize);
                    }

                    if (child is StatPageItemViewLogical view)
                    {
                        p = HudDeltaHelper.GetPosition(view.HudDeltaParams, newTableSize, _hudTableListAreaSize);
                    }

                    child.Margin = new Thickness(p.X, p.Y, 0, 0);
                    // Copying the margin to RootView moves the element that is already rendered,
                    // not just the logical copy.
                    child.RootView.Margin = child.Margin;
                }
            }
            catch (Exception ex)
            {
                LogSessions.Main.LogExceptionUnique("in HudViewLogical.OnTableSizeChanged", ex, null, Level.Warning);
            }
        }

        /// <summary>
        /// SnapsToDevicePixels aligns the HUD's rendering to whole device pixels, which keeps edges
        /// sharp.
        /// </summary>
        public override FrameworkElement GetRootView()
        {
            var rootView = base.GetRootView();
            rootView.SnapsToDevicePixels = true;
            return rootView;
        }

        private void OnUpdateFinished()
        {
            // Runs only while the logging session is on, so the grouping and dumps cost nothing
            // otherwise.
            if (_session.IsOn())
            {
                var map = new Dictionary<string, List<StatPageItemViewLogical>>();
                foreach (StatPageItemViewLogical view in Children.OfType<StatPageItemViewLogical>())
                {
                    // Panels are grouped by nickname, so a player's items appear together in one
                    // inspector group.
                    map.AddOrAddToList(view.Player.Nickname, view);
                }

                var context = new InspectorViewerContext();
                foreach (KeyValuePair<string, List<StatPageItemViewLogical>> keyValuePair in map)
                {
                    context.StartGroup(keyValuePair.Key);
                    foreach (var item in keyValuePair.Value)
                    {
                        context.AppendKeyValue(item.StatPageItem.IdInPage.ToString(), string.Format("Position = {0}, Content = {1}", item.Margin, item.StatPageItem.Content));
                    }
                }

                _session.LogCustomContext("Visible StatPageItems", LogEntryType.Text, context);
                // Writes one text dump per hand player covering the cells of each visible stats
                // table; players without tables still get an empty entry.
                _hudDataNew.Hand.Players.ForEach(player =>
                {
                    var tableContext = new DataViewerContext();
                    try
                    {
                        foreach (StatPageItemViewLogical statPageItemViewLogical in Children.OfType<StatPageItemViewLogical>().Where(x => x.Player.Nickname == player.Nickname && x.StatPageItem.Content is StatsTable))
                        {
                            tableContext.AppendLine(string.Concat("*****", statPageItemViewLogical.StatPageItem.IdInPage, "*******"));
                            // The filter above keeps only items whose content is a StatsTable, and
                            // the cast of FirstChild relies on that.
                            tableContext.AppendText(statPageItemViewLogical.FirstChild.Cast<StatsTableViewLogical>().GetCellsString());
                            tableContext.AppendLine(" ");
                            tableContext.AppendLine(" ");
                        }

                        _session.LogCustomContext("VisibleStatsTables[" + player.Nickname + "]", LogEntryType.Text, tableContext);
                    }
                    finally
                    {
                        (tableContext as IDisposable)?.Dispose();
                    }
                });
            }
        }
    }
}
