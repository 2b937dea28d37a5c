/*
 * Builds a window whose whole content is a HandListView wrapped in a dark scroll viewer. It
 * accepts either raw hands with one hero name and filter group shared by all of them, or prebuilt
 * HandViewData records that each carry their own highlighted player and optional group.
 */
using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Interaction logic for HandListWindow.xaml
    /// </summary>
    public partial class HandListWindow
    {
        public HandListWindow(
            IEnumerable<Hand> hands,
            string heroname,
            FilterGroup filterGroup,
            IEnumerable<NoteGroup> noteGroupsForNotes = null)
        {
            InitializeComponent();
            // InitializeComponent runs first, so this assignment replaces any content the XAML set
            // up.
            Content = new HandListView(hands, heroname, filterGroup, noteGroupsForNotes).PackedIntoDarkScrollViewer();
        }

        public HandListWindow(
            IEnumerable<HandViewData> hands,
            IEnumerable<NoteGroup> noteGroupsForNotes = null)
        {
            InitializeComponent();
            Content = new HandListView(hands, noteGroupsForNotes).PackedIntoDarkScrollViewer();
        }
    }

    public class HandViewData
    {
        public Hand Hand;
        public FilterGroup Group;
        public string HighlightedPlayer;

        /// <summary>
        /// The group defaults to null, so a record can hold a hand that belongs to no filter group.
        /// </summary>
        public HandViewData(Hand hand, string highlightedPlayer, FilterGroup group = null)
        {
            Hand = hand;
            HighlightedPlayer = highlightedPlayer;
            Group = group;
        }
    }
}
