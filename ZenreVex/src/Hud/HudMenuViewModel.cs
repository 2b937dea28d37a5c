/*
 * Backs the HUD menu of one table. It mirrors the popup-disable flag and the HUD lock as bindable
 * properties that write through to HudManager and ConfigHudGeneral. It also exposes the
 * profile-switch dialog for the table's game type and offers a command that lists recent hands on
 * the table. That command is enabled only when at least one recent hand for the table's window
 * passes IsHUDToEnableAfter, and the same filter picks the hands shown.
 */
using System.Runtime.CompilerServices;
using System;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    public partial class HudMenuViewModel : ObservableObject
    {
        private bool _isPopupsDisabled;
        private bool _isHudLocked;
        private SwitchGametypeProfileDialogViewModel<HudProfile> _switchDialog;

        public HudMenuViewModel(GameTypeOption gameType, int hudProfileId, ISwitchProfileDialogObserver switchProfileDialogObserver, IntPtr tableHwnd)
        {
            TableHwnd = tableHwnd;
            // Both flags are copied from the globals only here, so later changes made elsewhere
            // are not read back into these fields.
            _isHudLocked = ConfigHudGeneral.I.IsHudLocked;
            _isPopupsDisabled = HudManager.IsPopupsDisabled;
            _switchDialog = new SwitchGametypeProfileDialogViewModel<HudProfile>(switchProfileDialogObserver, gameType, MultyEntityExtensions.GetEntity<HudProfile>(hudProfileId));
        }

        public IntPtr TableHwnd
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }

        public bool IsPopupsDisabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _isPopupsDisabled;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _isPopupsDisabled = value;
                ZenreVex.Hud.HudManager.IsPopupsDisabled = value;
                base.RaisePropertyChanged("IsPopupsDisabled");
            }
        }

        public bool IsHudLocked
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _isHudLocked;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _isHudLocked = value;

                ConfigHudGeneral.I.IsHudLocked = value;
                // The lock is saved at once. The drag condition set in HudMenuLogical.GetRootView
                // reads this config value, so toggling it starts or stops the dragging of menus.
                ConfigHudGeneral.I.Save();

                base.RaisePropertyChanged("IsHudLocked");
            }
        }

        public SwitchGametypeProfileDialogViewModel<HudProfile> SwitchDialog
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _switchDialog;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _switchDialog = value;
                RaisePropertyChanged("SwitchDialog");
            }
        }        

        /// <summary>
        /// Each read of this property builds a new RelayCommand.
        /// </summary>
        public ICommand ShowLastHandsCommand => new RelayCommand(ShowLastHands, CanShowHands);

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ShowLastHands()
        {
            // Keeps the first 50 qualifying hands in the provider's order and shows each one from
            // its own hero's view, in a window capped at 500 px high.
            new HandListWindow(Workflow.Get<IHandsOnTableProvider>()
                    .GetLastHandsOnTable(TableHwnd)
                    .Where(x => IsHUDToEnableAfter(x))
                    .Take(50)
                    .Select(x => new HandViewData(x, x.Heroname)))
                {
                    MaxHeight = 500
                }
                .SetOpenInCenterMouse()
                .Show();
        }

        /// <summary>
        /// A hand qualifies if it reached showdown, or if any action, folds included, exceeds 4 big
        /// blinds. For example, 10 with a big blind of 2 gives 5 and qualifies, while 8 gives 4 and
        /// does not. It also qualifies with at least two non-fold actions: the first non-fold
        /// action only sets validHand, and the second returns true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsHUDToEnableAfter(ParseAndProcess.Hand hand)
        {
            if (hand.HasShowDown)
            {
                return true;
            }

            var validHand = false;
            foreach (var action in hand.GetAllActions())
            {
                if (action.Amount / hand.BBAmount > 4)
                {
                    return true;
                }

                if (action.Type == ActionTypes.Fold)
                {
                    continue;
                }

                if (!validHand)
                {
                    validHand = true;
                    continue;
                }

                return true;
            }

            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanShowHands()
        {
            var hands = Workflow.Get<IHandsOnTableProvider>().GetLastHandsOnTable(TableHwnd);
            // With no hand list for this window, the command stays disabled.
            if (hands == null)
            {
                return false;
            }

            return hands.Any(IsHUDToEnableAfter);
        }
    }
}
