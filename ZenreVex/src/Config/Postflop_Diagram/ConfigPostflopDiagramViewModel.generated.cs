/*
 * Edits a ConfigPostflopDiagram through bindable properties. SetModel copies the model's display
 * options into plain properties and its flop, turn and river group id lists into
 * SelectedFilterGroupsViewModel instances. GetModel writes both back into a given model, turning
 * each selected group list back into ids. SetModel is split into two helpers so that each reset
 * command can restore one half from a fresh default model without touching the other. The reset
 * commands change only the view model; nothing reaches a model until GetModel is called.
 */
using System.Linq;
using System.Windows.Input;

using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Sujan;
using ZenreVex.Model;
using ZenreVex.Properties;
using ZenreVex.FilterEditor;

namespace ZenreVex.Config.Postflop_Diagram
{
    public class ConfigPostflopDiagramViewModel : ConfigViewModelBase<ConfigPostflopDiagram>
    {
        /// <summary>
        /// The available-groups list is built here with its own UndoRedoManager and is not replaced
        /// by SetModel, so it survives every reload of the model.
        /// </summary>
        public ConfigPostflopDiagramViewModel(ConfigPostflopDiagram model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
            AvailableGroups = new AvailableFilterGroupsViewModel(new UndoRedoManager());
        }

        /// <summary>
        /// Each setter below raises PropertyChanged on every assignment, even when the value is
        /// unchanged, so each SetModel call notifies bindings of every property it assigns.
        /// </summary>
        private bool isVertical;
        public bool IsVertical
        {
            get { return isVertical; }
            set { this.isVertical = value; RaisePropertyChanged("IsVertical"); }
        }

        private bool showPercents;
        public bool ShowPercents
        {
            get { return showPercents; }
            set { this.showPercents = value; RaisePropertyChanged("ShowPercents"); }
        }

        private bool showHandsCount;
        public bool ShowHandsCount
        {
            get { return showHandsCount; }
            set { this.showHandsCount = value; RaisePropertyChanged("ShowHandsCount"); }
        }

        private bool showWeakHandsPercent;
        public bool ShowWeakHandsPercent
        {
            get { return showWeakHandsPercent; }
            set { this.showWeakHandsPercent = value; RaisePropertyChanged("ShowWeakHandsPercent"); }
        }

        private bool indicatorsHasEqualSizes;
        public bool IndicatorsHasEqualSizes
        {
            get { return indicatorsHasEqualSizes; }
            set { this.indicatorsHasEqualSizes = value; RaisePropertyChanged("IndicatorsHasEqualSizes"); }
        }

        private bool divideValuesByWtsd;
        public bool DivideValuesByWtsd
        {
            get { return divideValuesByWtsd; }
            set { this.divideValuesByWtsd = value; RaisePropertyChanged("DivideValuesByWtsd"); }
        }

        private double handsCountFontSize;
        public double HandsCountFontSize
        {
            get { return handsCountFontSize; }
            set { this.handsCountFontSize = value; RaisePropertyChanged("HandsCountFontSize"); }
        }

        private double weakHandsPercentFontSize;
        public double WeakHandsPercentFontSize
        {
            get { return weakHandsPercentFontSize; }
            set { this.weakHandsPercentFontSize = value; RaisePropertyChanged("WeakHandsPercentFontSize"); }
        }

        private int minHandsCountToGroup;
        public int MinHandsCountToGroup
        {
            get { return minHandsCountToGroup; }
            set { this.minHandsCountToGroup = value; RaisePropertyChanged("MinHandsCountToGroup"); }
        }

        private int maxHandsCountToGroup;
        public int MaxHandsCountToGroup
        {
            get { return maxHandsCountToGroup; }
            set { this.maxHandsCountToGroup = value; RaisePropertyChanged("MaxHandsCountToGroup"); }
        }

        private int handsPerGroup;
        public int HandsPerGroup
        {
            get { return handsPerGroup; }
            set { this.handsPerGroup = value; RaisePropertyChanged("HandsPerGroup"); }
        }

        private AvailableFilterGroupsViewModel availableGroups;
        public AvailableFilterGroupsViewModel AvailableGroups
        {
            get { return availableGroups; }
            set { this.availableGroups = value; RaisePropertyChanged("AvailableGroups"); }
        }

        private SelectedFilterGroupsViewModel flopGroups;
        public SelectedFilterGroupsViewModel FlopGroups
        {
            get { return flopGroups; }
            set { this.flopGroups = value; RaisePropertyChanged("FlopGroups"); }
        }

        private SelectedFilterGroupsViewModel turnGroups;
        public SelectedFilterGroupsViewModel TurnGroups
        {
            get { return turnGroups; }
            set { this.turnGroups = value; RaisePropertyChanged("TurnGroups"); }
        }

        private SelectedFilterGroupsViewModel riverGroups;
        public SelectedFilterGroupsViewModel RiverGroups
        {
            get { return riverGroups; }
            set { this.riverGroups = value; RaisePropertyChanged("RiverGroups"); }
        }

        /// <summary>
        /// The order of the two helpers does not matter because they assign disjoint properties.
        /// </summary>
        public override void SetModel(ConfigPostflopDiagram model)
        {
            SetModelGeneralOptionsFieldsToViewModel(model);
            SetModelGroupsFieldsToViewModel(model);
        }

        /// <summary>
        /// Fills and returns the caller's own instance rather than a new one. The group view models
        /// must already have been created by SetModel; otherwise FlopGroups is null and the call
        /// throws a NullReferenceException.
        /// </summary>
        public override ConfigPostflopDiagram GetModel(ConfigPostflopDiagram model)
        {
            model.IsVertical = IsVertical;
            model.ShowPercents = ShowPercents;
            model.ShowHandsCount = ShowHandsCount;
            model.ShowWeakHandsPercent = ShowWeakHandsPercent;
            model.IndicatorsHasEqualSizes = IndicatorsHasEqualSizes;
            model.DivideValuesByWtsd = DivideValuesByWtsd;
            model.HandsCountFontSize = HandsCountFontSize;
            model.WeakHandsPercentFontSize = WeakHandsPercentFontSize;
            // Only each group's Id is stored; for example, a selection of three groups becomes a
            // list of their three ids, in the order GetModel() yields them.
            model.FlopGroups = FlopGroups.GetModel().Select(x => x.Id).ToList();
            model.TurnGroups = TurnGroups.GetModel().Select(x => x.Id).ToList();
            model.RiverGroups = RiverGroups.GetModel().Select(x => x.Id).ToList();
            return model;
        }

        /// <summary>
        /// Copies the eight display options; the general reset also uses this with a
        /// constructor-default model.
        /// </summary>
        private void SetModelGeneralOptionsFieldsToViewModel(ConfigPostflopDiagram model)
        {
            IsVertical = model.IsVertical;
            ShowPercents = model.ShowPercents;
            ShowHandsCount = model.ShowHandsCount;
            ShowWeakHandsPercent = model.ShowWeakHandsPercent;
            IndicatorsHasEqualSizes = model.IndicatorsHasEqualSizes;
            DivideValuesByWtsd = model.DivideValuesByWtsd;
            HandsCountFontSize = model.HandsCountFontSize;
            WeakHandsPercentFontSize = model.WeakHandsPercentFontSize;
        }

        /// <summary>
        /// Replaces all three group view models rather than editing them, so each gets a fresh
        /// UndoRedoManager and any earlier undo history is dropped. The property setters then
        /// notify bindings of the new instances.
        /// </summary>
        private void SetModelGroupsFieldsToViewModel(ConfigPostflopDiagram model)
        {
            // GetEntities<FilterGroup> turns the stored ids back into FilterGroup entities, the
            // reverse of the Id projection in GetModel.
            FlopGroups = new SelectedFilterGroupsViewModel(model.FlopGroups.GetEntities<FilterGroup>().ToList(), new UndoRedoManager(), null);
            TurnGroups = new SelectedFilterGroupsViewModel(model.TurnGroups.GetEntities<FilterGroup>().ToList(), new UndoRedoManager(), null);
            RiverGroups = new SelectedFilterGroupsViewModel(model.RiverGroups.GetEntities<FilterGroup>().ToList(), new UndoRedoManager(), null);
        }

        /// <summary>
        /// The expression-bodied getter creates a new RelayCommand on each read. The action asks
        /// for confirmation first, and any answer but Yes, including Cancel, aborts.
        /// </summary>
        public ICommand ResetToDefaultGeneralOptionsCommand => new RelayCommand(() =>
                                                     {
                                                         if (Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(Properties.Common.AreYouSure, false)
                                                             != System.Windows.MessageBoxResult.Yes) return;

                                                         // A freshly constructed model supplies the default
                                                         // option values, and the current group selections
                                                         // are left as they are.
                                                         SetModelGeneralOptionsFieldsToViewModel(new ConfigPostflopDiagram());
                                                     });

        /// <summary>
        /// Follows the same confirmation rule as the general reset.
        /// </summary>
        public ICommand ResetToDefaultGroupsCommand => new RelayCommand(() =>
                                                                                         {
                                                                                             if (Workflow.Get<IMessageDialogService>().ShowYesNoCancelDialog(Properties.Common.AreYouSure, false)
                                                                                                 != System.Windows.MessageBoxResult.Yes) return;

                                                                                             // Unlike the general reset, this one calls Default()
                                                                                             // on the new model to obtain the group lists, and it
                                                                                             // leaves the display options untouched.
                                                                                             SetModelGroupsFieldsToViewModel(new ConfigPostflopDiagram().Default());
                                                                                         });
    }
}
