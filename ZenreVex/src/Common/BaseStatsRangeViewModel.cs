/*
 * Wraps a BaseStatsRange as five editable range view models, one for each range on the model.
 * SetModel builds a RangeViewModel for each range and forwards any property change from them to
 * the single Changed event. GetModel writes each range back into the model it is given, and
 * IsDefault checks whether all five still hold their default ranges. SetModel has to run before
 * GetModel or IsDefault, because the five properties are only filled there.
 */
namespace ZenreVex.Common
{
    using System;
    using JetBrains.Annotations;
    using global::Common;
    using RangeResearch;

    public class BaseStatsRangeViewModel : ViewModelBase<BaseStatsRange>, IHasIsDefault
    {
        /// <summary>
        /// Raised with this object whenever any of the five range view models reports a property
        /// change, so listeners need not subscribe to each one.
        /// </summary>
        public event Action<BaseStatsRangeViewModel> Changed;

        public BaseStatsRangeViewModel(BaseStatsRange model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        private RangeViewModel _vpip;
        private RangeViewModel _pfr;
        private RangeViewModel _vpipPfrDifference;
        private RangeViewModel _limp;
        private RangeViewModel _hands;

        public RangeViewModel Vpip
        {
            get { return _vpip; }
            set { _vpip = value; RaisePropertyChanged(); }
        }

        public RangeViewModel Pfr
        {
            get { return _pfr; }
            set
            {
                _pfr = value;
                RaisePropertyChanged();
            }
        }

        public RangeViewModel VpipPfrDifference
        {
            get { return _vpipPfrDifference; }
            set { _vpipPfrDifference = value; RaisePropertyChanged(); }
        }

        public RangeViewModel Limp
        {
            get { return _limp; }
            set
            {
                _limp = value;RaisePropertyChanged();
            }
        }

        public RangeViewModel Hands
        {
            get { return _hands; }
            set
            {
                _hands = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Each call replaces all five view models with new ones built from the model's ranges;
        /// handlers attached to the previous ones stay on those old objects.
        /// </summary>
        public override void SetModel(BaseStatsRange model)
        {
            // The first four ranges get IsRightInfinityPossible turned off; Hands, built below,
            // keeps the RangeViewModel's own setting, in line with IsDefault comparing it to
            // Range.ZeroToInfInstance rather than ZeroTo100.
            Vpip = new RangeViewModel(model.VpipRange, parent: null, undoRedoManager: null)
                    {
                        IsRightInfinityPossible = false
                    };

            Pfr = new RangeViewModel(model.PfrRange, parent: null, undoRedoManager: null)
               {
                   IsRightInfinityPossible = false
               };

            VpipPfrDifference = new RangeViewModel(model.VpipPfrDifference, parent: null, undoRedoManager: null)
                                {
                                    IsRightInfinityPossible = false
                                };

            Limp = new RangeViewModel(model.LimpRange, parent: null, undoRedoManager: null)
                   {
                       IsRightInfinityPossible = false
                   };

            Hands = new RangeViewModel(model.HandsRange, parent: null, undoRedoManager: null);

            Vpip.PropertyChanged += (a, b) => Changed?.Invoke(this);
            Pfr.PropertyChanged += (a, b) => Changed?.Invoke(this);
            VpipPfrDifference.PropertyChanged += (a, b) => Changed?.Invoke(this);
            Limp.PropertyChanged += (a, b) => Changed?.Invoke(this);
            Hands.PropertyChanged += (a, b) => Changed?.Invoke(this);
        }

        /// <summary>
        /// Overwrites the five range properties of the passed model in place and returns that same
        /// instance.
        /// </summary>
        public override BaseStatsRange GetModel(BaseStatsRange model)
        {
            model.VpipRange = Vpip.GetModel();
            model.PfrRange = Pfr.GetModel();
            model.VpipPfrDifference = VpipPfrDifference.GetModel();
            model.LimpRange = Limp.GetModel();
            model.HandsRange = Hands.GetModel();
            
            return model;
        }

        /// <summary>
        /// True only when each of the first four view models equals Range.ZeroTo100Instance and
        /// Hands equals Range.ZeroToInfInstance, as judged by RangeViewModel's Equals; any single
        /// difference makes the result false.
        /// </summary>
        public bool IsDefault()
        {
            return Vpip.Equals(Range.ZeroTo100Instance) && Pfr.Equals(Range.ZeroTo100Instance) && VpipPfrDifference.Equals(Range.ZeroTo100Instance) && Limp.Equals(Range.ZeroTo100Instance) && Hands.Equals(Range.ZeroToInfInstance);
        }
    }
}
