/*
 * Shows a vertical list of hand views, either loaded from a stored collection or added later by
 * callers. Both source constructors store their input and hook Loaded. The handler unhooks itself
 * and posts each hand through AddHandInvoke, which builds the view with InsertHand and attaches a
 * quick-note menu. InsertHand can look up a missing hero name through a filter proxy, adds the
 * view transparent and fades it in, and inserts the hand's id at the same index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class HandListView : VirtualizingStackPanel
    {
        private readonly IEnumerable<Hand> _hands;
        private readonly FilterGroup _filterGroup;
        private readonly IEnumerable<HandViewData> _handViewDatas;
        private readonly string _heroname;
        private readonly IEnumerable<NoteGroup> _noteGroupsForNotes;
        private readonly int _filterId;
        /// <summary>
        /// Ids are inserted at the same index as their views in Children, so this list stays in
        /// step with the visible order.
        /// </summary>
        public List<int> ShownHandsIds;

        public const int OpacityAnimationDurationMs = 150;

        /// <summary>
        /// Stores no source and hooks no Loaded handler, so this instance shows only hands added by
        /// explicit calls.
        /// </summary>
        public HandListView()
        {
            ShownHandsIds = new List<int>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandListView(IEnumerable<Hand> hands, string heroname, FilterGroup filterGroup, IEnumerable<NoteGroup> noteGroupsForNotes = null, int filterId=0)
        {
            ShownHandsIds = new List<int>();
            _hands = hands;
            _heroname = heroname;
            _filterGroup = filterGroup;
            _noteGroupsForNotes = noteGroupsForNotes;
            _filterId = filterId;
            this.Loaded += OnLoaded;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandListView(IEnumerable<HandViewData> handViewDatas, IEnumerable<NoteGroup> noteGroupsForNotes = null, int filterId=0)
        {
            ShownHandsIds = new List<int>();
            _handViewDatas = handViewDatas;
            _noteGroupsForNotes = noteGroupsForNotes;
            _filterId = filterId;
            this.Loaded += OnLoadedViewData;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire more than once, for example after the panel is re-parented, so
            // unhooking first stops the same hands from being queued twice.
            Loaded -= OnLoaded;
            _hands.ForEach(a => AddHandInvoke(a, _heroname, _filterGroup, _noteGroupsForNotes, _filterId));
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLoadedViewData(object sender, RoutedEventArgs e)
        {
            Loaded -= OnLoadedViewData;
            // Each item brings its own highlighted player and group, while OnLoaded uses one hero
            // name and group for every hand.
            _handViewDatas.ForEach(a => AddHandInvoke(a.Hand, a.HighlightedPlayer, a.Group, _noteGroupsForNotes, _filterId));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public DispatcherOperation AddHandInvoke(Hand hand, string heroname, FilterGroup filterGroup,
            IEnumerable<NoteGroup> noteGroupsForNotes = null, int filterId = 0)
        {
            // Runs at Background dispatcher priority, so rendering and input get processed between
            // queued hands; the returned operation can be waited on.
            return DispatcherHelper.Invoke(
                () =>
                {
                    AddHand(hand, heroname, filterGroup, filterId)
                        .ShowQuickNoteMenu(noteGroupsForNotes, heroname.ToNicknameRoom(hand.Room));
                }, DispatcherPriority.Background);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DispatcherOperation InsertHandInvoke(int index, Hand hand, string heroname, FilterGroup filterGroup,
            IEnumerable<NoteGroup> noteGroupsForNotes = null, int filterId = 0)
        {
            return DispatcherHelper.Invoke(
                () =>
                {
                    InsertHand(index, hand, heroname, filterGroup, filterId)
                        .ShowQuickNoteMenu(noteGroupsForNotes, heroname.ToNicknameRoom(hand.Room));
                }, DispatcherPriority.Background);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandView AddHand(Hand hand, string heroname, FilterGroup filterGroup, int filterId = 0)
        {
            // Using the current child count as the index appends the view at the end.
            return InsertHand(Children.Count, hand, heroname, filterGroup, filterId);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandView InsertHand(int index, Hand hand, string heroname, FilterGroup filterGroup, int filterId = 0)
        {
            // A filter proxy picks the name only when none is given and a filter id is set. It
            // takes the first name HandAnalyzer.CheckCases returns, or leaves null when the proxy
            // or a match is missing.
            if (heroname == null && filterId != 0)
            {
                var filterProxy = Workflow.Get<FilterCheckProxyProvider>().GetProxy(filterId);
                if (filterProxy != null)
                {
                    var handAnalyzer = new HandAnalyzer(hand, null);
                    heroname = handAnalyzer.CheckCases(filterProxy)?.FirstOrDefault();
                }
            }
            
            // The view starts fully transparent, and its Loaded handler fades it to opaque over
            // OpacityAnimationDurationMs.
            var handView = new HandView(hand, heroname, filterGroup) {Opacity = 0};
            Children.Insert(index, handView);

            // Only the first view added to an empty panel gets no separator.
            if(Children.Count>1)
                handView.ShowSeparator();
            
            handView.Loaded += (s, e) => handView.AnimateOpacity(1d, OpacityAnimationDurationMs);

            ShownHandsIds.Insert(index, hand.IdInDatabase);
            
            return handView;
        }
    }
}
