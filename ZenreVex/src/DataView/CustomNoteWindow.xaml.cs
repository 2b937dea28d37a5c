/*
 * Dialog where the user types a quick note for a note group and hand, then hands it to
 * QuickNotesService. The full constructor stores the room, group and hand and titles the window
 * after the group. Return or OK saves and closes the dialog, and Escape closes it without saving.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using MaterialDalronexDesign;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Interaction logic for CustomNoteWindow.xaml
    /// </summary>
    public partial class CustomNoteWindow: MaterialWindow
    {
        private readonly NoteGroup noteGroup;
        private readonly Hand hand;
        private readonly Action onClose;
        private readonly NicknameRoom nicknameRoom;
        /// <summary>
        /// Only stores the callback and loads the XAML; the note fields stay null unless the
        /// four-argument constructor chains through here.
        /// </summary>
        public CustomNoteWindow(Action onClose)
        {
            this.onClose = onClose;
            InitializeComponent();
        }

        public CustomNoteWindow(NicknameRoom nicknameRoom, NoteGroup noteGroup, Hand hand, Action onClose) : this(onClose)
        {
            this.nicknameRoom = nicknameRoom;
            this.noteGroup = noteGroup;
            this.hand = hand;
            Title = noteGroup.Title;
        }

        private void TbNote_OnKeyDown(object sender, KeyEventArgs e)
        {
            switch (e.Key)
            {
                case Key.Return:
                    SaveNote();
                    Close();
                    break;
                case Key.Escape:
                    Close();
                    break;
            }
        }

        private void BtnOk_OnClick(object sender, RoutedEventArgs e)
        {
            SaveNote();
            Close();
            // Runs after the note is saved and the window closed; the Return key path closes
            // without invoking it.
            if(onClose != null)
                onClose();
        }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Focusing the box on load lets Return and Escape reach TbNote_OnKeyDown without a
            // click first.
            tbNote.Focus();
        }
        public void SaveNote()
        {
            // Reads the box text at call time, so an empty box is passed on as an empty string.
            Workflow.Get<QuickNotesService>().AddQuickNote(nicknameRoom, noteGroup, tbNote.Text, hand);
        }
    }
}
