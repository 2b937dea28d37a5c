/*
 * Builds a WPF menu for adding quick notes to a player: one root item holds, for each note group,
 * entries for custom text, an empty note, the group's stored quick notes and a settings dialog.
 * The menu is built when the control is initialized. Commands are created first, then the item
 * tree is filled from NoteGroups or, if that is null, from the single NoteGroup. Choosing a note
 * hands the player, group, text and hand to a shared service, then may close the hosting window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using ZenreVex.Properties;

namespace ZenreVex.DataView
{
    public partial class QuickNoteMenu : Menu
    {
        /// <summary>
        /// Bindable list of groups; when set, it is used instead of NoteGroup and each group gets
        /// its own submenu.
        /// </summary>
        public static readonly DependencyProperty NoteGroupsProperty =
            DependencyProperty.Register("NoteGroups", typeof(IEnumerable<NoteGroup>), typeof(QuickNoteMenu), new PropertyMetadata(null));
        
        public static readonly DependencyProperty PlayerProperty =
            DependencyProperty.Register("Player", typeof(NicknameRoom), typeof(QuickNoteMenu), new PropertyMetadata(default(NicknameRoom)));

        public static readonly DependencyProperty RootHeaderProperty =
            DependencyProperty.Register("RootHeader", typeof(object), typeof(QuickNoteMenu), new PropertyMetadata(null));

        public static readonly DependencyProperty HandProperty =
            DependencyProperty.Register("Hand", typeof(Hand), typeof(QuickNoteMenu), new PropertyMetadata(null));

        /// <summary>
        /// Single group whose entries are placed directly under the root item; read only when
        /// NoteGroups is null.
        /// </summary>
        public static readonly DependencyProperty NoteGroupProperty =
            DependencyProperty.Register("NoteGroup", typeof(NoteGroup), typeof(QuickNoteMenu), new PropertyMetadata(null));

        readonly IEnumerable<NoteGroup> m_noteGroups;
        MenuItem m_rootItem;

        /// <summary>
        /// Assigned in InitializeCommands; menu items keep a reference to the instance that existed
        /// when they were built.
        /// </summary>
        public RelayCommand<NoteGroup> AddEmptyNoteCommand;
        public RelayCommand<NoteGroup> AddCustomNoteCommand;
        public RelayCommand<NoteGroup> OpenSettingsDialogCommand;

        QuickNotesRepository m_repository;

        public IEnumerable<NoteGroup> NoteGroups
        {
            get { return (IEnumerable<NoteGroup>)GetValue(NoteGroupsProperty); }
            set { SetValue(NoteGroupsProperty, value); }
        }

        public NicknameRoom Player
        {
            get { return (NicknameRoom)GetValue(PlayerProperty); }
            set { SetValue(PlayerProperty, value); }
        }

        public object RootHeader
        {
            get { return GetValue(RootHeaderProperty); }
            set { SetValue(RootHeaderProperty, value); }
        }

        public Hand Hand
        {
            get { return (Hand)GetValue(HandProperty); }
            set { SetValue(HandProperty, value); }
        }

        public NoteGroup NoteGroup
        {
            get { return (NoteGroup)GetValue(NoteGroupProperty); }
            set { SetValue(NoteGroupProperty, value); }
        }

        /// <summary>
        /// Created by BuildMenu if not set; a preset item is reused and its Header is left
        /// unchanged.
        /// </summary>
        public MenuItem RootItem
        {
            get { return m_rootItem; }
            set { m_rootItem = value; }
        }

        /// <summary>The menu builds itself in OnInitialized.</summary>
        public QuickNoteMenu()
        {
        }

        public QuickNoteMenu(IEnumerable<NoteGroup> noteGroups, NicknameRoom player, Hand hand): this()
        {
            Player = player;
            Hand = hand;
            NoteGroups = noteGroups;
        }

        protected override void OnInitialized(EventArgs e)
        {
            //note: default styles are not applied if !is_initialized, so do it here
            base.OnInitialized(e);

            // Commands must exist before BuildMenu, because each item copies the command reference
            // at creation; reversing these calls would leave the items with null commands.
            InitializeCommands();
            BuildMenu();
        }

        /// <summary>
        /// Can be run again: the root item is kept and only its children are cleared and rebuilt.
        /// </summary>
        void BuildMenu()
        {
            if (RootItem == null)
            {
                RootItem = new MenuItem
                {
                    Header = RootHeader,
                    Padding = new Thickness(2),
                };

                Items.Add(RootItem);
            }

            RootItem.Items.Clear();

            // Fetched on every build so the later per-group lookups use the current repository
            // instance.
            m_repository = Workflow.Get<QuickNotesRepository>();

            // NoteGroups wins when both are set; if neither is set the menu cannot be built and an
            // exception is thrown.
            if (NoteGroups != null)
            {
                foreach (var noteGroup in NoteGroups)
                {
                    var item = new MenuItem
                    {
                        Header = noteGroup.Title
                    };

                    RootItem.Items.Add(item);
                    InitializeNoteGroupMenuItem(item, noteGroup);
                }
            }
            else if (NoteGroup != null)
            {
                InitializeNoteGroupMenuItem(RootItem, NoteGroup);
            }
            else
                throw new InvalidOperationException("Both NoteGroups and NoteGroup are null");
        }

        /// <summary>
        /// Fills an item in a fixed order; for a group with two quick notes it holds custom text,
        /// no text, separator, two notes, separator and settings, which is seven children.
        /// </summary>
        void InitializeNoteGroupMenuItem(MenuItem item, NoteGroup noteGroup)
        {
            item.Items.Add(CreateCustomNoteMenutItem(noteGroup));

            var emptyItem = new MenuItem
            {
                Header = Properties.Common.NoText,
                Command = AddEmptyNoteCommand,
                CommandParameter = noteGroup
            };

            CollapseOnDisabled.SetEnable(item, true);
            item.Items.Add(emptyItem);

            var notes = m_repository.Get(noteGroup.Id);
            // With no stored notes, or an empty list, the first separator is skipped so two
            // separators never sit next to each other.
            if (notes != null && notes.QuickNotes.Count > 0)
            {
                item.Items.Add(new Separator());

                foreach (var quickNote in notes.QuickNotes)
                {
                    item.Items.Add(new MenuItem
                    {
                        Header = quickNote.Text,
                        Command = new RelayCommand(() => AddNote(quickNote.Text, noteGroup)),
                        CommandParameter = quickNote,
                    });
                }
            }

            item.Items.Add(new Separator());

            item.Items.Add(new MenuItem()
            {
                Header = Properties.Common.SettingsWraped,
                Command = OpenSettingsDialogCommand,
                CommandParameter = noteGroup
            });
        }

        public MenuItem CreateCustomNoteMenutItem(NoteGroup noteGroup)
        {
            return new MenuItem
            {
                Header = "Custom text...",
                Command = AddCustomNoteCommand,
                CommandParameter = noteGroup
            };
        }

        /// <summary>
        /// Text is null when called through AddEmptyNoteCommand.
        /// </summary>
        void AddNote(string text, NoteGroup noteGroup)
        {
            var service = Workflow.Get<QuickNotesService>();
            service.AddQuickNote(Player, noteGroup, text, Hand);

            CloseOwnerWindow();
        }

        /// <summary>
        /// Opens a non-modal topmost editor for the group's quick notes.
        /// </summary>
        void OpenSettingsDialog(NoteGroup noteGroup)
        {
            var window = new QuickNotesSettingsWindow();

            var repository = Workflow.Get<QuickNotesRepository>();
            var notes = repository.Get(noteGroup.Id);
            // For a group with no stored notes, a new empty set is given the group's Id so that
            // saving it is filed under the right group.
            if (notes == null)
            {
                notes = new NoteGroupQuickNotes();
                notes.GroupId = noteGroup.Id;
            }

            window.DataContext = new QuickNotesSettingsViewModel(notes);
            window.Topmost = true;
            window.NoteGroupName = noteGroup.Title;

            window.Show();
        }

        void AddCustomNote(NoteGroup noteGroup)
        {
            // Closes any open custom note windows first, so only one of them is open once the new
            // one is shown.
            AppWindowsHelper.CloseWindowsOfType<CustomNoteWindow>();
            // CloseOwnerWindow is passed as a callback so the custom note window can close this
            // menu's window once its note is added.
            WindowPositionHelper.SetToOpenNearMouseToFitMonitor(new CustomNoteWindow(Player, noteGroup, Hand, CloseOwnerWindow), 0, 0).Show();
        }

        void CloseOwnerWindow()
        {
            var window = this.FindParentWindow();
            // Closes only windows whose CloseAfterNote attached property is true; a menu with no
            // parent window does nothing.
            if (window != null && WindowAttachedProperties.GetCloseAfterNote(window))
                window.Close();
        }

        /// <summary>
        /// Rebuilds only when the changed notes belong to the single group or to one of the listed
        /// groups.
        /// </summary>
        void RefreshMenu(NoteGroupQuickNotes notes)
        {
            if ((NoteGroup != null && notes.GroupId == NoteGroup.Id) || (NoteGroups != null && NoteGroups.Any(y => y.Id == notes.GroupId)))
            {
                BuildMenu();
            }
        }

        void InitializeCommands()
        {
            // Passes null as the text, so the service gets a note with no text.
            AddEmptyNoteCommand = new RelayCommand<NoteGroup>(y => AddNote(null, y));
            OpenSettingsDialogCommand = new RelayCommand<NoteGroup>(OpenSettingsDialog);
            AddCustomNoteCommand = new RelayCommand<NoteGroup>(AddCustomNote);
        }
    }
}
