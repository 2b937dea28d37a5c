/*
 * Holds editable copies of the win graph display options: four show/hide flags and the unit that
 * amounts are shown in. SetModel copies a WinGraphOptions model's values in through the notifying
 * properties. GetModel writes them back out to a model. Each flag or unit assignment raises
 * PropertyChanged, which lets a listener react to every edit.
 */
using Common;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataView
{
    public class WinGraphOptionsViewModel : ViewModelBase<WinGraphOptions>
    {
        #region Fields

        private List<AmountUnits> possibleAmountUnits;
        private bool isNetWonShown;
        private bool isWonWithoutSdShown;
        private bool isWonAtSdShown;
        private bool isAllinEvShown;
        private AmountUnits amountUnits;

        #endregion

        public WinGraphOptionsViewModel(WinGraphOptions model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
            // The unit choices are filled after the base constructor has run, so the list is still
            // null during anything that constructor does. It offers big blinds plus three
            // currencies.
            PossibleAmountUnits = new List<AmountUnits> { AmountUnits.BigBlind, AmountUnits.USD, AmountUnits.EUR, AmountUnits.GBP };
        }

        #region Properties

        public List<AmountUnits> PossibleAmountUnits
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return possibleAmountUnits; }
            // Replacing the list raises no change notification, unlike the flag and unit setters.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { possibleAmountUnits = value; }
        }

        public bool IsNetWonShown
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return isNetWonShown; }
            // This setter and the other flag and unit setters raise PropertyChanged on every
            // assignment, even when the value is unchanged.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isNetWonShown = value;
                RaisePropertyChanged("IsNetWonShown");
            }
        }

        public bool IsWonWithoutSdShown
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return isWonWithoutSdShown; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isWonWithoutSdShown = value;
                RaisePropertyChanged("IsWonWithoutSdShown");
            }
        }

        public bool IsWonAtSdShown
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return isWonAtSdShown; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isWonAtSdShown = value;
                RaisePropertyChanged("IsWonAtSdShown");
            }
        }

        public bool IsAllinEvShown
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return isAllinEvShown; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isAllinEvShown = value;
                RaisePropertyChanged("IsAllinEvShown");
            }
        }

        public AmountUnits AmountUnits
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return amountUnits; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                amountUnits = value;
                RaisePropertyChanged("AmountUnits");
            }
        }

        /// <summary>
        /// Goes through the public setters rather than the fields, so one call raises five separate
        /// notifications. A subscriber that reacts per notification runs once for each.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(WinGraphOptions model)
        {
            IsNetWonShown = model.IsNetWonShown;
            IsWonWithoutSdShown = model.IsWonWithoutSdShown;
            IsWonAtSdShown = model.IsWonAtSdShown;
            IsAllinEvShown = model.IsAllinEvShown;

            AmountUnits = model.AmountUnits;
        }

        /// <summary>
        /// Fills the passed instance in place and returns that same object rather than a new one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override WinGraphOptions GetModel(WinGraphOptions model)
        {
            model.IsNetWonShown = IsNetWonShown;
            model.IsWonWithoutSdShown = IsWonWithoutSdShown;
            model.IsWonAtSdShown = IsWonAtSdShown;
            model.IsAllinEvShown = IsAllinEvShown;

            model.AmountUnits = AmountUnits;
            return model;
        }

        #endregion
    }
}
