/*
 * Builds the hand list for a filter's statistics cell and lets it grow as new hands arrive. The
 * constructor resolves the stat data and the filter from the container's filter id. GetRootView
 * loads every matching hand into a size-capped scroll viewer. OnFilterStatDataChanged queues the
 * newest hand id, and UpdateRootView inserts the queued hands at the top instead of rebuilding the
 * list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    public class HandsContainerViewLogical : FrameworkElementLogical
    {
        private readonly StatisticsViewData statisticsViewData;
        private readonly StatisticsViewContext statisticsViewContext;
        private readonly Size handListViewDockedSize;
        private Filter filter;
        private bool isPreflopFilter;
        private bool isVisualizerModule;
        private List<int> addedLaterIds;

        public HandsContainerViewLogical(HandsContainer container, StatisticsViewData data, StatisticsViewContext context)
        {
            // When the passed data has no stat data, a clone is given this filter's stat data from
            // the game-type data. StatData stays null if there is no game-type data.
            statisticsViewData = data.StatData != null ? data : data.Clone().WithStatData(data.GameTypeStatData?.GetStatData(container.FilterId));
            statisticsViewContext = context;
            filter = container.FilterId.GetEntity<Filter>();
            isPreflopFilter = filter != null && filter.IsPreflopFilter();
            // In the range research report this flag is passed on as isBigDb when preflop hand ids
            // are collected.
            isVisualizerModule = context.IsRangeResearchReport;
            addedLaterIds = new List<int>();
            handListViewDockedSize = new Size(560, 400);
        }

        public void OnFilterStatDataChanged()
        {
            if (filter == null)
                return;

            // Only the last diagram entry is taken as the new hand. For an empty or missing list,
            // LastOrDefault on int? gives null, so nothing is queued.
            var lastHandId = filter.IsPreflopFilter()
                ? statisticsViewData.StatData?.PreflopDiagramData?.PreflopCellDatas?.Select(x => (int?)x.HandId).LastOrDefault()
                : statisticsViewData.StatData?.PostflopDiagramData?.HandsIds?.Select(x => (int?)x.HandId).LastOrDefault();

            if (lastHandId.HasValue)
            {
                addedLaterIds.Add(lastHandId.Value);
                RequiresUpdate = true;
            }
        }

        public override FrameworkElement UpdateRootView(FrameworkElement rootView)
        {
            // Assumes rootView is the ScrollViewer wrapping a HandListView, which is the shape
            // GetRootView returns.
            var components = rootView.Cast<ScrollViewer>().Content.Cast<HandListView>();

            // Ids the list already shows are skipped, so repeated notifications for a displayed
            // hand add nothing.
            var laterHands = addedLaterIds
                .Where(x => components.ShownHandsIds.Contains(x) == false)
                .ToHandsFromDatabase(sort: true, checkFavorite: true /* to bind favorite */);

            foreach (var hand in laterHands)
            {
                FilterGroup loadedGroup = null;
                // filter is non-null here, because nothing is queued without a filter. A postflop
                // hand gets the filter group of its last HandsIds entry; a preflop hand gets none.
                if (!filter.IsPreflopFilter())
                {
                    var filterGroupId = statisticsViewData.StatData?.PostflopDiagramData.HandsIds?.Last(x => x.HandId == hand.IdInDatabase).FilterGroupId;
                    loadedGroup = filterGroupId?.Cast<int>().GetEntity<FilterGroup>();
                }
                // Each hand is inserted at index 0, which puts later hands above the existing
                // ones.
                components.InsertHandInvoke(0, 
                    hand,
                    statisticsViewData.Nickname, 
                    loadedGroup, 
                    statisticsViewContext.NoteGroups, 
                    0);
            }
            addedLaterIds.Clear();

            return rootView;
        }

        public override FrameworkElement GetRootView()
        {
            if (statisticsViewData.StatData != null && filter != null)
            {
                if (isPreflopFilter && statisticsViewData.StatData.PreflopDiagramData != null)
                {
                    // Preflop shows every hand id from the preflop diagram, with no filter group.
                    var hands = statisticsViewData.StatData.PreflopDiagramData.GetHandsIdsAll(isBigDb: isVisualizerModule).ToHandsFromDatabase(sort: true, checkFavorite: true /* to bind favorite */);
                    return new HandListView(hands, statisticsViewData.Nickname, 
                            filterGroup: null, 
                            statisticsViewContext.NoteGroups).PackedIntoDarkScrollViewer().SetProperties(x =>
                    {
                        x.MaxWidth = handListViewDockedSize.Width;
                        x.MaxHeight = handListViewDockedSize.Height;
                    });
                }
                else if (!isPreflopFilter && statisticsViewData.StatData.PostflopDiagramData?.HandsIds != null)
                {
                    // Ids may repeat in HandsIds, so Distinct loads each hand once. Each hand is
                    // then paired with the group of its first entry.
                    var hands = statisticsViewData.StatData.PostflopDiagramData.HandsIds
                        .Select(x => x.HandId).Distinct().ToHandsFromDatabase(sort: true, checkFavorite: true /* to bind favorite */);

                    return new HandListView(hands
                            .Select(hand => new HandViewData(hand, statisticsViewData.Nickname,
                                statisticsViewData.StatData.PostflopDiagramData.HandsIds.First(x => x.HandId == hand.IdInDatabase).FilterGroupId.GetFilterGroupLongId().GetEntity<FilterGroup>()
                            )), 
                        statisticsViewContext.NoteGroups).PackedIntoDarkScrollViewer().SetProperties(x =>
                    {
                        x.MaxWidth = handListViewDockedSize.Width;
                        x.MaxHeight = handListViewDockedSize.Height;
                    });
                }
            }
            // This fallback covers a missing stat data, filter or diagram. It returns an empty
            // list in the same capped scroll viewer, which keeps the shape UpdateRootView expects.
            return new HandListView().PackedIntoDarkScrollViewer().SetProperties(x =>
            {
                x.MaxWidth = handListViewDockedSize.Width;
                x.MaxHeight = handListViewDockedSize.Height;
            });
        }
    }
}
