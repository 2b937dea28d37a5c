/*
 * Lets a ReportHandDataFilter be edited through bindable properties and child view models.
 * SetModel copies each model field into a property. GetModel writes them back into a filter. Each
 * property setter raises PropertyChanged, which the constructor routes to filterPropertyChanged.
 * The range view models get this instance as their IRangeChangedObserver. Both paths end in
 * OnRangeChanged, which rebuilds a model and passes it to FilterChanged and the optional observer.
 * The shared suppressNotifying flag silences that path while SetModel is loading.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using ZenreVex.Common;
using Range = ZenreVex.Common.Range;
using ZenreVex.FilterEditor;
using ZenreVex.Poker;
using ZenreVex.PopupHudEditor;
using JetBrains.Annotations;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Acts as the range observer for every RangeViewModel that SetModel creates, so range edits
    /// are reported the same way as property edits.
    /// </summary>
    public class ReportHandDataFilterViewModel : global::Common.ViewModelBase<ReportHandDataFilter>, IRangeChangedObserver
    {
        /// <summary>
        /// May be null, so OnRangeChanged calls it only through the null-conditional operator.
        /// </summary>
        [CanBeNull]
        private readonly IReportHandDataFilterChangedObserver changedObserver;
        /// <summary>
        /// Subscribers get a filter rebuilt from the current property values on each reported
        /// change.
        /// </summary>
        public event Action<ReportHandDataFilter> FilterChanged;
        /// <summary>
        /// Set only for the duration of SetModel. Both filterPropertyChanged and OnRangeChanged
        /// check it, so loading a model raises neither FilterChanged nor the observer callback.
        /// </summary>
        private bool suppressNotifying;
        private Rooms? room;
        private RangeViewModel fishCount;
        private RangeViewModel bbAmount;
        private bool isZoom;
        private bool isCap;
        private bool isLimit;
        private bool isPotLimit;
        private bool isNoLimit;
        private RangeViewModel playersInHand;
        private RangeViewModel tableSize;
        private RangeViewModel initialStacksize;
        private bool? wentToShowdown;
        private int? distanceToFish;
        private RangeViewModel fishVpip;
        private RangeViewModel currentSessionLengthMinutes;
        /// <summary>
        /// Wraps a flag array; SetModel always supplies 169 entries.
        /// </summary>
        private PreflopRangeDialogViewModel preflopRange;
        private bool wonHand;
        private bool someonePostedBlindsOutOfQueue;
        private ReportHandDataActionFilterViewModel actionFilter;
        private PositionsDialogViewModel positions;
        /// <summary>
        /// Backing field for PositionsOfFirstRaiser.
        /// </summary>
        private PositionsDialogViewModel positionsOfFistRaiser;
        private bool isInPositionFlop;
        private bool isOutOfPositionFlop;

        public ReportHandDataFilterViewModel(ReportHandDataFilter model, IReportHandDataFilterChangedObserver changedObserver) : base(model)
        {
            this.changedObserver = changedObserver;
            // Starts with a null entry so Room can be left unset. After it come all Rooms values
            // except AllRooms, in enum order.
            AvailableRooms = new List<Rooms?> { null }.Concat(Enum.GetValues(typeof(Rooms)).Cast<Rooms>().Where(x => x != Rooms.AllRooms).Select(x => (Rooms?)x)).ToList();
            // After construction, every setter call reports a filter change unless
            // suppressNotifying is set.
            PropertyChanged += filterPropertyChanged;
        }

        public override void SetModel(ReportHandDataFilter model)
        {
            // The flag must be raised before the first assignment. Otherwise the Room setter would
            // fire OnRangeChanged, and GetModel would read FishCount and the other child view
            // models. On a first load these are still null and would throw; on later loads they
            // hold the previous model's values.
            suppressNotifying = true;
            Room = model.Room;
            IsZoom = model.IsZoom;
            IsCap = model.IsCap;
            IsLimit = model.IsLimit;
            IsPotLimit = model.IsPotLimit;
            IsNoLimit = model.IsNoLimit;
            WentToShowdown = model.WentToShowdown;
            // FishCount, TableSize, PlayersInHand and FishVpip turn off the right-infinite bound.
            // BbAmount, InitialStacksize and CurrentSessionLengthMinutes keep the RangeViewModel
            // default.
            FishCount = new RangeViewModel(model.FishCount, this) {IsRightInfinityPossible = false};
            TableSize = new RangeViewModel(model.TableSize, this) {IsRightInfinityPossible = false};
            PlayersInHand = new RangeViewModel(model.PlayersInHand, this) {IsRightInfinityPossible = false};
            // Unlike the other ranges, BbAmount also receives the default filter's BbAmount range.
            BbAmount = new RangeViewModel(model.BbAmount, ReportHandDataFilter.Default.BbAmount, this);
            InitialStacksize = new RangeViewModel(model.InitialStacksize, this);
            DistanceToFish = model.DistanceToFish;
            FishVpip = new RangeViewModel(model.MaxFishVpip, this) {IsRightInfinityPossible = false};
            CurrentSessionLengthMinutes = new RangeViewModel(model.CurrentSessionLengthMinutes, this);
            WonHand = model.WonHand;
            // A null preflop range becomes 169 false flags, so the dialog always has an array.
            // GetModel turns an all-false array back into null.
            PreflopRange = new PreflopRangeDialogViewModel(model.PreflopRange ?? new bool[169], this);
            SomeonePostedBlindsOutOfQueue = model.SomeonePostedBlindsOutOfQueue;
            // ActionFilter and the two positions dialogs are not given this view model as an
            // observer. Edits inside them therefore do not go through OnRangeChanged. Only
            // replacing the whole child raises PropertyChanged.
            ActionFilter = new ReportHandDataActionFilterViewModel(model.ActionFilter);
            Positions = new PositionsDialogViewModel(model.PlayerPositions);
            PositionsOfFirstRaiser = new PositionsDialogViewModel(model.PositionsOfFirstRaiser);
            IsInPositionFlop = model.IsInPositionFlop;
            IsOutOfPositionFlop = model.IsOutOfPositionFlop;
            suppressNotifying = false;
        }

        /// <summary>
        /// Writes into the passed-in model and returns that same instance. It raises no
        /// notifications, so OnRangeChanged can call it freely.
        /// </summary>
        public override ReportHandDataFilter GetModel(ReportHandDataFilter model)
        {
            model.Room = Room;
            model.IsZoom = IsZoom;
            model.IsCap = IsCap;
            model.IsLimit = IsLimit;
            model.IsPotLimit = IsPotLimit;
            model.IsNoLimit = IsNoLimit;
            model.WentToShowdown = WentToShowdown;
            model.FishCount = FishCount.GetModel();
            model.TableSize = TableSize.GetModel();
            model.PlayersInHand = PlayersInHand.GetModel();
            model.BbAmount = BbAmount.GetModel();
            model.InitialStacksize = InitialStacksize.GetModel();
            model.DistanceToFish = DistanceToFish;
            model.MaxFishVpip = FishVpip.GetModel();
            model.CurrentSessionLengthMinutes = CurrentSessionLengthMinutes.GetModel();
            model.WonHand = WonHand;
            // Each range and dialog child contributes its current value through its own GetModel.
            bool[] preflopRange = PreflopRange.GetModel();
            // Stores null when no hand is selected. For example, 169 false flags become null,
            // while an array with a single true flag is kept as is.
            model.PreflopRange = preflopRange.Any(x => x) ? preflopRange : null;
            model.SomeonePostedBlindsOutOfQueue = SomeonePostedBlindsOutOfQueue;
            model.ActionFilter = ActionFilter.GetModel();
            model.PlayerPositions = Positions.GetModel();
            model.PositionsOfFirstRaiser = PositionsOfFirstRaiser.GetModel();
            model.IsInPositionFlop = IsInPositionFlop;
            model.IsOutOfPositionFlop = IsOutOfPositionFlop;

            return model;
        }

        /// <summary>
        /// Builds a new list on each read. It holds -5 to -1 and 1 to 5, so zero is never offered.
        /// </summary>
        [NotNull]
        public List<int> AvailableDistancesToFish => new List<int>
        {
            -5, -4, -3, -2, -1, 1, 2, 3, 4, 5
        };

        /// <summary>
        /// Filled in the constructor with the null entry plus the room values; the public setter
        /// can replace it.
        /// </summary>
        [CanBeNull]
        public List<Rooms?> AvailableRooms { get; set; }

        /// <summary>
        /// Null means no room was chosen; the value is copied to and from the model unchanged.
        /// </summary>
        [CanBeNull]
        public Rooms? Room
        {
            get { return room; }
            // Raises PropertyChanged even when the value is unchanged. Re-assigning the same room
            // still reports a filter change. The other setters behave the same way.
            set
            {
                room = value;
                RaisePropertyChanged(nameof(Room));
            }
        }

        [NotNull]
        public RangeViewModel FishCount
        {
            get { return fishCount; }
            set
            {
                fishCount = value;
                RaisePropertyChanged(nameof(FishCount));
            }
        }

        [NotNull]
        public RangeViewModel BbAmount
        {
            get { return bbAmount; }
            set
            {
                bbAmount = value;
                RaisePropertyChanged(nameof(BbAmount));
            }
        }

        public bool IsZoom
        {
            get { return isZoom; }
            set
            {
                isZoom = value;
                RaisePropertyChanged(nameof(IsZoom));
            }
        }

        public bool IsCap
        {
            get { return isCap; }
            set
            {
                isCap = value;
                RaisePropertyChanged(nameof(IsCap));
            }
        }

        public bool IsLimit
        {
            get { return isLimit; }
            set
            {
                isLimit = value;
                RaisePropertyChanged(nameof(IsLimit));
            }
        }

        public bool IsPotLimit
        {
            get { return isPotLimit; }
            set
            {
                isPotLimit = value;
                RaisePropertyChanged(nameof(IsPotLimit));
            }
        }

        public bool IsNoLimit
        {
            get { return isNoLimit; }
            set
            {
                isNoLimit = value;
                RaisePropertyChanged(nameof(IsNoLimit));
            }
        }

        [NotNull]
        public RangeViewModel PlayersInHand
        {
            get { return playersInHand; }
            set
            {
                playersInHand = value;
                RaisePropertyChanged(nameof(PlayersInHand));
            }
        }

        [NotNull]
        public RangeViewModel TableSize
        {
            get { return tableSize; }
            set
            {
                tableSize = value;
                RaisePropertyChanged(nameof(TableSize));
            }
        }

        [NotNull]
        public RangeViewModel InitialStacksize
        {
            get { return initialStacksize; }
            set
            {
                initialStacksize = value;
                RaisePropertyChanged(nameof(InitialStacksize));
            }
        }

        /// <summary>
        /// Three states: null leaves showdown unset, while true and false carry a value.
        /// </summary>
        [CanBeNull]
        public bool? WentToShowdown
        {
            get { return wentToShowdown; }
            set
            {
                wentToShowdown = value;
                RaisePropertyChanged(nameof(WentToShowdown));
            }
        }

        /// <summary>
        /// Null when no distance is chosen; otherwise expected to be one of
        /// AvailableDistancesToFish.
        /// </summary>
        [CanBeNull]
        public int? DistanceToFish
        {
            get { return distanceToFish; }
            set
            {
                distanceToFish = value;
                RaisePropertyChanged(nameof(DistanceToFish));
            }
        }

        [NotNull]
        public RangeViewModel FishVpip
        {
            get { return fishVpip; }
            set
            {
                fishVpip = value;
                RaisePropertyChanged(nameof(FishVpip));
            }
        }

        [NotNull]
        public RangeViewModel CurrentSessionLengthMinutes
        {
            get { return currentSessionLengthMinutes; }
            set
            {
                currentSessionLengthMinutes = value;
                RaisePropertyChanged(nameof(CurrentSessionLengthMinutes));
            }
        }

        /// <summary>
        /// SetModel passes this instance into the dialog as well, alongside the preflop flags.
        /// </summary>
        [NotNull]
        public PreflopRangeDialogViewModel PreflopRange
        {
            get { return preflopRange; }
            set
            {
                preflopRange = value;
                RaisePropertyChanged(nameof(PreflopRange));
            }
        }

        public bool WonHand
        {
            get { return wonHand; }
            set
            {
                wonHand = value;
                RaisePropertyChanged(nameof(WonHand));
            }
        }

        public bool SomeonePostedBlindsOutOfQueue
        {
            get { return someonePostedBlindsOutOfQueue; }
            set
            {
                someonePostedBlindsOutOfQueue = value;
                RaisePropertyChanged(nameof(SomeonePostedBlindsOutOfQueue));
            }
        }

        [NotNull]
        public ReportHandDataActionFilterViewModel ActionFilter
        {
            get { return actionFilter; }
            set
            {
                actionFilter = value;
                RaisePropertyChanged(nameof(ActionFilter));
            }
        }

        [NotNull]
        public PositionsDialogViewModel Positions
        {
            get { return positions; }
            set
            {
                positions = value;
                RaisePropertyChanged(nameof(Positions));
            }
        }

        [NotNull]
        public PositionsDialogViewModel PositionsOfFirstRaiser
        {
            get { return positionsOfFistRaiser; }
            set
            {
                positionsOfFistRaiser = value;
                RaisePropertyChanged(nameof(PositionsOfFirstRaiser));
            }
        }

        public bool IsInPositionFlop
        {
            get { return isInPositionFlop; }
            set
            {
                isInPositionFlop = value;
                RaisePropertyChanged(nameof(IsInPositionFlop));
            }
        }

        public bool IsOutOfPositionFlop
        {
            get { return isOutOfPositionFlop; }
            set
            {
                isOutOfPositionFlop = value;
                RaisePropertyChanged(nameof(IsOutOfPositionFlop));
            }
        }

        /// <summary>
        /// The range argument is never read. The whole filter is rebuilt through the parameterless
        /// GetModel, whatever changed.
        /// </summary>
        public void OnRangeChanged(Range range)
        {
            // Ranges built while SetModel is copying are not announced either.
            if (suppressNotifying)
                return;

            // A single model instance is built and handed to both receivers. A change one receiver
            // makes to it is visible to the other.
            ReportHandDataFilter model = GetModel();
            // Event subscribers run before the observer.
            FilterChanged?.Invoke(model);
            changedObserver?.OnReportHandDataFilterChanged(model);
        }

        /// <summary>
        /// Routes every property change of this view model into OnRangeChanged.
        /// </summary>
        private void filterPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // This repeats the flag check in OnRangeChanged, so either check alone would keep
            // SetModel silent.
            if (!suppressNotifying)
            {
                // Passing null is harmless because OnRangeChanged never reads its argument.
                OnRangeChanged(null);
            }
        }
    }
}
