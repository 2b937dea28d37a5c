using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Poker;

namespace ZenreVex.Common
{
    /// <summary>Saves, when the window closes, the notes edited in the note containers it shows for its player.</summary>
    public class SaveNotesInWindowHelper
    {
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(SaveNotesInWindowHelper), new PropertyMetadata(false, OnEnabledChanged));
        public static readonly DependencyProperty InstanceProperty = DependencyProperty.RegisterAttached("Instance", typeof(SaveNotesInWindowHelper), typeof(SaveNotesInWindowHelper));
        public static readonly DependencyProperty PlayerProperty = DependencyProperty.RegisterAttached("Player", typeof(NicknameRoom), typeof(SaveNotesInWindowHelper));

        public static void SetEnabled(Window window, bool value) => window.SetValue(EnabledProperty, value);

        public static bool GetEnabled(Window window) => (bool)window.GetValue(EnabledProperty);

        public static void SetInstance(Window window, SaveNotesInWindowHelper value) => window.SetValue(InstanceProperty, value);

        public static SaveNotesInWindowHelper GetInstance(Window window) => (SaveNotesInWindowHelper)window.GetValue(InstanceProperty);

        public static void SetPlayer(Window window, NicknameRoom value) => window.SetValue(PlayerProperty, value);

        public static NicknameRoom GetPlayer(Window window) => (NicknameRoom)window.GetValue(PlayerProperty);

        private static void OnEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var window = (Window)d;
            window.Closing -= OnClosing;
            if ((bool)e.NewValue)
                window.Closing += OnClosing;
        }

        private static void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var window = (Window)sender;
            GetInstance(window)?.Save(GetPlayer(window));
        }

        private readonly Window window;
        private readonly List<NotesContainerManualView> containers = new List<NotesContainerManualView>();

        public SaveNotesInWindowHelper(Window window)
        {
            this.window = window;
        }

        public void AddNotesContainer(NotesContainerManualView container)
        {
            if (!containers.Contains(container))
                containers.Add(container);
        }

        /// <summary>In the player's notes, the notes each changed container was loaded with are replaced by the ones it holds now.</summary>
        public void Save(NicknameRoom player)
        {
            var changed = containers.Where(x => x.RequiresSave()).ToList();
            if (changed.Count == 0)
                return;
            var notes = PlayerNotesProvider.I.GetNotes(player);
            notes.Notes = notes.Notes ?? new List<Note>();
            foreach (var container in changed)
            {
                notes.Notes.RemoveAll(x => container.InitialNotes.Contains(x));
                notes.Notes.AddRange(container.GetNotes());
            }
            PlayerNotesProvider.I.SaveNotes(notes);
        }
    }
}
