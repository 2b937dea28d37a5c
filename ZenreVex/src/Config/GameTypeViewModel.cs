/*
 * Mirrors a GameType model as bindable flags and two range editors, covering limit type, cash or
 * tournament, zoom and cap. SetModel copies the model in, and GetModel copies the values back into
 * the given instance. The limit setters keep the four limit flags mutually exclusive, and the cash
 * and tourney setters do the same for their pair. They enforce this only when a flag is set to
 * true; setting a flag to false clears nothing, so all the flags can end up false. For this
 * reason, the order of assignments in SetModel decides which flag survives when the model holds
 * conflicting values.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    public class GameTypeViewModel : ViewModelBase<GameType>
    {
        #region private members

        private bool isNoLimit;
        private bool isLimit;
        private bool isPotLimit;
        private bool isCash;
        private bool isTourney;
        private bool isZoom;
        private bool isCap;
        private RangeViewModel playersInHandRange;
        private RangeViewModel bbAmountRange;
        private bool isNoLimitOrPotLimit;

        #endregion

        #region constructors

        public GameTypeViewModel(GameType model, bool setModel = true, object parent = null) : base(model, setModel, parent) { }

        #endregion

        #region public overrides

        /// <summary>
        /// Assignments run through the setters, so a later true flag clears an earlier one. If
        /// IsCash and IsTourney are both true in the model, IsTourney wins. If IsNoLimit and
        /// IsNoLimitOrPotLimit are both true, only IsNoLimitOrPotLimit stays set.
        /// </summary>
        public override void SetModel(GameType model)
        {
            IsCash = model.IsCash;
            IsTourney = model.IsTourney;
            IsNoLimit = model.IsNoLimit;
            IsZoom = model.IsZoom;
            IsCap = model.IsCap;

            // The players-in-hand range gets IsRightInfinityPossible = false, while the big blind
            // amount range keeps the RangeViewModel default.
            PlayersInHandRange = new RangeViewModel(model.PlayersInHandRange) { IsRightInfinityPossible = false };
            BBAmountRange = new RangeViewModel(model.BBAmountRange);
            IsLimit = model.IsLimit;
            IsPotLimit = model.IsPotLimit;
            IsNoLimitOrPotLimit = model.IsNoLimitOrPotLimit;
        }

        /// <summary>
        /// Both range view models must be non-null, which means SetModel has already run, because
        /// GetModel is called on each of them.
        /// </summary>
        public override GameType GetModel(GameType model)
        {
            model.IsNoLimit = IsNoLimit;
            model.IsLimit = IsLimit;
            model.IsPotLimit = IsPotLimit;
            model.IsCash = IsCash;
            model.IsTourney = IsTourney;
            model.IsZoom = IsZoom;
            model.IsCap = IsCap;
            model.PlayersInHandRange = PlayersInHandRange.GetModel();
            model.BBAmountRange = BBAmountRange.GetModel();
            model.IsNoLimitOrPotLimit = IsNoLimitOrPotLimit;

            return model;
        }

        #endregion

        #region public properties

        public bool IsNoLimit
        {
            get { return isNoLimit; }
            set
            {
                isNoLimit = value;
                RaisePropertyChanged("IsNoLimit");
                // Clearing the other flags with false does not cascade back, because each setter
                // acts only when given true, so there is no recursion.
                if (value)
                {
                    IsPotLimit = false;
                    IsLimit = false;
                    IsNoLimitOrPotLimit = false;
                }
            }
        }

        public bool IsLimit
        {
            get { return isLimit; }
            set
            {
                isLimit = value;
                RaisePropertyChanged("IsLimit");
                if (value)
                {
                    IsPotLimit = false;
                    IsNoLimit = false;
                    IsNoLimitOrPotLimit = false;
                }
            }
        }

        public bool IsPotLimit
        {
            get { return isPotLimit; }
            set
            {
                isPotLimit = value;
                RaisePropertyChanged("IsPotLimit");
                if (value)
                {
                    IsLimit = false;
                    IsNoLimit = false;
                    IsNoLimitOrPotLimit = false;
                }
            }
        }

        public bool IsCash
        {
            get { return isCash; }
            set
            {
                isCash = value;
                RaisePropertyChanged("IsCash");
                if (value)
                {
                    IsTourney = false;
                }
            }
        }

        public bool IsTourney
        {
            get { return isTourney; }
            set
            {
                isTourney = value;
                RaisePropertyChanged("IsTourney");
                if (value)
                {
                    IsCash = false;
                }
            }
        }

        public bool IsZoom
        {
            get { return isZoom; }
            set
            {
                isZoom = value;
                RaisePropertyChanged("IsZoom");
            }
        }

        public bool IsCap
        {
            get { return isCap; }
            set
            {
                isCap = value;
                RaisePropertyChanged("IsCap");
            }
        }

        public RangeViewModel PlayersInHandRange
        {
            get { return playersInHandRange; }
            set
            {
                playersInHandRange = value;
                RaisePropertyChanged("PlayersInHandRange");
            }
        }

        public RangeViewModel BBAmountRange
        {
            get { return bbAmountRange; }
            set
            {
                bbAmountRange = value;
                RaisePropertyChanged("BBAmountRange");
            }
        }

        /// <summary>
        /// Unlike the other three limit setters, this one clears the competing flags before it
        /// raises its own notice rather than after.
        /// </summary>
        public bool IsNoLimitOrPotLimit
        {
            get
            {
                return isNoLimitOrPotLimit;
            }
            set
            {
                isNoLimitOrPotLimit = value;
                if (value == true)
                {
                    IsLimit = false;
                    IsNoLimit = false;
                    IsPotLimit = false;
                }
                RaisePropertyChanged("IsNoLimitOrPotLimit");
            }
        }
        #endregion
    }
}
