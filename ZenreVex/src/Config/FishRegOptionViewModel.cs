/*
 * Edits one FishRegOption. SetModel wraps its four ranges in RangeViewModels and copies its two
 * hand-count thresholds. GetModel writes the edited values back into the model it is given and
 * returns that same object. Every property setter raises a change notification so bound views
 * refresh.
 */
namespace ZenreVex.Config
{
    using Common;
    using global::Common;
    using Model;

    public class FishRegOptionViewModel : ViewModelBase<FishRegOption>
    {
        /// <summary>
        /// These stay null until SetModel runs, and GetModel dereferences all four, so SetModel has
        /// to come first.
        /// </summary>
        private RangeViewModel vpipRange;
        private RangeViewModel pfrRange;
        private RangeViewModel vpipPfrDifference;
        private RangeViewModel limpRange;
        private int minHandsCount;
        private int minHandsCountToBeReg;

        public FishRegOptionViewModel(FishRegOption model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
        }
        
        /// <summary>
        /// Calling this again to reload from another model replaces every range editor rather than
        /// updating the existing ones.
        /// </summary>
        public override void SetModel(FishRegOption model)
        {
            // None of the four ranges may be open-ended on the right, so each one always has a
            // finite upper bound. A rule without ranges (the heads-up defaults) edits empty ones.
            VpipRange = new RangeViewModel(model.VpipRange ?? new Range(), null) { IsRightInfinityPossible = false };
            PfrRange = new RangeViewModel(model.PfrRange ?? new Range(), null) { IsRightInfinityPossible = false };
            VpipPfrDifference = new RangeViewModel(model.VpipPfrDifference ?? new Range(), null) { IsRightInfinityPossible = false };
            LimpRange = new RangeViewModel(model.LimpRange ?? new Range(), null) { IsRightInfinityPossible = false };

            // The two thresholds are plain copies, and nothing checks how MinHandsCountToBeReg
            // relates to MinHandsCount or that either is above zero.
            MinHandsCount = model.MinHandsCount;
            MinHandsCountToBeReg = model.MinHandsCountToBeReg;
        }

        public override FishRegOption GetModel(FishRegOption model)
        {
            // A rule that came in without ranges gets back whatever the empty Range edited in
            // SetModel turns into, not null.
            model.VpipRange = VpipRange.GetModel();
            model.PfrRange = PfrRange.GetModel();
            model.VpipPfrDifference = VpipPfrDifference.GetModel();
            model.LimpRange = LimpRange.GetModel();
            model.MinHandsCount = MinHandsCount;
            model.MinHandsCountToBeReg = MinHandsCountToBeReg;

            return model;
        }

        /// <summary>
        /// Assigning here swaps out the whole range editor, and SetModel does this for all four
        /// ranges each time it runs.
        /// </summary>
        public RangeViewModel VpipRange
        {
            get { return vpipRange; }
            set
            {
                vpipRange = value;
                this.RaisePropertyChanged();
            }
        }

        public RangeViewModel PfrRange
        {
            get { return pfrRange; }
            set
            {
                pfrRange = value;
                this.RaisePropertyChanged();
            }
        }

        public RangeViewModel VpipPfrDifference
        {
            get { return vpipPfrDifference; }
            set
            {
                vpipPfrDifference = value;
                this.RaisePropertyChanged();
            }
        }

        public RangeViewModel LimpRange
        {
            get { return limpRange; }
            set
            {
                limpRange = value;
                this.RaisePropertyChanged();
            }
        }

        public int MinHandsCount
        {
            get { return minHandsCount; }
            set
            {
                minHandsCount = value;
                this.RaisePropertyChanged();
            }
        }

        public int MinHandsCountToBeReg
        {
            get { return minHandsCountToBeReg; }
            set
            {
                minHandsCountToBeReg = value;
                this.RaisePropertyChanged();
            }
        }
    }
}
