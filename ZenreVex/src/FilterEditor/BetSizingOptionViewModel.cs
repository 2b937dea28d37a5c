/*
 * Wraps one BetSizingOption model for editing. SetModel copies every model field into
 * change-notifying properties, and GetModel writes them back onto a given model instance. Once
 * loaded, the four reference flags ToPot, InM, InBB and ToPrevAction act as a single choice, since
 * turning one on turns the other three off. The firstToPot field suspends that rule while SetModel
 * runs, so stored combinations load unchanged.
 */
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;
using System.Collections.Generic;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Bet sizing option view model
    /// </summary>
    public class BetSizingOptionViewModel : global::Common.ViewModelBase<BetSizingOption>
    {
        #region Field Region

        /// <summary>
        /// True only while SetModel runs; while it is set, the four reference flag setters skip
        /// clearing each other.
        /// </summary>
        private bool firstToPot;

        private List<ActionTypes> availableActionTypes;

        private List<HandStage> availableHandStages;

        private string description;

        private ActionTypes actionType;

        private HandStage handStage;

        /// <summary>
        /// Both are created fresh by SetModel from the model's amount and stack-size ranges, and
        /// GetModel reads them back, so SetModel must run before GetModel.
        /// </summary>
        private RangeViewModel amountToXRange, effStacksizeToXRange;

        private bool isAllin, isNotAllin, toPot, inM, inBB, toPrevAction;

        #endregion

        #region Constructors

        public BetSizingOptionViewModel()
            : base(null, false)
        {
        }

        public BetSizingOptionViewModel(BetSizingOption model)
            : base(model)
        {
        }

        #endregion

        #region Binder Properties

        /// <summary>
        /// Unlike most properties here, assigning this list or the hand stage list below raises no
        /// PropertyChanged.
        /// </summary>
        public List<ActionTypes> AvailableActionTypes
        {
            get { return availableActionTypes; }
            set { availableActionTypes = value; }
        }

        public List<HandStage> AvailableHandStages
        {
            get { return availableHandStages; }
            set { availableHandStages = value; }
        }

        public string Description
        {
            get { return description; }
            set
            {
                description = value;
                RaisePropertyChanged("Description");
            }
        }

        public ActionTypes ActionType
        {
            get { return actionType; }
            set
            {
                actionType = value;
                RaisePropertyChanged("ActionType");
            }
        }

        public HandStage HandStage
        {
            get { return handStage; }
            set
            {
                handStage = value;
                RaisePropertyChanged("HandStage");
            }
        }

        public RangeViewModel AmountToXRange
        {
            get { return amountToXRange; }
            set
            {
                amountToXRange = value;
                RaisePropertyChanged("AmountToXRange");
            }
        }

        public RangeViewModel EffStacksizeToXRange
        {
            get { return effStacksizeToXRange; }
            set
            {
                effStacksizeToXRange = value;
                RaisePropertyChanged("EffStacksizeToXRange");
            }
        }

        public bool IsAllin
        {
            get { return isAllin; }
            set
            {
                isAllin = value;
                RaisePropertyChanged("IsAllin");
            }
        }

        public bool IsNotAllin
        {
            get { return isNotAllin; }
            set
            {
                isNotAllin = value;
                RaisePropertyChanged("IsNotAllin");
            }
        }

        /// <summary>
        /// Turning ToPot on clears InM, InBB and ToPrevAction through their setters, each raising
        /// its own PropertyChanged. Those setters receive false, so they clear nothing further and
        /// the chain stops. Example: with InM true, setting ToPot true leaves only ToPot true.
        /// Turning ToPot off changes no other flag.
        /// </summary>
        public bool ToPot
        {
            get { return toPot; }
            set
            {
                toPot = value;
                RaisePropertyChanged("ToPot");

                if (!firstToPot && value)
                {
                    InBB = false;
                    InM = false;
                    ToPrevAction = false;
                }
            }
        }

        /// <summary>
        /// Same exclusion as ToPot: setting this true clears InBB, ToPot and ToPrevAction.
        /// </summary>
        public bool InM
        {
            get { return inM; }
            set
            {
                inM = value;
                RaisePropertyChanged("InM");

                if (!firstToPot && value)
                {
                    InBB = false;
                    ToPot = false;
                    ToPrevAction = false;
                }
            }
        }

        public bool InBB
        {
            get { return inBB; }
            set{
                inBB = value;
                RaisePropertyChanged("InBB");

                if(!firstToPot && value)
                {
                    InM = false;
                    ToPot = false;
                    ToPrevAction = false;
                }
            }
        }

        /// <summary>
        /// Same exclusion again: setting this true clears the other three reference flags.
        /// </summary>
        public bool ToPrevAction
        {
            get { return toPrevAction; }
            set
            {
                toPrevAction = value;
                RaisePropertyChanged("ToPrevAction");

                if (!firstToPot && value)
                {
                    InBB = false;
                    ToPot = false;
                    InM = false;
                }
            }
        }

        #endregion

        #region Public Methods

        public override void SetModel(ZenreVex.Model.BetSizingOption model)
        {
            // Suspend the exclusion rule so that, for example, a model with both InBB and InM true
            // keeps both, instead of the InM assignment clearing InBB.
            firstToPot = true;
            Description = model.Description;
            ActionType = model.ActionType;
            HandStage = model.HandStage;
            AmountToXRange = new RangeViewModel(model.AmountRange, null, null);
            EffStacksizeToXRange = new RangeViewModel(model.StacksizeToXRange, null, null);
            IsAllin = model.IsAllin;
            IsNotAllin = model.NotAllin;
            InBB = model.InBB;
            InM = model.InM;
            ToPot = model.ToPot;
            ToPrevAction = model.ToPrevAction;
            // From here on, edits enforce the single-choice rule again.
            firstToPot = false;
        }

        /// <summary>
        /// Fills the passed-in model in place and returns that same instance. The view-model names
        /// map to the model names AmountRange, StacksizeToXRange and NotAllin.
        /// </summary>
        public override ZenreVex.Model.BetSizingOption GetModel(ZenreVex.Model.BetSizingOption model)
        {
            model.Description = Description;
            model.ActionType = ActionType;
            model.HandStage = HandStage;
            model.AmountRange = this.AmountToXRange.GetModel();
            model.StacksizeToXRange = effStacksizeToXRange.GetModel();
            model.IsAllin = IsAllin;
            model.NotAllin = IsNotAllin;
            model.InBB = InBB;
            model.InM = InM;
            model.ToPot = ToPot;
            model.ToPrevAction = ToPrevAction;
            return model;
        }
        #endregion
    }
}
