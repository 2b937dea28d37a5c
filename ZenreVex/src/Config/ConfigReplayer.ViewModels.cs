/*
 * View model for the replayer settings held in ConfigReplayer: card visibility, big-blind display,
 * auto-play interval, HUD synchronization and always-on-top. SetModel copies each model field into
 * its property, and GetModel copies the properties back into the model it receives. Every setter
 * raises PropertyChanged, using nameof so that renames stay consistent. The order of assignments
 * does not matter, because no property depends on another.
 */
using System.Runtime.CompilerServices;

namespace ZenreVex.Config
{
    public class ConfigReplayerViewModel : ConfigViewModelBase<ConfigReplayer>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ConfigReplayerViewModel(ConfigReplayer model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {

        }

        #region Fields

        private bool showOpponentsCards;
        private bool showHerosCards;
        private bool showBbsInsteadOfAmounts;
        /// <summary>
        /// Holds milliseconds; nothing here checks its range, so zero or negative values pass
        /// through unchanged.
        /// </summary>
        private int autoPlayActionIntervalMs;
        private bool synscronizeHUDWithRealGame;
        private bool replayerAlwaysOnTop;

        #endregion

        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(ConfigReplayer model)
        {
            // Going through the setters raises a change notification for every setting, so the
            // replayer options view shows the loaded values.
            ShowOpponentsCards = model.ShowOpponentsCards;
            ShowBbsInsteadOfAmounts = model.ShowBbsInsteadOfAmounts;
            AutoPlayActionIntervalMs = model.AutoPlayActionIntervalMs;
            ShowHerosCards = model.ShowHerosCards;
            SynscronizeHUDWithRealGame = model.SynscronizeHUDWithRealGame;
            ReplayerAlwaysOnTop = model.ReplayerAlwaysOnTop;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override ConfigReplayer GetModel(ConfigReplayer model)
        {
            // Fills the caller's instance and returns it; a caller that wants the edits persisted
            // must use this returned model.
            model.ShowOpponentsCards = ShowOpponentsCards;
            model.ShowBbsInsteadOfAmounts = ShowBbsInsteadOfAmounts;
            model.AutoPlayActionIntervalMs = AutoPlayActionIntervalMs;
            model.ShowHerosCards = ShowHerosCards;
            model.SynscronizeHUDWithRealGame = SynscronizeHUDWithRealGame;
            model.ReplayerAlwaysOnTop = ReplayerAlwaysOnTop;

            return model;
        }

        #endregion

        #region Properties

        public bool ShowOpponentsCards
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return showOpponentsCards; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                showOpponentsCards = value;
                RaisePropertyChanged(nameof(ShowOpponentsCards));
            }
        }

        public bool ShowHerosCards
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return showHerosCards; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                showHerosCards = value;
                RaisePropertyChanged(nameof(ShowHerosCards));
            }
        }

        public bool ShowBbsInsteadOfAmounts
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return showBbsInsteadOfAmounts; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                showBbsInsteadOfAmounts = value;
                RaisePropertyChanged(nameof(ShowBbsInsteadOfAmounts));
            }
        }

        /// <summary>
        /// Copied to and from the model as is, with no validation or clamping in this class.
        /// </summary>
        public int AutoPlayActionIntervalMs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return autoPlayActionIntervalMs; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                autoPlayActionIntervalMs = value;
                RaisePropertyChanged(nameof(AutoPlayActionIntervalMs));
            }
        }

        public bool SynscronizeHUDWithRealGame
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return synscronizeHUDWithRealGame; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                synscronizeHUDWithRealGame = value;
                RaisePropertyChanged(nameof(SynscronizeHUDWithRealGame));
            }
        }

        public bool ReplayerAlwaysOnTop
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return replayerAlwaysOnTop; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                replayerAlwaysOnTop = value;
                // nameof keeps the notified name in step with the property if it is ever renamed.
                RaisePropertyChanged(nameof(ReplayerAlwaysOnTop));
            }
        }

        #endregion
    }
}
