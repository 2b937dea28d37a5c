/*
 * Wraps a StreetDetails for one street and exposes its initial player count and initial pot as
 * RangeViewModels. It also tracks whether both ranges still equal those of a freshly constructed
 * StreetDetails. SetModel builds the range view models and subscribes to their PropertyChanged, so
 * every edit reruns UpdateIsDefault, which updates IsDefault. When IsDefault really changes,
 * handlers added through IsDefaultChanged run before PropertyChanged is raised. GetModel copies
 * the two ranges back into a model supplied by the caller.
 */
using System;
using Range = ZenreVex.Common.Range;
using System.ComponentModel;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Sujan;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.FilterEditor
{
    public class StreetDetailsViewModel : ViewModelBase<StreetDetails>
    {
        // This action notifies parent when IsDefault was changed.
        private Action m_onIsDefaultChangedFromDefaultAction;

        private Streets m_Street;
        private bool m_IsDefault;
        private RangeViewModel m_InitialPlayersCountRange;
        private RangeViewModel m_InitialPotRange;

        /// <summary>
        /// False is passed to the base so that SetModel runs here, after Street is set. With
        /// setModel false, the ranges stay null until SetModel is called, so it must come before
        /// GetModel or UpdateIsDefault.
        /// </summary>
        public StreetDetailsViewModel(StreetDetails model, Streets street, bool setModel = true, object parent = null) : base(model, false, parent)
        {
            Street = street;
            if (setModel)
                SetModel(model);
        }

        public event Action IsDefaultChanged
        {
            // Reads the current delegate, combines it with the new handler, and swaps it in only
            // if the field still holds what was read. If another thread changed the field in
            // between, it retries, so no concurrent add is lost.
            add
            {
                Action newHandler, prevHandler;
                do
                {
                    prevHandler = m_onIsDefaultChangedFromDefaultAction;
                    newHandler = (Action)Delegate.Combine(prevHandler, value);
                }
                while (prevHandler != System.Threading.Interlocked.CompareExchange(ref m_onIsDefaultChangedFromDefaultAction, newHandler, prevHandler));
            }
            // Uses the same retry loop as add, but with Delegate.Remove.
            remove
            {
                Action newHandler, prevHandler;
                do
                {
                    prevHandler = m_onIsDefaultChangedFromDefaultAction;
                    newHandler = (Action)Delegate.Remove(prevHandler, value);
                }
                while (prevHandler != System.Threading.Interlocked.CompareExchange(ref m_onIsDefaultChangedFromDefaultAction, newHandler, prevHandler));
            }
        }

        public override void SetModel(StreetDetails model)
        {
            // The player count is bounded to 2 through 10, and right infinity is switched off for
            // it, while the pot range runs from zero to infinity.
            InitialPlayersCountRange = new RangeViewModel(model.InitialPlayersCountRange, new Range(2, 10));
            InitialPlayersCountRange.IsRightInfinityPossible = false;

            InitialPotRange = new RangeViewModel(model.InitialPotRange, Range.ZeroToInf);
            InitialPlayersCountRange.PropertyChanged += PropertyBetsToCallChanged;
            InitialPotRange.PropertyChanged += InitialPotRange_PropertyChanged;
            // Runs once after loading, so IsDefault reflects the loaded model even before any
            // edit.
            UpdateIsDefault();
        }

        /// <summary>
        /// Only the two ranges are written; the same instance is returned, with its other fields
        /// unchanged.
        /// </summary>
        public override StreetDetails GetModel(StreetDetails model)
        {
            model.InitialPlayersCountRange = InitialPlayersCountRange.GetModel();
            model.InitialPotRange = InitialPotRange.GetModel();

            return model;
        }

        public Streets Street
        {
            get { return m_Street; }
            set { m_Street = value; }
        }

        public RangeViewModel InitialPlayersCountRange
        {
            get { return m_InitialPlayersCountRange; }
            set
            {
                m_InitialPlayersCountRange = value;
                RaisePropertyChanged("InitialPlayersCountRange");
            }
        }

        public RangeViewModel InitialPotRange
        {
            get { return m_InitialPotRange; }
            set
            {
                m_InitialPotRange = value;
                RaisePropertyChanged("InitialPotRange");
            }
        }

        public bool IsDefault
        {
            get { return m_IsDefault; }
            set
            {
                // The change is measured before the assignment, so handlers fire only on a real
                // transition, while PropertyChanged is raised on every set.
                bool changed = !(m_IsDefault == value);
                m_IsDefault = value;
                if (changed && m_onIsDefaultChangedFromDefaultAction != null)
                    m_onIsDefaultChangedFromDefaultAction();
                RaisePropertyChanged(nameof(IsDefault));
            }
        }

        public void UpdateIsDefault()
        {
            bool isDefault;
            // The pot is checked first, and the player count only if the pot matches. For example,
            // a default pot with players 3 to 6 gives false.
            if (InitialPotRange.GetModel().Equals(new StreetDetails().InitialPotRange))
                isDefault = InitialPlayersCountRange.GetModel().Equals(new StreetDetails().InitialPlayersCountRange);
            else
                isDefault = false;

            if (isDefault != IsDefault)
                IsDefault = isDefault;
        }

        /// <summary>
        /// Despite its name, this handles changes to the player count range.
        /// </summary>
        private void PropertyBetsToCallChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateIsDefault();
        }

        private void InitialPotRange_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateIsDefault();
        }
    }
}
