/*
 * Backs the main statistics popup for one player. The constructor copies the nickname and
 * formatted hand count from the StatisticsViewData and builds the color-marker and
 * gametype/profile-switch dialog view models. It passes itself to the switch dialog as the
 * observer. Switching profile, gametype or hero/player statistics mode never edits this view model
 * in place: every switch persists what it needs and then calls
 * StatisticsPopupService.ReopenMainPopup with this instance.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public class MainPopupViewModel : ObservableObject, ISwitchProfileDialogObserver
    {
        public MainPopupViewModel(StatisticsViewData data, StatisticsViewContext context)
        {
            _data = data;
            _context = context;
            Nickname = data.Nickname;
            HandsString = data.HandsCount.ToStringWithComma();
            ColorMarkerDialog = new ColorMarkerDialogViewModel(data.Player, data.GameTypeOption);
            // `this` is the ISwitchProfileDialogObserver, so choices made in this dialog come back
            // through OnProfileSwitched and OnGameTypeSwitched.
            SwitchGametypeProfileDialog = new SwitchGametypeProfileDialogViewModel<PopupProfile>(this, data.GameTypeOption, context.PopupProfile);
        }

        StatisticsViewData _data;
        /// <summary>
        /// Setting Data or Context raises no change notification and does not recompute Nickname or
        /// HandsString; the constructor is the only place they are derived.
        /// </summary>
        public StatisticsViewData Data
        {
            get
            {
                return _data;
            }
            set
            {
                _data = value;
            }
        }

        StatisticsViewContext _context;
        public StatisticsViewContext Context
        {
            get
            {
                return _context;
            }
            set
            {
                _context = value;
            }
        }

        string _nickname;
        public string Nickname
        {
            get
            {
                return _nickname;
            }
            set
            {
                _nickname = value;
                RaisePropertyChanged("Nickname");
            }
        }

        string _handsString;
        public string HandsString
        {
            get
            {
                return _handsString;
            }
            set
            {
                _handsString = value;
                RaisePropertyChanged("HandsString");
            }
        }

        ColorMarkerDialogViewModel _colorMarkerDialog;
        public ColorMarkerDialogViewModel ColorMarkerDialog
        {
            get
            {
                return _colorMarkerDialog;
            }
            set
            {
                _colorMarkerDialog = value;
                RaisePropertyChanged("ColorMarkerDialog");
            }
        }

        SwitchGametypeProfileDialogViewModel<PopupProfile> _switchGametypeProfileDialog;

        public SwitchGametypeProfileDialogViewModel<PopupProfile> SwitchGametypeProfileDialog
        {
            get
            {
                return _switchGametypeProfileDialog;
            }
            set
            {
                _switchGametypeProfileDialog = value;
            }
        }

        public void OnProfileSwitched(GameTypeOption gameType, int profileId)
        {
            // The id is written onto the passed GameTypeOption before Save, so the saved
            // configuration already holds the new profile when the popup reopens with it.
            gameType.PopupProfileId = profileId;
            // Cleared on every profile switch, so the profiles dialog is no longer required after
            // a user has picked a profile here.
            ConfigGameTypes.I.RequiresProfilesDialog = false;
            ConfigGameTypes.I.Save();
            StatisticsPopupService.ReopenMainPopup(this, gameType, profileId);
        }

        public void OnGameTypeSwitched(GameTypeOption gameType, int profileId)
        {
            // Membership is tested with GameTypeOption.Equals, so a gametype already in the list
            // is not added a second time. A new one goes in at index 0, at the front.
            Func<GameTypeOption, bool> equals = x => x.Equals(gameType);
            if (!ConfigGameTypes.I.PreviousGameTypesInPopup.Any(equals))
            {
                ConfigGameTypes.I.PreviousGameTypesInPopup.InsertAndRefresh(0, gameType);
            }
            // Save runs even when nothing was inserted.
            ConfigGameTypes.I.Save();
            StatisticsPopupService.ReopenMainPopup(this, gameType, profileId);
        }

        public ICommand SwitchToHerosStatisticsMode
        {
            get
            {
                // A new RelayCommand is built on every get. Its enabled check is the negation of
                // the one for SwitchBackToPlayersStats, so exactly one of the two commands is
                // enabled at a time.
                return new RelayCommand(_SwitchToHerosStatisticsMode, _GetShowHerosStatisticsModeEnabled);
            }
        }

        void _SwitchToHerosStatisticsMode()
        {
            // The trailing true reopens the popup in hero statistics mode, keeping the current
            // gametype and profile id.
            StatisticsPopupService.ReopenMainPopup(this, Data.GameTypeOption, Context.PopupProfile.Id, true);
        }

        bool _GetShowHerosStatisticsModeEnabled()
        {
            return !Context.IsHerosStatisticsMode;
        }

        public ICommand SwitchBackToPlayersStats
        {
            get
            {
                return new RelayCommand(_SwitchBackToPlayersStats, _GetSwitchBackToPlayersStatsEnabled);
            }
        }

        void _SwitchBackToPlayersStats()
        {
            // Leaving out the hero-mode argument reopens with the same gametype and profile in
            // player statistics mode.
            StatisticsPopupService.ReopenMainPopup(this, Data.GameTypeOption, Context.PopupProfile.Id);
        }

        bool _GetSwitchBackToPlayersStatsEnabled()
        {
            return Context.IsHerosStatisticsMode;
        }
    }
}
