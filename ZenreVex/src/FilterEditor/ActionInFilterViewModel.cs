/*
 * Edits one action condition of a filter: SetModel unpacks an ActionInFilter into bindable flags,
 * unit toggles and RangeViewModel editors, and GetModel packs those values back into a model. Most
 * settings live in the model's Pars dictionary keyed by ActionParameters, where a boolean is the
 * mere presence of its key and a range is up to two bound keys, written only when a bound differs
 * from that range's default. Positions, every range built by GetRangeViewModel and the stat-range
 * list report their edits to UpdateIsDefault, which tests the model from base.GetModel() and
 * updates IsDefault. The isSettingModel field is shared by SetModel and UpdateIsDefault to hold
 * those checks back while a model is being loaded. A change of selection publishes an event that
 * carries this view model.
 */
using static Common.Workflow;
using System;
using Range = ZenreVex.Common.Range;
using System.Collections.Generic;
using System.ComponentModel;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.PopupHudEditor;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Bindable editor for a single ActionInFilter; its selection state is held in IsSelected,
    /// whose setter also publishes the selected and unselected events.
    /// </summary>
    public class ActionInFilterViewModel : ViewModelBase<ActionInFilter>, ISelectable
    {
        /// <summary>
        /// True only between the start and the end of SetModel, and UpdateIsDefault does nothing
        /// while it is set. If a step of SetModel throws, the flag stays true, and later
        /// UpdateIsDefault calls keep returning early until a later SetModel runs to its end.
        /// </summary>
        private bool isSettingModel;
        /// <summary>
        /// The combined choice shown in the editor; SetModel builds it from model.Type and
        /// model.IsPlayersAction together, and GetModel turns it back into model.Type alone.
        /// </summary>
        private FilterActionTypes filterActionType;
        private bool isHerosAction;
        private bool isSelected;
        private bool isDefault;
        /// <summary>
        /// Rebuilt from model.Positions on each SetModel; GetModel reads the positions back through
        /// Positions.GetModel(), not from the model field.
        /// </summary>
        private PositionsDialogViewModel positions;
        private bool isStatRangesAppliedToLeftVillains;
        /// <summary>
        /// Wraps model.StatRanges; its item view models come from the factory lambda given in
        /// SetModel, and GetModel reads the list back through StatRanges.GetModel().
        /// </summary>
        private ListViewModel<FilterStatRange, FilterStatRangeViewModel> statRanges;
        private bool isFirstNonFoldActionOnStreet;
        private bool isLastNonFoldActionOnStreet;
        private bool isFirstPlayersActionOnStreet;
        private bool isLastPlayersActionOnStreet;
        private bool isInPositionToEveryone;
        private bool isOutOfPositionToEveryone;
        /// <summary>
        /// Paired with isStacksizeInM: SetModel sets exactly one of the two, and GetModel picks the
        /// stored unit from this flag alone.
        /// </summary>
        private bool isStacksizeInBB;
        private bool isStacksizeInM;
        private RangeViewModel stacksizeRange;
        private RangeViewModel stacksizeToInitialPotRange;
        private bool isEffStacksizeInBB;
        private bool isEffStacksizeInM;
        private RangeViewModel effStacksizeRange;
        private bool isEffStacksizeAmongVpipedInBB;
        private bool isEffStacksizeAmongVpipedInM;
        /// <summary>
        /// Editor for the EffStacksizeAmongVpiped bounds, in the BB or M unit picked by the two
        /// flags just above.
        /// </summary>
        private RangeViewModel effStacksizeAmonthVpipedRange;
        private RangeViewModel effStacksizeToPotRange;
        private RangeViewModel effStacksizeToPrevVillActionRange;
        private RangeViewModel effStacksizeToInitialPotRange;
        /// <summary>
        /// Same pairing as the stack-size flags: SetModel makes isBetSizeInBB the opposite of
        /// isBetSizeInM, and GetModel reads only isBetSizeInBB.
        /// </summary>
        private bool isBetSizeInBB;
        private bool isBetSizeInM;
        private RangeViewModel betSizeRange;
        private RangeViewModel betSizeToPotRange;
        private RangeViewModel betSizeToInitialPotOnStreetRange;
        private RangeViewModel betSizeToPrevVillActionRange;
        /// <summary>
        /// The only range here whose default is 0..1 rather than 0..infinity; SetModel also turns
        /// off its right infinity.
        /// </summary>
        private RangeViewModel betSizeToEffStackRange;
        private bool excludeAllIn;
        private bool onlyAllin;
        private bool isHero;
        private bool isNotHero;
        private bool isHeroInHand;
        private bool isReg;
        private bool isFish;
        /// <summary>
        /// Loaded from and saved to the IsFishOrAtLeast2RegsLeft key.
        /// </summary>
        private bool isFishOrAtLeastOneRegLeft;
        private RangeViewModel potBeforeActionRange;
        /// <summary>
        /// Stored directly in model.PlayerId, not in Pars, so clearing Pars in GetModel leaves it
        /// alone.
        /// </summary>
        private int playerId;
        /// <summary>
        /// Choice list for PlayerId; SetModel replaces it with a new list on every load instead of
        /// editing the old one.
        /// </summary>
        private List<int> availablePlayerIds;

        /// <summary>
        /// Only hands model, setModel and parent on to the base class; this constructor loads
        /// nothing itself, since all reading of the model is done in SetModel.
        /// </summary>
        public ActionInFilterViewModel(ActionInFilter model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        /// <summary>
        /// Loads the view from a model in a fixed order: the action type and plain fields first,
        /// then the Pars flags and ranges, then the stat-range list handler, and at last one
        /// IsDefault recompute. Every range is built through GetRangeViewModel so it carries its
        /// default and an UpdateIsDefault handler. A key missing from Pars always means the flag is
        /// off or the bound sits at its default. Calling this again replaces Positions, StatRanges
        /// and every range with new instances.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void SetModel(ActionInFilter model)
        {
            // While this is set, UpdateIsDefault returns early, so the many property assignments
            // below do not each recompute IsDefault from a half-loaded state. It is cleared and
            // recomputed once at the end.
            isSettingModel = true;
            // The helper maps the pair (Type, IsPlayersAction) to one FilterActionTypes value;
            // IsPlayersAction is also kept on its own on the next line.
            FilterActionType = FilterActionTypesHelper.GetType(model.Type, model.IsPlayersAction);
            IsHerosAction = model.IsPlayersAction;
            // A fresh wrapper around model.Positions; later edits go to this object, and GetModel
            // saves whatever it holds.
            Positions = new PositionsDialogViewModel(model.Positions);
            // Each Positions instance made by SetModel gets its own handler; the handler stays
            // attached to that instance, and a later SetModel attaches it again to the new one.
            Positions.PropertyChanged += delegate
            {
                UpdateIsDefault();
            };
            // A new list wrapper is built on every load; the CollectionChanged subscription
            // further down is attached to this new list.
            StatRanges = new ListViewModel<FilterStatRange, FilterStatRangeViewModel>(model.StatRanges, null, (FilterStatRange x) => new FilterStatRangeViewModel(x, true));
            IsStatRangesAppliedToLeftVillains = model.IsStatRangesAppliedToLeftVillains;
            // Copied as is; nothing here checks that the loaded id is one of the
            // AvailablePlayerIds.
            PlayerId = model.PlayerId;
            // The same fixed list of ids 0 through 5 is offered for every condition, whatever the
            // saved PlayerId is.
            AvailablePlayerIds = new List<int>
            {
                0,
                1,
                2,
                3,
                4,
                5
            };
            // Each boolean flag is stored as the mere presence of its key; the value under the key
            // is not read.
            IsFirstNonFoldActionOnStreet = model.Pars.ContainsKey(ActionParameters.IsFirstNonFoldActionOnStreet);
            IsLastNonFoldActionOnStreet = model.Pars.ContainsKey(ActionParameters.IsLastNonFoldActionOnStreet);
            IsInPositionToEveryone = model.Pars.ContainsKey(ActionParameters.IsInPositionToEveryone);
            IsOutOfPositionToEveryone = model.Pars.ContainsKey(ActionParameters.IsOutOfPositionToEveryone);
            IsFirstPlayersActionOnStreet = model.Pars.ContainsKey(ActionParameters.IsFirstPlayersActionOnStreet);
            IsLastPlayersActionOnStreet = model.Pars.ContainsKey(ActionParameters.IsLastPlayersActionOnStreet);
            // The unit is inferred from the keys: the range counts as M only when an M bound is
            // present, otherwise it is BB. A range stored at its defaults has no keys, so it
            // always reloads as BB even if M was selected when it was saved.
            IsBetSizeInM = model.Pars.ContainsKey(ActionParameters.AmountInMLeft) || model.Pars.ContainsKey(ActionParameters.AmountInMRight);
            // BB and M are kept as exact opposites here; the two flags are set separately, so the
            // setters do not enforce this after load.
            IsBetSizeInBB = !IsBetSizeInM;
            // Example: Pars holding only AmountInMLeft = 10 makes IsBetSizeInM true and
            // IsBetSizeInBB false, so the else branch loads 10..infinity from the M keys; with no
            // bet-size keys at all, the BB branch loads the default 0..infinity.
            if (IsBetSizeInBB)
            {
                BetSizeRange = GetRangeViewModel(model, ActionParameters.AmountInBBLeft, ActionParameters.AmountInBBRight);
            }
            else
            {
                BetSizeRange = GetRangeViewModel(model, ActionParameters.AmountInMLeft, ActionParameters.AmountInMRight);
            }
            // No default is passed, so a missing bound falls back to 0 on the left and to infinity
            // on the right.
            BetSizeToPotRange = GetRangeViewModel(model, ActionParameters.AmountToPotLeft, ActionParameters.AmountToPotRight);
            BetSizeToInitialPotOnStreetRange = GetRangeViewModel(model, ActionParameters.AmountToInitialPotLeft, ActionParameters.AmountToInitialPotRight);
            // This range defaults to 0..1 instead of 0..infinity, so a bound is saved only when it
            // differs from 0 or from 1. For example, a range 0..0.5 stores only the right key with
            // 0.5.
            BetSizeToEffStackRange = GetRangeViewModel(model, ActionParameters.BetSizeToEffStackLeft, ActionParameters.BetSizeToEffStackRight, new Range(0.0, 1.0));
            // Turned off after construction so the right bound cannot be set to infinity, which
            // would be outside the 0..1 default this range is compared with.
            BetSizeToEffStackRange.IsRightInfinityPossible = false;
            // Same 0..infinity fallback as the other ratio ranges, read from the
            // AmountToPrevAction keys.
            BetSizeToPrevVillActionRange = GetRangeViewModel(model, ActionParameters.AmountToPrevActionLeft, ActionParameters.AmountToPrevActionRight);
            // IsHero mirrors the IsHeroByNickname key, while IsNotHero, further down, mirrors
            // IsNotHeroByNickname; the two are loaded independently of each other.
            IsHero = model.Pars.ContainsKey(ActionParameters.IsHeroByNickname);
            // Read from the PotBeforeAction keys with the 0..infinity default.
            PotBeforeActionRange = GetRangeViewModel(model, ActionParameters.PotBeforeActionLeft, ActionParameters.PotBeforeActionRight);
            StacksizeToInitialPotRange = GetRangeViewModel(model, ActionParameters.StacksizeToInitPotLeft, ActionParameters.StacksizeToInitPotRight);
            // Same unit rule as bet size: any stack-size M key switches both the flag and the keys
            // read below to M.
            IsStacksizeInM = model.Pars.ContainsKey(ActionParameters.StacksizeInMLeft) || model.Pars.ContainsKey(ActionParameters.StacksizeInMRight);
            IsStacksizeInBB = !IsStacksizeInM;
            if (IsStacksizeInBB)
            {
                StacksizeRange = GetRangeViewModel(model, ActionParameters.StacksizeInBBLeft, ActionParameters.StacksizeInBBRight);
            }
            else
            {
                StacksizeRange = GetRangeViewModel(model, ActionParameters.StacksizeInMLeft, ActionParameters.StacksizeInMRight);
            }
            // The effective stack size follows the same BB-or-M rule, with its own pair of keys.
            IsEffStacksizeInM = model.Pars.ContainsKey(ActionParameters.EffStacksizeInMLeft) || model.Pars.ContainsKey(ActionParameters.EffStacksizeInMRight);
            IsEffStacksizeInBB = !IsEffStacksizeInM;
            if (IsEffStacksizeInBB)
            {
                EffStacksizeRange = GetRangeViewModel(model, ActionParameters.EffStacksizeInBBLeft, ActionParameters.EffStacksizeInBBRight);
            }
            else
            {
                EffStacksizeRange = GetRangeViewModel(model, ActionParameters.EffStacksizeInMLeft, ActionParameters.EffStacksizeInMRight);
            }
            EffStacksizeToPotRange = GetRangeViewModel(model, ActionParameters.EffStacksizeToPotLeft, ActionParameters.EffStacksizeToPotRight);
            EffStacksizeToPrevVillActionRange = GetRangeViewModel(model, ActionParameters.EffStacksizeToPrevActionLeft, ActionParameters.EffStacksizeToPrevActionRight);
            EffStacksizeToInitialPotRange = GetRangeViewModel(model, ActionParameters.EffStacksizeToInitPotLeft, ActionParameters.EffStacksizeToInitPotRight);
            // Likewise for the range kept in EffStacksizeAmonthVpipedRange: an M key on either
            // side selects the M keys.
            IsEffStacksizeAmongVpipedInM = model.Pars.ContainsKey(ActionParameters.EffStacksizeAmongVpipedInMLeft) || model.Pars.ContainsKey(ActionParameters.EffStacksizeAmongVpipedInMRight);
            IsEffStacksizeAmongVpipedInBB = !IsEffStacksizeAmongVpipedInM;
            if (IsEffStacksizeAmongVpipedInBB)
            {
                EffStacksizeAmonthVpipedRange = GetRangeViewModel(model, ActionParameters.EffStacksizeAmongVpipedInBBLeft, ActionParameters.EffStacksizeAmongVpipedInBBRight);
            }
            else
            {
                EffStacksizeAmonthVpipedRange = GetRangeViewModel(model, ActionParameters.EffStacksizeAmongVpipedInMLeft, ActionParameters.EffStacksizeAmongVpipedInMRight);
            }
            // OnlyAllin and ExcludeAllIn are read from separate keys, so both come back true when
            // both keys are present.
            OnlyAllin = model.Pars.ContainsKey(ActionParameters.OnlyAllin);
            ExcludeAllIn = model.Pars.ContainsKey(ActionParameters.ExcludeAllin);
            IsReg = model.Pars.ContainsKey(ActionParameters.IsReg);
            IsFish = model.Pars.ContainsKey(ActionParameters.IsFish);
            // The property name and the parameter key describe different counts; the mapping
            // between them is kept the same in GetModel, so load and save stay symmetric.
            IsFishOrAtLeastOneRegLeft = model.Pars.ContainsKey(ActionParameters.IsFishOrAtLeast2RegsLeft);
            // IsHeroInHand is backed by the IsHeroLeftInHand key.
            IsHeroInHand = model.Pars.ContainsKey(ActionParameters.IsHeroLeftInHand);
            IsNotHero = model.Pars.ContainsKey(ActionParameters.IsNotHeroByNickname);
            // This is attached after all fields are loaded and just before the flag is cleared, so
            // adding the handler does not itself trigger a default check mid-load.
            StatRanges.Items.CollectionChanged += delegate
            {
                UpdateIsDefault();
            };
            // Cleared before the final call below; if it stayed set, that call would return early
            // and IsDefault would keep its value from before the load.
            isSettingModel = false;
            // One recompute after loading so IsDefault matches the loaded model; the calls made
            // during loading were skipped by the isSettingModel guard.
            UpdateIsDefault();
        }

        /// <summary>
        /// Writes the editor's state out: the plain fields go straight to the passed model, then
        /// Pars is cleared and rebuilt key by key from the flags and ranges through the two
        /// helpers. The model that was passed in is the one returned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override ActionInFilter GetModel(ActionInFilter model)
        {
            // The action type and the hero flag are written separately here, while SetModel
            // derives FilterActionType from both fields together.
            model.Type = FilterActionTypesHelper.GetActionType(FilterActionType);
            // IsHerosAction is saved as it is, apart from the FilterActionType value written just
            // above.
            model.IsPlayersAction = IsHerosAction;
            // Positions and stat ranges are rebuilt from their own view models, so the values
            // written here are whatever those editors hold, not the values loaded earlier.
            model.Positions = Positions.GetModel();
            model.StatRanges = StatRanges.GetModel();
            model.IsStatRangesAppliedToLeftVillains = IsStatRangesAppliedToLeftVillains;
            // PlayerId goes to its own model field and never into Pars.
            model.PlayerId = PlayerId;
            // Pars is cleared first because every following step only adds keys; without the
            // clear, a flag unchecked since the last save would keep its old key, and
            // Dictionary-style Add on an existing key would fail.
            model.Pars.Clear();
            // Each checked flag adds its key with the value 1, and an unchecked flag adds nothing,
            // which matches the presence test SetModel uses when loading.
            SetBoolParFromView(IsFirstNonFoldActionOnStreet, ActionParameters.IsFirstNonFoldActionOnStreet);
            SetBoolParFromView(IsLastNonFoldActionOnStreet, ActionParameters.IsLastNonFoldActionOnStreet);
            SetBoolParFromView(IsFirstPlayersActionOnStreet, ActionParameters.IsFirstPlayersActionOnStreet);
            SetBoolParFromView(IsLastPlayersActionOnStreet, ActionParameters.IsLastPlayersActionOnStreet);
            SetBoolParFromView(IsInPositionToEveryone, ActionParameters.IsInPositionToEveryone);
            SetBoolParFromView(IsOutOfPositionToEveryone, ActionParameters.IsOutOfPositionToEveryone);
            // Only one unit's keys are written for each measure, so after a save the model never
            // holds both the BB and the M keys for the same range; SetModel relies on this by
            // checking the M keys alone.
            if (IsBetSizeInBB)
            {
                // Example: a BetSizeRange of 0..20 with IsBetSizeInBB true leaves the left bound
                // out because it equals the default 0, and writes AmountInBBRight = 20.
                SetRangeViewModelParsFromView(BetSizeRange, ActionParameters.AmountInBBLeft, ActionParameters.AmountInBBRight);
            }
            else
            {
                SetRangeViewModelParsFromView(BetSizeRange, ActionParameters.AmountInMLeft, ActionParameters.AmountInMRight);
            }
            // The ratio ranges below use the 0..infinity default and the same rule of writing a
            // bound only when it moved off that default.
            SetRangeViewModelParsFromView(BetSizeToPotRange, ActionParameters.AmountToPotLeft, ActionParameters.AmountToPotRight);
            // The bet-size-to-effective-stack range is compared with its 0..1 default, so a bound
            // is written only when it leaves that interval's endpoints.
            SetRangeViewModelParsFromView(BetSizeToEffStackRange, ActionParameters.BetSizeToEffStackLeft, ActionParameters.BetSizeToEffStackRight);
            SetRangeViewModelParsFromView(BetSizeToInitialPotOnStreetRange, ActionParameters.AmountToInitialPotLeft, ActionParameters.AmountToInitialPotRight);
            SetRangeViewModelParsFromView(BetSizeToPrevVillActionRange, ActionParameters.AmountToPrevActionLeft, ActionParameters.AmountToPrevActionRight);
            // The stack-size unit is decided by IsStacksizeInBB only; IsStacksizeInM is not read
            // while saving. Example: a range 10..20 with this flag false is written under
            // StacksizeInMLeft and StacksizeInMRight.
            if (IsStacksizeInBB)
            {
                SetRangeViewModelParsFromView(StacksizeRange, ActionParameters.StacksizeInBBLeft, ActionParameters.StacksizeInBBRight);
            }
            else
            {
                SetRangeViewModelParsFromView(StacksizeRange, ActionParameters.StacksizeInMLeft, ActionParameters.StacksizeInMRight);
            }
            SetRangeViewModelParsFromView(StacksizeToInitialPotRange, ActionParameters.StacksizeToInitPotLeft, ActionParameters.StacksizeToInitPotRight);
            // Effective stack size picks its keys from IsEffStacksizeInBB in the same way.
            if (IsEffStacksizeInBB)
            {
                SetRangeViewModelParsFromView(EffStacksizeRange, ActionParameters.EffStacksizeInBBLeft, ActionParameters.EffStacksizeInBBRight);
            }
            else
            {
                SetRangeViewModelParsFromView(EffStacksizeRange, ActionParameters.EffStacksizeInMLeft, ActionParameters.EffStacksizeInMRight);
            }
            // The EffStacksizeAmonthVpipedRange keys are picked by IsEffStacksizeAmongVpipedInBB
            // alone.
            if (IsEffStacksizeAmongVpipedInBB)
            {
                SetRangeViewModelParsFromView(EffStacksizeAmonthVpipedRange, ActionParameters.EffStacksizeAmongVpipedInBBLeft, ActionParameters.EffStacksizeAmongVpipedInBBRight);
            }
            else
            {
                SetRangeViewModelParsFromView(EffStacksizeAmonthVpipedRange, ActionParameters.EffStacksizeAmongVpipedInMLeft, ActionParameters.EffStacksizeAmongVpipedInMRight);
            }
            // These three ratio ranges have no unit choice and always use their own key pairs.
            SetRangeViewModelParsFromView(EffStacksizeToPotRange, ActionParameters.EffStacksizeToPotLeft, ActionParameters.EffStacksizeToPotRight);
            SetRangeViewModelParsFromView(EffStacksizeToPrevVillActionRange, ActionParameters.EffStacksizeToPrevActionLeft, ActionParameters.EffStacksizeToPrevActionRight);
            SetRangeViewModelParsFromView(EffStacksizeToInitialPotRange, ActionParameters.EffStacksizeToInitPotLeft, ActionParameters.EffStacksizeToInitPotRight);
            // The remaining flags follow; the order of these calls does not change which keys end
            // up present.
            SetBoolParFromView(OnlyAllin, ActionParameters.OnlyAllin);
            SetBoolParFromView(ExcludeAllIn, ActionParameters.ExcludeAllin);
            SetBoolParFromView(IsFish, ActionParameters.IsFish);
            SetBoolParFromView(IsReg, ActionParameters.IsReg);
            SetBoolParFromView(IsFishOrAtLeastOneRegLeft, ActionParameters.IsFishOrAtLeast2RegsLeft);
            SetBoolParFromView(IsHero, ActionParameters.IsHeroByNickname);
            SetBoolParFromView(IsNotHero, ActionParameters.IsNotHeroByNickname);
            SetBoolParFromView(IsHeroInHand, ActionParameters.IsHeroLeftInHand);
            // The same object that was passed in is returned.
            return model;
        }

        /// <summary>
        /// Writes the two bounds of a range into base.Model, not into the model passed to GetModel;
        /// both refer to the same object only when GetModel is called with the view model's own
        /// model.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetRangeViewModelParsFromView(RangeViewModel viewModelRange, ActionParameters leftParameterName, ActionParameters rightParameterName)
        {
            // Compares with a tolerance of 1e-06 rather than exact equality, so a bound that the
            // editor round-tripped back to its default is not written out as a parameter.
            if (!DoubleExtensions.IsAlmostEqual(viewModelRange.Left, viewModelRange.DefaultValue.Left, 1e-06))
            {
                // Only bounds that differ from the range's own default are stored; a bound left at
                // its default has no key in Pars, which is what GetRangeViewModel reads back as
                // the default on the next load.
                base.Model.Pars.Add(leftParameterName, viewModelRange.Left);
            }
            // The right bound uses the same tolerance. Example for BetSizeToEffStackRange: a right
            // bound of 0.5 differs from the default 1 and is written, while 1.0000001 counts as
            // equal to 1 and is left out.
            if (!DoubleExtensions.IsAlmostEqual(viewModelRange.Right, viewModelRange.DefaultValue.Right, 1e-06))
            {
                // Add throws on a key that is already present, so this depends on GetModel having
                // cleared Pars and on each key pair being passed only once per save.
                base.Model.Pars.Add(rightParameterName, viewModelRange.Right);
            }
        }

        /// <summary>
        /// Stores a flag as its key with the value 1; an unchecked flag writes nothing, so the
        /// Clear in GetModel is what removes a flag that was turned off.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void SetBoolParFromView(bool isChecked, ActionParameters parameterName)
        {
            if (isChecked)
            {
                // Add throws if the key is already present; GetModel clears Pars first, so each
                // key is added at most once per save.
                base.Model.Pars.Add(parameterName, 1);
            }
        }

        /// <summary>
        /// This setter raises no PropertyChanged, unlike most properties below, so a binding is not
        /// told when the value is replaced in code.
        /// </summary>
        public FilterActionTypes FilterActionType
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return filterActionType;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                filterActionType = value;
            }
        }

        /// <summary>
        /// Like FilterActionType, stored without a change notification; GetModel saves it to
        /// model.IsPlayersAction.
        /// </summary>
        public bool IsHerosAction
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return isHerosAction;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                isHerosAction = value;
            }
        }

        /// <summary>
        /// The getter returns the stored flag; the setter below also raises PropertyChanged and
        /// publishes the selection events.
        /// </summary>
        public bool IsSelected
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return isSelected;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Only a real change publishes an event, so setting the same value again notifies
                // bindings but does not send a duplicate selected or unselected message.
                bool changed = isSelected != value;
                isSelected = value;
                // Raised on every assignment, whether or not the value changed.
                RaisePropertyChanged("IsSelected");
                if (changed && value)
                {
                    // The whole view model is published so subscribers get this condition itself
                    // and can tell which condition in the filter was selected.
                    EventAggregator.GetEvent<ActionInFilterSelected>().Publish(this);
                }
                // The unselected event is published only on a real change from true to false, so
                // assigning false to an unselected condition publishes nothing.
                if (changed && !value)
                {
                    EventAggregator.GetEvent<ActionInFilterUnselected>().Publish(this);
                }
            }
        }

        /// <summary>
        /// Recomputed by UpdateIsDefault from the model; assigning it directly is overwritten on
        /// the next recompute.
        /// </summary>
        public bool IsDefault
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return isDefault;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Each assignment raises PropertyChanged("IsDefault"), even with the same value;
                // UpdateIsDefault avoids that by assigning only when the answer changes.
                isDefault = value;
                RaisePropertyChanged("IsDefault");
            }
        }

        /// <summary>
        /// Replacing Positions notifies bindings but attaches no handler; the UpdateIsDefault
        /// handler is added in SetModel to the instance made there.
        /// </summary>
        public PositionsDialogViewModel Positions
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return positions;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                positions = value;
                RaisePropertyChanged("Positions");
            }
        }

        public bool IsStatRangesAppliedToLeftVillains
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return isStatRangesAppliedToLeftVillains;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                // Copied from and back to the model field of the same name; it is not kept in
                // Pars.
                isStatRangesAppliedToLeftVillains = value;
                RaisePropertyChanged("IsStatRangesAppliedToLeftVillains");
            }
        }

        /// <summary>
        /// As with Positions, the CollectionChanged handler that calls UpdateIsDefault is attached
        /// in SetModel, not in this setter.
        /// </summary>
        public ListViewModel<FilterStatRange, FilterStatRangeViewModel> StatRanges
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return statRanges;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                statRanges = value;
                RaisePropertyChanged("StatRanges");
            }
        }

        /// <summary>
        /// Like every plain flag setter in this class, it notifies bindings but does not recompute
        /// IsDefault; only Positions, the stat-range list and the range editors trigger that.
        /// </summary>
        public bool IsFirstNonFoldActionOnStreet
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return isFirstNonFoldActionOnStreet;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                isFirstNonFoldActionOnStreet = value;
                RaisePropertyChanged("IsFirstNonFoldActionOnStreet");
            }
        }

        public bool IsLastNonFoldActionOnStreet
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return isLastNonFoldActionOnStreet;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                isLastNonFoldActionOnStreet = value;
                RaisePropertyChanged("IsLastNonFoldActionOnStreet");
            }
        }

        /// <summary>
        /// Loaded and saved through the IsFirstPlayersActionOnStreet key, independently of the
        /// non-fold variants above.
        /// </summary>
        public bool IsFirstPlayersActionOnStreet
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return isFirstPlayersActionOnStreet;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                isFirstPlayersActionOnStreet = value;
                RaisePropertyChanged("IsFirstPlayersActionOnStreet");
            }
        }

        public bool IsLastPlayersActionOnStreet
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return isLastPlayersActionOnStreet;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                isLastPlayersActionOnStreet = value;
                RaisePropertyChanged("IsLastPlayersActionOnStreet");
            }
        }

        /// <summary>
        /// IsInPositionToEveryone and IsOutOfPositionToEveryone are stored under separate keys and
        /// are set independently.
        /// </summary>
        public bool IsInPositionToEveryone
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return isInPositionToEveryone;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                isInPositionToEveryone = value;
                RaisePropertyChanged("IsInPositionToEveryone");
            }
        }

        public bool IsOutOfPositionToEveryone
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return isOutOfPositionToEveryone;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                isOutOfPositionToEveryone = value;
                RaisePropertyChanged("IsOutOfPositionToEveryone");
            }
        }

        /// <summary>
        /// Unit flag for StacksizeRange; setting it does not reload or rescale the range, so the
        /// same numbers are saved under whichever unit this flag selects.
        /// </summary>
        public bool IsStacksizeInBB
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return isStacksizeInBB;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                isStacksizeInBB = value;
                RaisePropertyChanged("IsStacksizeInBB");
            }
        }

        /// <summary>
        /// SetModel sets this to the opposite of IsStacksizeInBB; GetModel does not read it.
        /// </summary>
        public bool IsStacksizeInM
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return isStacksizeInM;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                isStacksizeInM = value;
                RaisePropertyChanged("IsStacksizeInM");
            }
        }

        /// <summary>
        /// Only ranges built by GetRangeViewModel carry the UpdateIsDefault handler and the default
        /// that saving compares with; SetModel replaces this range on each load.
        /// </summary>
        public RangeViewModel StacksizeRange
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return stacksizeRange;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                stacksizeRange = value;
                RaisePropertyChanged("StacksizeRange");
            }
        }

        /// <summary>
        /// Saved under the StacksizeToInitPot keys, with the 0..infinity default.
        /// </summary>
        public RangeViewModel StacksizeToInitialPotRange
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return stacksizeToInitialPotRange;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                stacksizeToInitialPotRange = value;
                RaisePropertyChanged("StacksizeToInitialPotRange");
            }
        }

        /// <summary>
        /// Plays the same role as IsStacksizeInBB for EffStacksizeRange: GetModel chooses the keys
        /// from this flag.
        /// </summary>
        public bool IsEffStacksizeInBB
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return isEffStacksizeInBB;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                isEffStacksizeInBB = value;
                RaisePropertyChanged("IsEffStacksizeInBB");
            }
        }

        /// <summary>
        /// Set by SetModel from the presence of an EffStacksizeInM key; not read by GetModel.
        /// </summary>
        public bool IsEffStacksizeInM
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return isEffStacksizeInM;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                isEffStacksizeInM = value;
                RaisePropertyChanged("IsEffStacksizeInM");
            }
        }

        /// <summary>
        /// Loaded from the BB or the M keys, depending on which unit SetModel found in Pars.
        /// </summary>
        public RangeViewModel EffStacksizeRange
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return effStacksizeRange;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                effStacksizeRange = value;
                // Bindings to EffStacksizeRange by name are notified when the range is replaced.
                RaisePropertyChanged("EffStacksizeRange");
            }
        }

        /// <summary>
        /// Chooses between the EffStacksizeAmongVpipedInBB and EffStacksizeAmongVpipedInM keys when
        /// EffStacksizeAmonthVpipedRange is saved.
        /// </summary>
        public bool IsEffStacksizeAmongVpipedInBB
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return isEffStacksizeAmongVpipedInBB;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                isEffStacksizeAmongVpipedInBB = value;
                RaisePropertyChanged("IsEffStacksizeAmongVpipedInBB");
            }
        }

        /// <summary>
        /// Set by SetModel as the opposite of IsEffStacksizeAmongVpipedInBB; GetModel does not read
        /// it.
        /// </summary>
        public bool IsEffStacksizeAmongVpipedInM
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return isEffStacksizeAmongVpipedInM;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                isEffStacksizeAmongVpipedInM = value;
                RaisePropertyChanged("IsEffStacksizeAmongVpipedInM");
            }
        }

        /// <summary>
        /// Saved under the EffStacksizeAmongVpiped keys of the unit picked by
        /// IsEffStacksizeAmongVpipedInBB.
        /// </summary>
        public RangeViewModel EffStacksizeAmonthVpipedRange
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return effStacksizeAmonthVpipedRange;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                effStacksizeAmonthVpipedRange = value;
                RaisePropertyChanged("EffStacksizeAmonthVpipedRange");
            }
        }

        /// <summary>
        /// Saved under the EffStacksizeToPot keys with the 0..infinity default.
        /// </summary>
        public RangeViewModel EffStacksizeToPotRange
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return effStacksizeToPotRange;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                effStacksizeToPotRange = value;
                RaisePropertyChanged("EffStacksizeToPotRange");
            }
        }

        /// <summary>
        /// Saved under the EffStacksizeToPrevAction keys with the 0..infinity default.
        /// </summary>
        public RangeViewModel EffStacksizeToPrevVillActionRange
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return effStacksizeToPrevVillActionRange;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                effStacksizeToPrevVillActionRange = value;
                RaisePropertyChanged("EffStacksizeToPrevVillActionRange");
            }
        }

        /// <summary>
        /// Saved under the EffStacksizeToInitPot keys with the 0..infinity default.
        /// </summary>
        public RangeViewModel EffStacksizeToInitialPotRange
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return effStacksizeToInitialPotRange;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                effStacksizeToInitialPotRange = value;
                RaisePropertyChanged("EffStacksizeToInitialPotRange");
            }
        }

        /// <summary>
        /// Decides at save time whether BetSizeRange goes to the AmountInBB or the AmountInM keys.
        /// </summary>
        public bool IsBetSizeInBB
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return isBetSizeInBB;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                isBetSizeInBB = value;
                RaisePropertyChanged("IsBetSizeInBB");
            }
        }

        /// <summary>
        /// Set by SetModel from the presence of an AmountInM key; GetModel does not read it.
        /// </summary>
        public bool IsBetSizeInM
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return isBetSizeInM;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                isBetSizeInM = value;
                RaisePropertyChanged("IsBetSizeInM");
            }
        }

        /// <summary>
        /// Holds bounds in whichever unit was loaded; changing the unit flags leaves its numbers as
        /// they are.
        /// </summary>
        public RangeViewModel BetSizeRange
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return betSizeRange;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                betSizeRange = value;
                RaisePropertyChanged("BetSizeRange");
            }
        }

        /// <summary>
        /// Saved under the AmountToPot keys with the 0..infinity default.
        /// </summary>
        public RangeViewModel BetSizeToPotRange
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return betSizeToPotRange;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                betSizeToPotRange = value;
                RaisePropertyChanged("BetSizeToPotRange");
            }
        }

        /// <summary>
        /// Saved under the AmountToInitialPot keys with the 0..infinity default.
        /// </summary>
        public RangeViewModel BetSizeToInitialPotOnStreetRange
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return betSizeToInitialPotOnStreetRange;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                betSizeToInitialPotOnStreetRange = value;
                RaisePropertyChanged("BetSizeToInitialPotOnStreetRange");
            }
        }

        /// <summary>
        /// Saved under the AmountToPrevAction keys with the 0..infinity default.
        /// </summary>
        public RangeViewModel BetSizeToPrevVillActionRange
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return betSizeToPrevVillActionRange;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                betSizeToPrevVillActionRange = value;
                RaisePropertyChanged("BetSizeToPrevVillActionRange");
            }
        }

        /// <summary>
        /// Its 0..1 default and the disabled right infinity are set when SetModel builds it through
        /// GetRangeViewModel; a range assigned here directly keeps whatever settings it was made
        /// with.
        /// </summary>
        public RangeViewModel BetSizeToEffStackRange
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return betSizeToEffStackRange;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                betSizeToEffStackRange = value;
                RaisePropertyChanged("BetSizeToEffStackRange");
            }
        }

        /// <summary>
        /// Backed by the ExcludeAllin key.
        /// </summary>
        public bool ExcludeAllIn
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return excludeAllIn;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                excludeAllIn = value;
                RaisePropertyChanged("ExcludeAllIn");
            }
        }

        /// <summary>
        /// Backed by the OnlyAllin key and loaded apart from ExcludeAllIn.
        /// </summary>
        public bool OnlyAllin
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return onlyAllin;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                onlyAllin = value;
                RaisePropertyChanged("OnlyAllin");
            }
        }

        /// <summary>
        /// Backed by the IsHeroByNickname key.
        /// </summary>
        public bool IsHero
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return isHero;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                isHero = value;
                RaisePropertyChanged("IsHero");
            }
        }

        /// <summary>
        /// Backed by the IsNotHeroByNickname key, loaded and saved apart from IsHero.
        /// </summary>
        public bool IsNotHero
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return isNotHero;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                isNotHero = value;
                RaisePropertyChanged("IsNotHero");
            }
        }

        /// <summary>
        /// Backed by the IsHeroLeftInHand key.
        /// </summary>
        public bool IsHeroInHand
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return isHeroInHand;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                isHeroInHand = value;
                RaisePropertyChanged("IsHeroInHand");
            }
        }

        /// <summary>
        /// IsReg and IsFish use separate keys and are loaded and saved independently of each other.
        /// </summary>
        public bool IsReg
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return isReg;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                isReg = value;
                RaisePropertyChanged("IsReg");
            }
        }

        public bool IsFish
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return isFish;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                isFish = value;
                RaisePropertyChanged("IsFish");
            }
        }

        /// <summary>
        /// Backed by the IsFishOrAtLeast2RegsLeft key in both SetModel and GetModel.
        /// </summary>
        public bool IsFishOrAtLeastOneRegLeft
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return isFishOrAtLeastOneRegLeft;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                isFishOrAtLeastOneRegLeft = value;
                RaisePropertyChanged("IsFishOrAtLeastOneRegLeft");
            }
        }

        /// <summary>
        /// Saved under the PotBeforeAction keys with the 0..infinity default.
        /// </summary>
        public RangeViewModel PotBeforeActionRange
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return potBeforeActionRange;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                potBeforeActionRange = value;
                RaisePropertyChanged("PotBeforeActionRange");
            }
        }

        /// <summary>
        /// Saved to model.PlayerId directly; the setter notifies bindings but does not recompute
        /// IsDefault.
        /// </summary>
        public int PlayerId
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return playerId;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                playerId = value;
                RaisePropertyChanged("PlayerId");
            }
        }

        /// <summary>
        /// Read by the editor as the list of PlayerId choices.
        /// </summary>
        public List<int> AvailablePlayerIds
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get
            {
                return availablePlayerIds;
            }
            // Unlike the other setters this raises no change notification; the list is assigned
            // only in SetModel.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
                availablePlayerIds = value;
            }
        }

        /// <summary>
        /// Builds one range editor from two Pars keys: each bound comes from its key when present
        /// and from the default otherwise, and the default is stored on the editor for saving. The
        /// editor also gets a handler that calls UpdateIsDefault on any of its property changes.
        /// Example: with only AmountToPotLeft = 0.5 in Pars and no default passed, the result is
        /// 0.5..infinity; for BetSizeToEffStackRange with only BetSizeToEffStackRight = 0.5, it is
        /// 0..0.5.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private RangeViewModel GetRangeViewModel(ActionInFilter model, ActionParameters leftRangeParameterName, ActionParameters rightRangeParameterName, Range defaultRange = null)
        {
            // Filled by TryGetValue below; the out arguments show that Pars holds double values.
            double from;
            double to;
            // A null default stands for 0..infinity, the shared default for every range except bet
            // size to effective stack.
            if (defaultRange == null)
            {
                defaultRange = Range.ZeroToInfInstance;
            }
            // A missing key counts as a bound left at its default.
            if (!model.Pars.TryGetValue(leftRangeParameterName, out from))
            {
                from = defaultRange.Left;
            }
            if (!model.Pars.TryGetValue(rightRangeParameterName, out to))
            {
                to = defaultRange.Right;
            }
            // The default is kept on the view model, and SetRangeViewModelParsFromView compares
            // against it when saving.
            RangeViewModel rangeViewModel = new RangeViewModel(new Range(from, to), defaultRange);
            // Any edit to the range rechecks whether the condition still equals the defaults.
            rangeViewModel.PropertyChanged += delegate
            {
                UpdateIsDefault();
            };
            // The caller stores the editor in one of the range properties.
            return rangeViewModel;
        }

        /// <summary>
        /// Public, so other code can force a recheck; inside this class it is called from the
        /// handlers on Positions, on the stat-range list and on each range editor, and once at the
        /// end of SetModel.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateIsDefault()
        {
            // Returns early during loading; SetModel calls this again once loading is finished.
            if (isSettingModel)
            {
                return;
            }
            // The answer comes from the model the base class returns and that model's own
            // IsDefault(), not from this view's fields directly.
            bool modelIsDefault = base.GetModel().IsDefault();
            // Assigns only when the answer changes, so bindings on IsDefault get one notification
            // per change of state instead of one per edit.
            if (modelIsDefault != IsDefault)
            {
                IsDefault = modelIsDefault;
            }
        }
    }
}
