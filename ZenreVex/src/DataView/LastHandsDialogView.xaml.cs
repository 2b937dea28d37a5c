/*
 * Code-behind for a control that lists a player's recent hands. The constructor stores the player,
 * the hand limit and the note groups, builds the XAML, sets the showdown checkbox from
 * ConfigNotesIcon, and renders the list. Toggling the checkbox saves the choice to config and
 * rebuilds the list through UpdateContent. UpdateContent asks the ILastHandsProvider registered in
 * Workflow for hands, passing MaxHandsCount, and keeps those whose final pot in big blinds meets
 * the configured minimum. It then hosts a new HandListView in the content control.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ZenreVex.Config;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Interaction logic for LastHandsDialogView.xaml
    /// </summary>
    public partial class LastHandsDialogView : UserControl
    {
        private NicknameRoom _player;

        public NicknameRoom Player
        {
            get
            {
                return _player;
            }
            set
            {
                _player = value;
            }
        }

        private int _maxHandsCount;

        public int MaxHandsCount
        {
            get
            {
                return _maxHandsCount;
            }
            set
            {
                _maxHandsCount = value;
            }
        }

        private IEnumerable<NoteGroup> _noteGroups;

        public IEnumerable<NoteGroup> NoteGroups
        {
            get
            {
                return _noteGroups;
            }
            set
            {
                _noteGroups = value;
            }
        }

        public LastHandsDialogView(NicknameRoom player, int maxHandsCount, IEnumerable<NoteGroup> noteGroups)
        {
            Player = player;
            MaxHandsCount = maxHandsCount;
            NoteGroups = noteGroups;
            // Must run before the lines below, because they use CheckBoxShowdownsOnly and
            // ContentControlHandList, which this call creates.
            InitializeComponent();


            CheckBoxShowdownsOnly.IsChecked = ConfigNotesIcon.I.ToShowOnlyWithShowdown;

            UpdateContent(ConfigNotesIcon.I.ToShowOnlyWithShowdown);
        }

        private void CheckBoxShowdownsOnly_Checked(object sender, RoutedEventArgs e)
        {
            // Saved at once so the next dialog opens with the same setting.
            ConfigNotesIcon.I.ToShowOnlyWithShowdown = true;
            ConfigNotesIcon.I.Save();

            UpdateContent(true);
        }

        private void CheckBoxShowdownsOnly_Unchecked(object sender, RoutedEventArgs e)
        {
            ConfigNotesIcon.I.ToShowOnlyWithShowdown = false;
            ConfigNotesIcon.I.Save();

            UpdateContent(false);
        }

        private void UpdateContent(bool showdownsOnly)
        {
            ILastHandsProvider lastHandsProvider = Workflow.Get<ILastHandsProvider>();
            // In showdown-only mode the provider is asked for hands with known cards; both
            // branches then apply the same pot filter. For example, with a minimum of 10 BB, a
            // hand ending at 8 BB is dropped and one at 10 BB is kept. Where is deferred, so the
            // minimum is read when HandListView enumerates the hands.
            var hands = showdownsOnly
                ? lastHandsProvider.GetLastHandsKnownCards(Player, MaxHandsCount).Where(x => x.FinalPotSizeInBB >= ConfigNotesIcon.I.MinPotSizeToShowInBB)
                : lastHandsProvider.GetLastHands(Player, MaxHandsCount).Where(x => x.FinalPotSizeInBB >= ConfigNotesIcon.I.MinPotSizeToShowInBB);
            ContentControlHandList.Content = new HandListView(hands, Player.Nickname, null, NoteGroups, 0);
        }
    }
}
