/*
 * Holds the showdown-only flag for the last-hands dialog, starting from ConfigNotesIcon, plus a
 * HandListView for binding. The view model listens to its own PropertyChanged: a real change to
 * ShowdownsOnly raises the event, and the handler writes the new value to config and saves it.
 */
using System.ComponentModel;
using System.Windows;
using Common;
using ZenreVex.Config;

namespace ZenreVex.DataView
{
    public class LastHandsDialogViewModel : ObservableObject
    {
        private bool _showdownsOnly;

        public LastHandsDialogViewModel()
        {
            _showdownsOnly = ConfigNotesIcon.I.ToShowOnlyWithShowdown;
            PropertyChanged += LastHandsDialogViewModel_PropertyChanged;
        }

        public bool ShowdownsOnly
        {
            get
            {
                return _showdownsOnly;
            }
            set
            {
                // Only an actual change raises the event, so assigning the current value does not
                // save config again.
                var raisePropertyChanged = !value.Equals(_showdownsOnly);
                _showdownsOnly = value;
                if (raisePropertyChanged)
                    RaisePropertyChanged("ShowdownsOnly");
            }
        }

        private HandListView _handListView;
        public HandListView HandListView
        {
            get
            {
                return _handListView;
            }
            set
            {
                _handListView = value;
                RaisePropertyChanged("HandListView");
            }
        }

        private void LastHandsDialogViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ShowdownsOnly")
            {
                ConfigNotesIcon.I.ToShowOnlyWithShowdown = ShowdownsOnly;
                ConfigNotesIcon.I.Save();
            }
        }
    }
}
