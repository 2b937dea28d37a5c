/*
 * Mirrors a DisplayOptions model as bindable properties for an editor. SetModel copies the model's
 * ranges, flags, positions, filter lists, opportunity filter and room choice into child view
 * models and plain properties, and GetModel writes them back into a DisplayOptions instance that
 * the caller passes in. Each stack-size filter is stored in the model as a pair of ranges, one in
 * BB and one in M, and GetModel leaves at most one of each pair different from Range.ZeroToInf.
 * The editor shows one range plus a unit flag and splits it back into the pair on save. Edits
 * inside child view models and filter lists are forwarded through the Changed event, and
 * ModelUpdated signals that SetModel has finished filling most properties. SetModel must run
 * before GetModel, because GetModel reads the child view models that SetModel creates.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.RoomsDialog;
using ZenreVex.Model;
using ZenreVex.Poker;

using Range = ZenreVex.Common.Range;
namespace ZenreVex.PopupHudEditor {
    public class DisplayOptionsViewModel : ViewModelBase<DisplayOptions> {
        /// <summary>
        /// Raised once in SetModel, after IsSettingModel is cleared. At that point the change
        /// handlers are not yet attached, and IsIgnored, the opportunity settings and RoomsDialog
        /// are not yet assigned, so a handler reading them still sees their previous values.
        /// </summary>
        public event Action ModelUpdated;

        /// <summary>
        /// True only while SetModel is copying model values into properties. It is cleared just
        /// before ModelUpdated is raised. Nothing in this class reads it.
        /// </summary>
        public bool IsSettingModel;

        /// <summary>
        /// Raised with no arguments when a subscribed child view model reports any property change,
        /// or when a filter list's Items collection changes. The plain bool properties of this
        /// class do not raise it themselves.
        /// </summary>
        public event Action Changed;

        public DisplayOptionsViewModel(DisplayOptions model) : base(model)
        {
        }

        /// <summary>
        /// Backing cache for AllRoomsList. Because it is static, one list is shared by every
        /// instance, and nothing here refreshes it once it is set.
        /// </summary>
        public static List<Rooms> _allRoomsList;

        private RangeViewModel _playersInHandRange;
        private RangeViewModel _bigBlindRange;
        private RangeViewModel _anteRange;
        private RangeViewModel _stacksizeRange;
        /// <summary>
        /// Unit flags for StacksizeRange. SetModel sets only one of the pair to true and does not
        /// clear the other. GetModel reads only IsStacksizeInBB, so a false BB flag means the range
        /// is saved as M. The other BB/M flag pairs below follow the same rule.
        /// </summary>
        private bool _isStacksizeInM;
        private bool _isStacksizeInBB;
        private RangeViewModel _effStacksizeRange;
        private bool _isInitialEffStacksizeInM;
        private bool _isInitialEffStacksizeInBB;
        private RangeViewModel _herosStacksizeRange;
        private bool _isHerosStacksizeInBB;
        private bool _isHerosStacksizeInM;
        private RangeViewModel _effStackVsHeroRange;
        private RangeViewModel _effStackAmongNextPlayersRange;
        private bool _isEffStackAmongNextPlayersInBB;
        private bool _isEffStackAmongNextPlayersInM;
        private bool _isEffStackVsHeroInBB;
        private bool _isEffStackVsHeroInM;
        private RangeViewModel _handsRange;
        /// <summary>
        /// Neither SetModel nor GetModel copies this value, so it lives only in the view model.
        /// </summary>
        private bool _considerStacksizeInTheEndOfLastHand;
        private PositionsDialogViewModel _playersPositions;
        private PositionsDialogViewModel _herosPositions;
        private ListViewModel<Filter, MultiEntityViewModel<Filter>> _includingFilters;
        private ListViewModel<Filter, MultiEntityViewModel<Filter>> _excludingFilters;
        private bool _isIncludingFiltersOr;
        private bool _isExcludingFiltersOr;
        private bool _isInPositionToHeroOnPostflop;
        private bool _isOutOfPositionToHeroOnPostflop;
        /// <summary>
        /// Derived from the two postflop position flags by UpdateIsPositionPostlopDoesntMatter. It
        /// is never written to the model.
        /// </summary>
        private bool _isPositionPostlopDoesntMatter;
        private bool _isActsOnPreflopBeforeHero;
        private bool _isActsOnPreflopAfterHero;
        /// <summary>
        /// Derived from the two preflop flags by UpdateIsActsOnPreflopDoesntMatter. It is never
        /// written to the model.
        /// </summary>
        private bool _isActsOnPreflopDoesntMatter;
        private bool _isReg;
        private bool _isFish;
        private bool _isZoom;
        private bool _isNotPacific;
        private RangeViewModel _chipsumRange;
        private bool _showOnPreflop;
        private bool _showOnFlop;
        private bool _showOnTurn;
        private bool _showOnRiver;
        private RangeViewModel _playersLeftInHandRange;
        private bool _hideIfPlayerFolded;
        private RangeViewModel _effStackOnFirstActionRange;
        private bool _isEffStackOnFirstActionInBB;
        private bool _isEffStackOnFirstActionInM;
        private RangeViewModel _effStackOnFirstActionAmongVpipedRange;
        private bool _isEffStackOnFirstActionAmongVpipedInBB;
        private bool _isEffStackOnFirstActionAmongVpipedInM;
        private bool _isPlayerDidOpenRaise;
        private bool _isPlayerDid3bet;
        private bool _isPlayerDidCall3bet;
        private bool _isPlayerDidCallOpenRaise;
        private bool _isHuOnFlop;
        /// <summary>
        /// Derived from the four ShowOn flags by UpdateAllStreetsSelected. It is not saved.
        /// </summary>
        private bool _isAllStreetsSelected;
        private bool _isIgnored;
        private RangeViewModel _opportunitiesRange;
        /// <summary>
        /// Holds no selection unless the model's opportunity filter id is nonzero and marked as set
        /// manually. See SetModel.
        /// </summary>
        private SelectableMultiEntityViewModel<Filter> _opportunitiesFilterDialog;
        private RoomsDialogViewModel _roomsDialog;

        /// <summary>
        /// The first access copies RoomsHelper.AllRooms into a list and stores it in _allRoomsList.
        /// Later accesses return that same list instance, so any change made to it is seen by every
        /// instance.
        /// </summary>
        public static List<Rooms> AllRoomsList => _allRoomsList ?? (_allRoomsList = RoomsHelper.AllRooms.ToList());

        /// <summary>
        /// Each property stores its value and raises PropertyChanged with its own name. Assigning a
        /// new child view model through a setter does not attach ConfigurePropertyChanged to it;
        /// only SetModel attaches those handlers.
        /// </summary>
        public RangeViewModel PlayersInHandRange {
            get => _playersInHandRange;
            set {
                _playersInHandRange = value;
                RaisePropertyChanged("PlayersInHandRange");
            }
        }


        public RangeViewModel BigBlindRange {
            get => _bigBlindRange;
            set {
                _bigBlindRange = value;
                RaisePropertyChanged("BigBlindRange");
            }
        }


        public RangeViewModel AnteRange {
            get => _anteRange;
            set {
                _anteRange = value;
                RaisePropertyChanged("AnteRange");
            }
        }


        public RangeViewModel StacksizeRange {
            get => _stacksizeRange;
            set {
                _stacksizeRange = value;
                RaisePropertyChanged("StacksizeRange");
            }
        }


        /// <summary>
        /// Setting this does not clear IsStacksizeInBB. The two flags are independent fields, so
        /// keeping them exclusive is up to whoever sets them.
        /// </summary>
        public bool IsStacksizeInM {
            get => _isStacksizeInM;
            set {
                _isStacksizeInM = value;
                RaisePropertyChanged("IsStacksizeInM");
            }
        }


        public bool IsStacksizeInBB {
            get => _isStacksizeInBB;
            set {
                _isStacksizeInBB = value;
                RaisePropertyChanged("IsStacksizeInBB");
            }
        }


        public RangeViewModel EffStacksizeRange {
            get => _effStacksizeRange;
            set {
                _effStacksizeRange = value;
                RaisePropertyChanged("EffStacksizeRange");
            }
        }


        public bool IsInitialEffStacksizeInM {
            get => _isInitialEffStacksizeInM;
            set {
                _isInitialEffStacksizeInM = value;
                RaisePropertyChanged("IsInitialEffStacksizeInM");
            }
        }


        public bool IsInitialEffStacksizeInBB {
            get => _isInitialEffStacksizeInBB;
            set {
                _isInitialEffStacksizeInBB = value;
                RaisePropertyChanged("IsInitialEffStacksizeInBB");
            }
        }


        public RangeViewModel HerosStacksizeRange {
            get => _herosStacksizeRange;
            set {
                _herosStacksizeRange = value;
                RaisePropertyChanged("HerosStacksizeRange");
            }
        }


        public bool IsHerosStacksizeInBB {
            get => _isHerosStacksizeInBB;
            set {
                _isHerosStacksizeInBB = value;
                RaisePropertyChanged("IsHerosStacksizeInBB");
            }
        }


        public bool IsHerosStacksizeInM {
            get => _isHerosStacksizeInM;
            set {
                _isHerosStacksizeInM = value;
                RaisePropertyChanged("IsHerosStacksizeInM");
            }
        }


        public RangeViewModel EffStackVsHeroRange {
            get => _effStackVsHeroRange;
            set {
                _effStackVsHeroRange = value;
                RaisePropertyChanged("EffStackVsHeroRange");
            }
        }


        public RangeViewModel EffStackAmongNextPlayersRange {
            get => _effStackAmongNextPlayersRange;
            set {
                _effStackAmongNextPlayersRange = value;
                RaisePropertyChanged("EffStackAmongNextPlayersRange");
            }
        }


        public bool IsEffStackAmongNextPlayersInBB {
            get => _isEffStackAmongNextPlayersInBB;
            set {
                _isEffStackAmongNextPlayersInBB = value;
                RaisePropertyChanged("IsEffStackAmongNextPlayersInBB");
            }
        }


        public bool IsEffStackAmongNextPlayersInM {
            get => _isEffStackAmongNextPlayersInM;
            set {
                _isEffStackAmongNextPlayersInM = value;
                RaisePropertyChanged("IsEffStackAmongNextPlayersInM");
            }
        }


        public bool IsEffStackVsHeroInBB {
            get => _isEffStackVsHeroInBB;
            set {
                _isEffStackVsHeroInBB = value;
                RaisePropertyChanged("IsEffStackVsHeroInBB");
            }
        }


        public bool IsEffStackVsHeroInM {
            get => _isEffStackVsHeroInM;
            set {
                _isEffStackVsHeroInM = value;
                RaisePropertyChanged("IsEffStackVsHeroInM");
            }
        }


        public RangeViewModel HandsRange {
            get => _handsRange;
            set {
                _handsRange = value;
                RaisePropertyChanged("HandsRange");
            }
        }


        /// <summary>
        /// Stored and announced only. SetModel and GetModel ignore it.
        /// </summary>
        public bool ConsiderStacksizeInTheEndOfLastHand {
            get => _considerStacksizeInTheEndOfLastHand;
            set {
                _considerStacksizeInTheEndOfLastHand = value;
                RaisePropertyChanged("ConsiderStacksizeInTheEndOfLastHand");
            }
        }


        public PositionsDialogViewModel PlayersPositions {
            get => _playersPositions;
            set {
                _playersPositions = value;
                RaisePropertyChanged("PlayersPositions");
            }
        }


        public PositionsDialogViewModel HerosPositions {
            get => _herosPositions;
            set {
                _herosPositions = value;
                RaisePropertyChanged("HerosPositions");
            }
        }


        public ListViewModel<Filter, MultiEntityViewModel<Filter>> IncludingFilters {
            get => _includingFilters;
            set {
                _includingFilters = value;
                RaisePropertyChanged("IncludingFilters");
            }
        }


        public ListViewModel<Filter, MultiEntityViewModel<Filter>> ExcludingFilters {
            get => _excludingFilters;
            set {
                _excludingFilters = value;
                RaisePropertyChanged("ExcludingFilters");
            }
        }


        public bool IsIncludingFiltersOr {
            get => _isIncludingFiltersOr;
            set {
                _isIncludingFiltersOr = value;
                RaisePropertyChanged("IsIncludingFiltersOr");
            }
        }


        public bool IsExcludingFiltersOr {
            get => _isExcludingFiltersOr;
            set {
                _isExcludingFiltersOr = value;
                RaisePropertyChanged("IsExcludingFiltersOr");
            }
        }


        /// <summary>
        /// Recomputes IsPositionPostlopDoesntMatter before announcing this property. A listener
        /// told about this change therefore already sees the updated derived flag.
        /// </summary>
        public bool IsInPositionToHeroOnPostflop {
            get => _isInPositionToHeroOnPostflop;
            set {
                _isInPositionToHeroOnPostflop = value;
                UpdateIsPositionPostlopDoesntMatter();
                RaisePropertyChanged("IsInPositionToHeroOnPostflop");
            }
        }


        public bool IsOutOfPositionToHeroOnPostflop {
            get => _isOutOfPositionToHeroOnPostflop;
            set {
                _isOutOfPositionToHeroOnPostflop = value;
                UpdateIsPositionPostlopDoesntMatter();
                RaisePropertyChanged("IsOutOfPositionToHeroOnPostflop");
            }
        }


        /// <summary>
        /// Assigning this does not change the two position flags. The sync runs only from those
        /// flags to this one.
        /// </summary>
        public bool IsPositionPostlopDoesntMatter {
            get => _isPositionPostlopDoesntMatter;
            set {
                _isPositionPostlopDoesntMatter = value;
                RaisePropertyChanged("IsPositionPostlopDoesntMatter");
            }
        }


        /// <summary>
        /// Recomputes IsActsOnPreflopDoesntMatter before announcing this property, like the
        /// postflop position setters.
        /// </summary>
        public bool IsActsOnPreflopBeforeHero {
            get => _isActsOnPreflopBeforeHero;
            set {
                _isActsOnPreflopBeforeHero = value;
                UpdateIsActsOnPreflopDoesntMatter();
                RaisePropertyChanged("IsActsOnPreflopBeforeHero");
            }
        }


        public bool IsActsOnPreflopAfterHero {
            get => _isActsOnPreflopAfterHero;
            set {
                _isActsOnPreflopAfterHero = value;
                UpdateIsActsOnPreflopDoesntMatter();
                RaisePropertyChanged("IsActsOnPreflopAfterHero");
            }
        }


        /// <summary>
        /// Assigning this does not change the before/after flags. The sync runs only from them to
        /// this one.
        /// </summary>
        public bool IsActsOnPreflopDoesntMatter {
            get => _isActsOnPreflopDoesntMatter;
            set {
                _isActsOnPreflopDoesntMatter = value;
                RaisePropertyChanged("IsActsOnPreflopDoesntMatter");
            }
        }


        public bool IsReg {
            get => _isReg;
            set {
                _isReg = value;
                RaisePropertyChanged("IsReg");
            }
        }


        public bool IsFish {
            get => _isFish;
            set {
                _isFish = value;
                RaisePropertyChanged("IsFish");
            }
        }


        public bool IsZoom {
            get => _isZoom;
            set {
                _isZoom = value;
                RaisePropertyChanged("IsZoom");
            }
        }


        public bool IsNotPacific {
            get => _isNotPacific;
            set {
                _isNotPacific = value;
                RaisePropertyChanged("IsNotPacific");
            }
        }


        public RangeViewModel ChipsumRange {
            get => _chipsumRange;
            set {
                _chipsumRange = value;
                RaisePropertyChanged("ChipsumRange");
            }
        }


        /// <summary>
        /// Announces its own change first, then recomputes IsAllStreetsSelected. Listeners
        /// therefore see the street flag change before any change to IsAllStreetsSelected. The
        /// other three ShowOn setters work the same way.
        /// </summary>
        public bool ShowOnPreflop {
            get => _showOnPreflop;
            set {
                _showOnPreflop = value;
                RaisePropertyChanged("ShowOnPreflop");
                UpdateAllStreetsSelected();
            }
        }


        public bool ShowOnFlop {
            get => _showOnFlop;
            set {
                _showOnFlop = value;
                RaisePropertyChanged("ShowOnFlop");
                UpdateAllStreetsSelected();
            }
        }


        public bool ShowOnTurn {
            get => _showOnTurn;
            set {
                _showOnTurn = value;
                RaisePropertyChanged("ShowOnTurn");
                UpdateAllStreetsSelected();
            }
        }


        public bool ShowOnRiver {
            get => _showOnRiver;
            set {
                _showOnRiver = value;
                RaisePropertyChanged("ShowOnRiver");
                UpdateAllStreetsSelected();
            }
        }


        public RangeViewModel PlayersLeftInHandRange {
            get => _playersLeftInHandRange;
            set {
                _playersLeftInHandRange = value;
                RaisePropertyChanged("PlayersLeftInHandRange");
            }
        }


        public bool HideIfPlayerFolded {
            get => _hideIfPlayerFolded;
            set {
                _hideIfPlayerFolded = value;
                RaisePropertyChanged("HideIfPlayerFolded");
            }
        }


        public RangeViewModel EffStackOnFirstActionRange {
            get => _effStackOnFirstActionRange;
            set {
                _effStackOnFirstActionRange = value;
                RaisePropertyChanged("EffStackOnFirstActionRange");
            }
        }


        public bool IsEffStackOnFirstActionInBB {
            get => _isEffStackOnFirstActionInBB;
            set {
                _isEffStackOnFirstActionInBB = value;
                RaisePropertyChanged("IsEffStackOnFirstActionInBB");
            }
        }


        public bool IsEffStackOnFirstActionInM {
            get => _isEffStackOnFirstActionInM;
            set {
                _isEffStackOnFirstActionInM = value;
                RaisePropertyChanged("IsEffStackOnFirstActionInM");
            }
        }


        public RangeViewModel EffStackOnFirstActionAmongVpipedRange {
            get => _effStackOnFirstActionAmongVpipedRange;
            set {
                _effStackOnFirstActionAmongVpipedRange = value;
                RaisePropertyChanged("EffStackOnFirstActionAmongVpipedRange");
            }
        }


        public bool IsEffStackOnFirstActionAmongVpipedInBB {
            get => _isEffStackOnFirstActionAmongVpipedInBB;
            set {
                _isEffStackOnFirstActionAmongVpipedInBB = value;
                RaisePropertyChanged("IsEffStackOnFirstActionAmongVpipedInBB");
            }
        }


        public bool IsEffStackOnFirstActionAmongVpipedInM {
            get => _isEffStackOnFirstActionAmongVpipedInM;
            set {
                _isEffStackOnFirstActionAmongVpipedInM = value;
                RaisePropertyChanged("IsEffStackOnFirstActionAmongVpipedInM");
            }
        }


        public bool IsPlayerDidOpenRaise {
            get => _isPlayerDidOpenRaise;
            set {
                _isPlayerDidOpenRaise = value;
                RaisePropertyChanged("IsPlayerDidOpenRaise");
            }
        }


        public bool IsPlayerDid3bet {
            get => _isPlayerDid3bet;
            set {
                _isPlayerDid3bet = value;
                RaisePropertyChanged("IsPlayerDid3bet");
            }
        }


        public bool IsPlayerDidCall3bet {
            get => _isPlayerDidCall3bet;
            set {
                _isPlayerDidCall3bet = value;
                RaisePropertyChanged("IsPlayerDidCall3bet");
            }
        }


        public bool IsPlayerDidCallOpenRaise {
            get => _isPlayerDidCallOpenRaise;
            set {
                _isPlayerDidCallOpenRaise = value;
                RaisePropertyChanged("IsPlayerDidCallOpenRaise");
            }
        }


        public bool IsHuOnFlop {
            get => _isHuOnFlop;
            set {
                _isHuOnFlop = value;
                RaisePropertyChanged("IsHuOnFlop");
            }
        }


        /// <summary>
        /// Setting this directly does not set the four ShowOn flags. It is only recomputed from
        /// them.
        /// </summary>
        public bool IsAllStreetsSelected {
            get => _isAllStreetsSelected;
            set {
                _isAllStreetsSelected = value;
                RaisePropertyChanged("IsAllStreetsSelected");
            }
        }


        public bool IsIgnored {
            get => _isIgnored;
            set {
                _isIgnored = value;
                RaisePropertyChanged("IsIgnored");
            }
        }


        public RangeViewModel OpportunitiesRange {
            get => _opportunitiesRange;
            set {
                _opportunitiesRange = value;
                RaisePropertyChanged("OpportunitiesRange");
            }
        }


        public SelectableMultiEntityViewModel<Filter> OpportunitiesFilterDialog {
            get => _opportunitiesFilterDialog;
            set {
                _opportunitiesFilterDialog = value;
                RaisePropertyChanged("OpportunitiesFilterDialog");
            }
        }


        public RoomsDialogViewModel RoomsDialog {
            get => _roomsDialog;
            set {
                _roomsDialog = value;
                RaisePropertyChanged("RoomsDialog");
            }
        }


        /// <summary>
        /// Rebuilds every child view model from the model. The order is: fill properties with
        /// IsSettingModel set, raise ModelUpdated, attach change handlers, then load IsIgnored, the
        /// opportunity settings and the rooms dialog.
        /// </summary>
        public override void SetModel(DisplayOptions model) {
            IsSettingModel = true;
            // Unlike most ranges here, the second argument comes from DisplayOptions.Default, not
            // from a ZeroToInf range. IsRightInfinityPossible is also turned off for this range.
            PlayersInHandRange = new RangeViewModel(model.InitialPlayersRange, DisplayOptions.Default.InitialPlayersRange) {
                IsRightInfinityPossible = false
            };
            BigBlindRange = new RangeViewModel(model.BBRange, Range.ZeroToInfInstance);
            AnteRange = new RangeViewModel(model.Ante, Range.ZeroToInfInstance);
            // The M range is shown whenever it differs from ZeroToInf; otherwise the BB range is
            // shown, even if it is ZeroToInf too. Example: M = ZeroToInf and BB = 20..50 gives
            // StacksizeRange 20..50 with IsStacksizeInBB true. M = 10..15 gives StacksizeRange
            // 10..15 with IsStacksizeInM true, and the BB range is not loaded.
            if (model.InitialStacksizeInMRange.Equals(Range.ZeroToInf)) {
                StacksizeRange = new RangeViewModel(model.InitialStacksizeInBBRange, Range.ZeroToInfInstance);
                IsStacksizeInBB = true;
            } else {
                StacksizeRange = new RangeViewModel(model.InitialStacksizeInMRange, Range.ZeroToInfInstance);
                IsStacksizeInM = true;
            }
            // The same M-wins rule is applied to the effective stack, the stack against hero, the
            // stack among next players and hero's stack.
            if (model.EffInitialStacksizeInMRange.Equals(Range.ZeroToInf)) {
                EffStacksizeRange = new RangeViewModel(model.EffInitialStacksizeInBBRange, Range.ZeroToInfInstance);
                IsInitialEffStacksizeInBB = true;
            } else {
                EffStacksizeRange = new RangeViewModel(model.EffInitialStacksizeInMRange, Range.ZeroToInfInstance);
                IsInitialEffStacksizeInM = true;
            }
            if (model.EffInitialStackVsHeroInM.Equals(Range.ZeroToInf)) {
                EffStackVsHeroRange = new RangeViewModel(model.EffInitialStackVsHeroInBB, Range.ZeroToInfInstance);
                IsEffStackVsHeroInBB = true;
            } else {
                EffStackVsHeroRange = new RangeViewModel(model.EffInitialStackVsHeroInM, Range.ZeroToInfInstance);
                IsEffStackVsHeroInM = true;
            }
            if (model.EffInitialStackAmongNextPlayersInM.Equals(Range.ZeroToInf)) {
                EffStackAmongNextPlayersRange = new RangeViewModel(model.EffInitialStackAmongNextPlayersInBB, Range.ZeroToInfInstance);
                IsEffStackAmongNextPlayersInBB = true;
            } else {
                EffStackAmongNextPlayersRange = new RangeViewModel(model.EffInitialStackAmongNextPlayersInM, Range.ZeroToInfInstance);
                IsEffStackAmongNextPlayersInM = true;
            }
            if (model.HerosInitialStacksizeInMRange.Equals(Range.ZeroToInf)) {
                HerosStacksizeRange = new RangeViewModel(model.HerosInitialStacksizeInBBRange, Range.ZeroToInfInstance);
                IsHerosStacksizeInBB = true;
            } else {
                HerosStacksizeRange = new RangeViewModel(model.HerosInitialStacksizeInMRange, Range.ZeroToInfInstance);
                IsHerosStacksizeInM = true;
            }
            // These two filters use a single model range plus a stored BB flag instead of a BB/M
            // pair. The M flag is simply the negation of the BB flag, and the second argument is
            // Range.ZeroToInf rather than ZeroToInfInstance.
            EffStackOnFirstActionRange = new RangeViewModel(model.EffStackOnFirstActionRange, Range.ZeroToInf);
            IsEffStackOnFirstActionInBB = model.IsEffStackOnFirstActionInBB;
            IsEffStackOnFirstActionInM = !IsEffStackOnFirstActionInBB;
            EffStackOnFirstActionAmongVpipedRange = new RangeViewModel(model.EffStackOnFirstActionAmongVpipedRange, Range.ZeroToInf);
            IsEffStackOnFirstActionAmongVpipedInBB = model.IsEffStackOnFirstActionAmongVpipedInBB;
            IsEffStackOnFirstActionAmongVpipedInM = !model.IsEffStackOnFirstActionAmongVpipedInBB;
            HandsRange = new RangeViewModel(model.HandsRange, Range.ZeroToInfInstance);
            IsZoom = model.IsZoom;
            IsNotPacific = model.IsNotPacific;
            ChipsumRange = new RangeViewModel(model.Chipsum, Range.ZeroToInfInstance);
            PlayersPositions = new PositionsDialogViewModel(model.Position);
            HerosPositions = new PositionsDialogViewModel(model.HerosPosition);
            IsReg = model.IsReg;
            IsFish = model.IsFish;
            // Each assignment runs UpdateAllStreetsSelected. IsAllStreetsSelected can therefore
            // turn true only after the fourth assignment, and only when all four model flags are
            // true.
            ShowOnPreflop = model.ShowOnPreflop;
            ShowOnFlop = model.ShowOnFlop;
            ShowOnTurn = model.ShowOnTurn;
            ShowOnRiver = model.ShowOnRiver;
            // The model's in-position preflop flag maps to "acts after hero", and the
            // out-of-position flag maps to "acts before hero". After is assigned first, while
            // Before still holds its old value. Only the update run by the second assignment sees
            // both new values.
            IsActsOnPreflopAfterHero = model.IsInPositionToHeroPreflop;
            IsActsOnPreflopBeforeHero = model.IsOutOfPositionToHeroPreflop;
            // Same pattern for postflop. In-position is set first, and only the update from the
            // out-of-position assignment sees both new values.
            IsInPositionToHeroOnPostflop = model.IsInPositionToHero;
            IsOutOfPositionToHeroOnPostflop = model.IsOutOfPositionToHero;
            // Built like PlayersInHandRange: the second argument comes from DisplayOptions.Default
            // and the open right end is disabled.
            PlayersLeftInHandRange = new RangeViewModel(model.PlayersLeftRange, DisplayOptions.Default.PlayersLeftRange) {
                IsRightInfinityPossible = false
            };
            // Clamps the stored players-left range into 2..10. Example: a stored 0..12 becomes
            // 2..10, while 3..6 is left as is. These writes happen before any handler is attached,
            // so they do not raise Changed.
            if (PlayersLeftInHandRange.Left < 2.0) {
                PlayersLeftInHandRange.Left = 2.0;
            }
            if (PlayersLeftInHandRange.Right > 10.0) {
                PlayersLeftInHandRange.Right = 10.0;
            }
            HideIfPlayerFolded = model.HideWhenPlayerFolded;
            // The model holds filter ids. GetEntities resolves them to Filter entities for the
            // lists, and GetModel maps the lists back to ids.
            IncludingFilters = new FiltersListViewModel(model.FiltersToHit.GetEntities<Filter>().ToList());
            ExcludingFilters = new FiltersListViewModel(model.ExcludingFilters.GetEntities<Filter>().ToList());
            IsExcludingFiltersOr = model.IsExcludingFiltersOR;
            IsIncludingFiltersOr = model.IsIncludingFiltersOR;
            IsPlayerDid3bet = model.IsPlayerDid3bet;
            IsPlayerDidCall3bet = model.IsPlayerDidCall3bet;
            IsPlayerDidCallOpenRaise = model.IsPlayerDidCallOpenRaise;
            IsPlayerDidOpenRaise = model.IsPlayerDidOpenRaise;
            IsHuOnFlop = model.IsHuOnFlop;
            // Cleared before ModelUpdated so its handlers see false.
            IsSettingModel = false;
            ModelUpdated?.Invoke();
            // Handlers are attached only after every child is built, clamped and filled. As a
            // result, none of the assignments above raises Changed. From here on, any property
            // change in these children raises Changed.
            PlayersInHandRange.PropertyChanged += ConfigurePropertyChanged;
            BigBlindRange.PropertyChanged += ConfigurePropertyChanged;
            AnteRange.PropertyChanged += ConfigurePropertyChanged;
            ChipsumRange.PropertyChanged += ConfigurePropertyChanged;
            PlayersPositions.PropertyChanged += ConfigurePropertyChanged;
            HerosPositions.PropertyChanged += ConfigurePropertyChanged;
            HandsRange.PropertyChanged += ConfigurePropertyChanged;
            PlayersLeftInHandRange.PropertyChanged += ConfigurePropertyChanged;
            StacksizeRange.PropertyChanged += ConfigurePropertyChanged;
            HerosStacksizeRange.PropertyChanged += ConfigurePropertyChanged;
            EffStackVsHeroRange.PropertyChanged += ConfigurePropertyChanged;
            EffStacksizeRange.PropertyChanged += ConfigurePropertyChanged;
            EffStackOnFirstActionAmongVpipedRange.PropertyChanged += ConfigurePropertyChanged;
            EffStackOnFirstActionRange.PropertyChanged += ConfigurePropertyChanged;
            EffStackAmongNextPlayersRange.PropertyChanged += ConfigurePropertyChanged;
            // Only Items collection changes are forwarded for the filter lists. Property changes
            // on the list view models themselves are not subscribed.
            IncludingFilters.Items.CollectionChanged += OnIncludingFiltersCollectionChanged;
            ExcludingFilters.Items.CollectionChanged += OnExcludingFiltersCollectionChanged;
            // Assigned after ModelUpdated and after IsSettingModel is cleared. Setting it does not
            // raise Changed.
            IsIgnored = model.IsIgnored;
            // Like the range above, this one uses Range.ZeroToInf as its second argument. Its
            // handler is attached right after creation, so only later edits raise Changed.
            OpportunitiesRange = new RangeViewModel(model.Opportunities, Range.ZeroToInf);
            OpportunitiesRange.PropertyChanged += ConfigurePropertyChanged;
            // The dialog starts with no filter (null) when the stored id is 0 or the model says
            // the id was not set manually. Only a nonzero, manually set id is resolved to a Filter
            // entity. GetModel sets the manual flag from whether the dialog's id is nonzero, so a
            // saved empty selection reloads as empty.
            OpportunitiesFilterDialog = new SelectableMultiEntityViewModel<Filter>(model.OpportuniesFilterId == 0 || !model.IsOpportunityFilterIdSetManually ? (Filter)null : model.OpportuniesFilterId.GetEntity<Filter>(), true, null);
            OpportunitiesFilterDialog.PropertyChanged += ConfigurePropertyChanged;

            // Initial room set for the dialog. With no excluded rooms, it is IncludingRooms, or
            // the cached AllRoomsList when IncludingRooms is null. Otherwise it is IncludingRooms
            // (or all rooms) minus the excluded ones. Example: IncludingRooms null and
            // ExcludingRooms {A, B} gives every room except A and B. RoomsDialog gets no change
            // handler, so room edits do not raise Changed.
            IEnumerable<Rooms> rooms = model.IncludingRooms;
            RoomsDialog = model.ExcludingRooms == null || model.ExcludingRooms.Count == 0 ? new RoomsDialogViewModel(model.IncludingRooms ?? AllRoomsList, true, null) : new RoomsDialogViewModel((rooms ?? RoomsHelper.AllRooms).Except(model.ExcludingRooms).ToList(), true, null);
        }

        /// <summary>
        /// Writes into the passed instance and returns that same instance. The room fields are
        /// touched only when the dialog reports a changed selection.
        /// </summary>
        public override DisplayOptions GetModel(DisplayOptions model) {
            model.InitialPlayersRange = PlayersInHandRange.GetModel();
            model.BBRange = BigBlindRange.GetModel();
            model.Ante = AnteRange.GetModel();
            // Both unit ranges are reset to ZeroToInf first, then the edited range goes into the
            // chosen unit, and only if it is not ZeroToInf. Example: IsStacksizeInBB false with
            // range 8..12 gives M = 8..12 and BB = ZeroToInf. Because the unused unit stays
            // ZeroToInf, the M-wins rule in SetModel reloads the same unit for any non-default
            // range.
            model.InitialStacksizeInBBRange = Range.ZeroToInf;
            model.InitialStacksizeInMRange = Range.ZeroToInf;
            if (!StacksizeRange.GetModel().Equals(Range.ZeroToInf)) {
                if (IsStacksizeInBB) {
                    model.InitialStacksizeInBBRange = StacksizeRange.GetModel();
                } else {
                    model.InitialStacksizeInMRange = StacksizeRange.GetModel();
                }
            }
            // The same reset-then-write pattern is used for hero's stack, the stack against hero,
            // the effective stack and the stack among next players.
            model.HerosInitialStacksizeInBBRange = Range.ZeroToInf;
            model.HerosInitialStacksizeInMRange = Range.ZeroToInf;
            if (!HerosStacksizeRange.GetModel().Equals(Range.ZeroToInf)) {
                if (IsHerosStacksizeInBB) {
                    model.HerosInitialStacksizeInBBRange = HerosStacksizeRange.GetModel();
                } else {
                    model.HerosInitialStacksizeInMRange = HerosStacksizeRange.GetModel();
                }
            }
            model.EffInitialStackVsHeroInBB = Range.ZeroToInf;
            model.EffInitialStackVsHeroInM = Range.ZeroToInf;
            if (!EffStackVsHeroRange.GetModel().Equals(Range.ZeroToInf)) {
                if (IsEffStackVsHeroInBB) {
                    model.EffInitialStackVsHeroInBB = EffStackVsHeroRange.GetModel();
                } else {
                    model.EffInitialStackVsHeroInM = EffStackVsHeroRange.GetModel();
                }
            }
            model.EffInitialStacksizeInBBRange = Range.ZeroToInf;
            model.EffInitialStacksizeInMRange = Range.ZeroToInf;
            if (!EffStacksizeRange.GetModel().Equals(Range.ZeroToInf)) {
                if (IsInitialEffStacksizeInBB) {
                    model.EffInitialStacksizeInBBRange = EffStacksizeRange.GetModel();
                } else {
                    model.EffInitialStacksizeInMRange = EffStacksizeRange.GetModel();
                }
            }
            model.EffInitialStackAmongNextPlayersInBB = Range.ZeroToInf;
            model.EffInitialStackAmongNextPlayersInM = Range.ZeroToInf;
            if (!EffStackAmongNextPlayersRange.GetModel().Equals(Range.ZeroToInf)) {
                if (IsEffStackAmongNextPlayersInBB) {
                    model.EffInitialStackAmongNextPlayersInBB = EffStackAmongNextPlayersRange.GetModel();
                } else {
                    model.EffInitialStackAmongNextPlayersInM = EffStackAmongNextPlayersRange.GetModel();
                }
            }
            // Single-range filters are copied directly along with their BB flag. The M flags are
            // not saved, since SetModel derives them.
            model.EffStackOnFirstActionRange = EffStackOnFirstActionRange.GetModel();
            model.IsEffStackOnFirstActionInBB = IsEffStackOnFirstActionInBB;
            model.EffStackOnFirstActionAmongVpipedRange = EffStackOnFirstActionAmongVpipedRange.GetModel();
            model.IsEffStackOnFirstActionAmongVpipedInBB = IsEffStackOnFirstActionAmongVpipedInBB;
            model.HandsRange = HandsRange.GetModel();
            // Reverses the mapping in SetModel. The derived "doesn't matter" flags and
            // IsAllStreetsSelected are not written.
            model.IsInPositionToHero = IsInPositionToHeroOnPostflop;
            model.IsOutOfPositionToHero = IsOutOfPositionToHeroOnPostflop;
            model.IsInPositionToHeroPreflop = IsActsOnPreflopAfterHero;
            model.IsOutOfPositionToHeroPreflop = IsActsOnPreflopBeforeHero;
            model.IsFish = IsFish;
            model.IsReg = IsReg;
            model.IsHuOnFlop = IsHuOnFlop;
            model.IsNotPacific = IsNotPacific;
            model.IsPlayerDid3bet = IsPlayerDid3bet;
            model.IsPlayerDidCall3bet = IsPlayerDidCall3bet;
            model.IsPlayerDidCallOpenRaise = IsPlayerDidCallOpenRaise;
            model.IsPlayerDidOpenRaise = IsPlayerDidOpenRaise;
            model.IsZoom = IsZoom;
            model.Chipsum = ChipsumRange.GetModel();
            model.HideWhenPlayerFolded = HideIfPlayerFolded;
            model.Position = PlayersPositions.GetModel();
            model.HerosPosition = HerosPositions.GetModel();
            // Stored as id lists, matching the GetEntities lookup in SetModel.
            model.ExcludingFilters = ExcludingFilters.GetModel().Select(x => x.Id).ToList();
            model.FiltersToHit = IncludingFilters.GetModel().Select(x => x.Id).ToList();
            model.IsExcludingFiltersOR = IsExcludingFiltersOr;
            model.IsIncludingFiltersOR = IsIncludingFiltersOr;
            model.PlayersLeftRange = PlayersLeftInHandRange.GetModel();
            model.ShowOnFlop = ShowOnFlop;
            model.ShowOnPreflop = ShowOnPreflop;
            model.ShowOnTurn = ShowOnTurn;
            model.ShowOnRiver = ShowOnRiver;
            model.IsIgnored = IsIgnored;
            model.Opportunities = OpportunitiesRange.GetModel();
            // An id of 0 also clears IsOpportunityFilterIdSetManually. The next SetModel then
            // opens the dialog with no filter.
            model.OpportuniesFilterId = OpportunitiesFilterDialog.GetId();
            model.IsOpportunityFilterIdSetManually = model.OpportuniesFilterId != 0;
            // When the user has not changed the room selection, IncludingRooms and ExcludingRooms
            // keep the values already in the passed model.
            if (!RoomsDialog.WasSelectionChanged) {
                return model;
            }
            List<Rooms> list = RoomsDialog.GetModel();
            // Picks the shorter way to store the selection. An empty or full selection stores both
            // lists as null, which SetModel reopens with AllRoomsList. Fewer than half selected
            // stores an include list; otherwise the complement is stored as an exclude list. With
            // 10 rooms, 3 selected gives IncludingRooms of those 3, and 7 selected gives
            // ExcludingRooms of the other 3. The half uses integer division: with 9 rooms the
            // threshold is 4, so 4 selected is stored as 5 excluded rooms.
            if (list.Count == RoomsHelper.RoomsCount || list.Count == 0) {
                model.IncludingRooms = null;
                model.ExcludingRooms = null;
            } else if (list.Count < RoomsHelper.RoomsCount / 2) {
                model.ExcludingRooms = null;
                model.IncludingRooms = list.ToList();
            } else {
                model.IncludingRooms = null;
                model.ExcludingRooms = RoomsHelper.AllRooms.Except(list).ToList();
            }
            return model;
        }

        /// <summary>
        /// Equivalent to ShowOnPreflop &amp;&amp; ShowOnFlop &amp;&amp; ShowOnTurn &amp;&amp;
        /// ShowOnRiver. The first false flag decides the result. The value is assigned only when it
        /// differs, which avoids a redundant PropertyChanged for IsAllStreetsSelected.
        /// </summary>
        private void UpdateAllStreetsSelected() {
            bool value;
            if (!ShowOnPreflop) {
                value = false;
            } else if (!ShowOnFlop) {
                value = false;
            } else if (!ShowOnTurn) {
                value = false;
            } else {
                value = ShowOnRiver;
            }
            if (IsAllStreetsSelected != value) {
                IsAllStreetsSelected = value;
            }
        }

        /// <summary>
        /// Ignores the sender and the property name. Every change reported by any subscribed child
        /// raises Changed, including changes that GetModel never reads.
        /// </summary>
        private void ConfigurePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Changed?.Invoke();
        }

        /// <summary>
        /// Acts only while IsActsOnPreflopBeforeHero is false. In that case it flips DoesntMatter
        /// until it equals the negation of After. Example: Before false and After false makes
        /// DoesntMatter true; Before false and After true makes it false. While Before is true,
        /// DoesntMatter keeps whatever value it had.
        /// </summary>
        private void UpdateIsActsOnPreflopDoesntMatter() {
            if (!IsActsOnPreflopBeforeHero && IsActsOnPreflopDoesntMatter != !IsActsOnPreflopAfterHero) {
                IsActsOnPreflopDoesntMatter = !IsActsOnPreflopDoesntMatter;
            }
        }

        /// <summary>
        /// Because != binds tighter than &amp;&amp;, the condition reads as (DoesntMatter !=
        /// !InPosition) &amp;&amp; !OutOfPosition. While out-of-position is false, DoesntMatter is
        /// forced to the negation of in-position: both false makes it true, and in-position true
        /// makes it false. While out-of-position is true, DoesntMatter is left unchanged.
        /// </summary>
        private void UpdateIsPositionPostlopDoesntMatter() {
            if (IsPositionPostlopDoesntMatter != !IsInPositionToHeroOnPostflop && !IsOutOfPositionToHeroOnPostflop) {
                IsPositionPostlopDoesntMatter = !IsPositionPostlopDoesntMatter;
            }
        }

        /// <summary>
        /// Any Items change on the including list (add, remove, move, replace or reset) raises
        /// Changed. The event arguments are not inspected.
        /// </summary>
        private void OnIncludingFiltersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Changed?.Invoke();
        }

        /// <summary>
        /// Same for the excluding list: every collection change raises Changed, whatever its
        /// action.
        /// </summary>
        private void OnExcludingFiltersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Changed?.Invoke();
        }
    }
}
