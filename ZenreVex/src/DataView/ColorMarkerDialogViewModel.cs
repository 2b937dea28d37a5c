/*
 * Lets a dialog pick a color marker for one player. The constructor loads the player's current
 * marker from the IColorMarkersProvider registered in Workflow, and the list of choices from
 * ConfigColorMarkers. The view model listens to its own PropertyChanged, so each assignment to
 * ColorMarker is passed on to ColorMarkerChanged subscribers. Nothing is written back until the
 * parent window closes; OnParentWindowClosing then stores the selection only if it is not null and
 * differs from the one loaded at start.
 */
using System;
using System.Collections.Generic;
using Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class ColorMarkerDialogViewModel : ObservableObject, IParentWindowClosingObserver
    {
        private NicknameRoom _player;
        public NicknameRoom Player { get { return _player; } set { _player = value; } }

        private GameTypeOption _gameType;
        public GameTypeOption GameType { get { return _gameType; } set { _gameType = value; } }

        private IColorMarkersProvider _colorMarkersProvider;

        /// <summary>
        /// Marker as loaded at construction, kept unchanged so the close handler can tell whether
        /// the user picked something new.
        /// </summary>
        private ColorMarker _initialColorMarker;

        private Action<ColorMarker> _colorMarkerChanged;

        public event Action<ColorMarker> ColorMarkerChanged { add { _colorMarkerChanged += value; } remove { _colorMarkerChanged -= value; } }

        private ColorMarker _colorMarker;

        /// <summary>
        /// Raises PropertyChanged on every assignment, even with the same value, so
        /// ColorMarkerChanged fires each time.
        /// </summary>
        public ColorMarker ColorMarker { get { return _colorMarker; } set { _colorMarker = value; RaisePropertyChanged("ColorMarker"); } }

        private List<ColorMarker> _availableColorMarkers;
        public List<ColorMarker> AvailableColorMarkers { get { return _availableColorMarkers; } set { _availableColorMarkers = value; } }

        public ColorMarkerDialogViewModel(NicknameRoom player, GameTypeOption gameType)
        {
            _player = player;
            _gameType = gameType;
            _colorMarkersProvider = Workflow.Get<IColorMarkersProvider>();
            _initialColorMarker = _colorMarkersProvider.GetMarkerSetByUser(player);
            _colorMarker = _initialColorMarker;
            _availableColorMarkers = ConfigColorMarkers.I.ColorMarkers;
            // This self-subscription is what turns the setter's RaisePropertyChanged into a
            // ColorMarkerChanged notification.
            PropertyChanged += _colorMarker_PropertyChanged;
        }

        public void OnParentWindowClosing()
        {
            if (_initialColorMarker == null)
            {
                if (ColorMarker == null)
                    return;

                _colorMarkersProvider.SetMarker(Player, ColorMarker);
            }
            else
            {
                // Compares by Id rather than by reference, so reselecting the same marker writes
                // nothing; a null selection is never saved here.
                if (ColorMarker != null && !_initialColorMarker.Id.Equals(ColorMarker.Id))
                {
                    _colorMarkersProvider.SetMarker(Player, ColorMarker);
                }
            }
        }

        private void _colorMarker_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ColorMarker")
            {
                if (_colorMarkerChanged != null)
                    _colorMarkerChanged(ColorMarker);
            }
        }
    }
}
