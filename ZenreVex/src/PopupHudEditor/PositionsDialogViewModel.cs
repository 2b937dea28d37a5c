/*
 * Edits a Positions flag set as ten separate booleans for a view to bind to. SetModel splits a
 * mask into the booleans, GetModel folds them back into a mask, and the check-all and uncheck-all
 * commands set every boolean at once. Each setter raises PropertyChanged, and the class listens to
 * its own event to keep IsAllPositionsSelected equal to whether all ten positions are on.
 */
using System.ComponentModel;
using System.Windows.Input;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.PopupHudEditor
{
    public class PositionsDialogViewModel : ViewModelBase<Positions>
    {
        /// <summary>
        /// Subscribes to the object's own PropertyChanged here so that later changes made through
        /// the setters keep IsAllPositionsSelected current.
        /// </summary>
        public PositionsDialogViewModel()
        {
            CheckAllCommand = new RelayCommand(CheckAllCommandExecute);
            UncheckAllCommand = new RelayCommand(UncheckAllCommandExecute);

            this.PropertyChanged += PositionsDialogViewModel_PropertyChanged;
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so the handler is already attached when
        /// SetModel runs; loading a mask holding all ten positions therefore also turns
        /// IsAllPositionsSelected on.
        /// </summary>
        public PositionsDialogViewModel(Positions model) : this()
        {
            Model = model;
            SetModel(model);
        }

        /// <summary>
        /// Tests each of the ten position bits with a bitwise AND; for example a mask of BTN | CO
        /// turns IsBTN and IsCO on and the other eight off, and any other bits are not represented.
        /// </summary>
        public override void SetModel(Positions model)
        {
            IsBB = (model & Positions.BB) != 0;
            IsBTN = (model & Positions.BTN) != 0;
            IsCO = (model & Positions.CO) != 0;
            IsMP = (model & Positions.MP) != 0;
            IsMP1 = (model & Positions.MP1) != 0;
            IsMP2 = (model & Positions.MP2) != 0;
            IsSB = (model & Positions.SB) != 0;
            IsUTG = (model & Positions.UTG)!= 0;
            IsUTG1 = (model & Positions.UTG1) != 0;
            IsUTG2 = (model & Positions.UTG2) != 0;
        }
        /// <summary>
        /// The incoming value of the argument is discarded: the result starts at zero and gains one
        /// bit per flag that is on, so a SetModel then GetModel round trip keeps only the ten known
        /// bits.
        /// </summary>
        public override Positions GetModel(Positions model)
        {
            model = 0;
            if (IsBB) model |= Positions.BB;
            if (IsBTN) model |= Positions.BTN;
            if (IsCO) model |= Positions.CO;
            if (IsMP) model |= Positions.MP;
            if (IsMP1) model |= Positions.MP1;
            if (IsMP2) model |= Positions.MP2;
            if (IsUTG) model |= Positions.UTG;
            if (IsUTG1) model |= Positions.UTG1;
            if (IsUTG2) model |= Positions.UTG2;
            if (IsSB) model |= Positions.SB;
            return model;
        }

        #region Public Properties
        public bool IsBB
        {
            get { return isBB_; }
            set
            {
                isBB_ = value;
                RaisePropertyChanged("IsBB");
            }
        }

        public bool IsSB
        {
            get { return isSB_; }
            set
            {
                isSB_ = value;
                RaisePropertyChanged("IsSB");
            }
        }

        public bool IsBTN
        {
            get { return isBTN_; }
            set
            {
                isBTN_ = value;
                RaisePropertyChanged("IsBTN");
            }
        }

        public bool IsCO
        {
            get { return isCO_; }
            set
            {
                isCO_ = value;
                RaisePropertyChanged("IsCO");
            }
        }

        public bool IsMP2
        {
            get { return isMP2_; }
            set
            {
                isMP2_ = value;
                RaisePropertyChanged("IsMP2");
            }
        }

        public bool IsMP1
        {
            get { return isMP1_; }
            set
            {
                isMP1_ = value;
                RaisePropertyChanged("IsMP1");
            }
        }

        public bool IsMP
        {
            get { return isMP_; }
            set
            {
                isMP_ = value;
                RaisePropertyChanged("IsMP");
            }
        }

        public bool IsUTG2
        {
            get { return isUTG2_; }
            set
            {
                isUTG2_ = value;
                RaisePropertyChanged("IsUTG2");
            }
        }

        public bool IsUTG1
        {
            get { return isUTG1_; }
            set
            {
                isUTG1_ = value;
                RaisePropertyChanged("IsUTG1");
            }
        }

        public bool IsUTG
        {
            get { return isUTG_; }
            set
            {
                isUTG_ = value;
                RaisePropertyChanged("IsUTG");
            }
        }

        /// <summary>
        /// Summary flag for the view, driven by the PropertyChanged handler rather than by the
        /// individual position setters.
        /// </summary>
        public bool IsAllPositionsSelected
        {
            get { return isAllPositionsSelected_; }
            set
            {
                isAllPositionsSelected_ = value;
                RaisePropertyChanged("IsAllPositionsSelected");
            }
        }
        #endregion

        #region Public Commands

        public ICommand CheckAllCommand { get; set; }
        public ICommand UncheckAllCommand { get; set; }
        #endregion
        #region Command Execution Methods

        /// <summary>
        /// Each setter raises PropertyChanged, so the handler runs ten times; the mask equals the
        /// full set only after the last assignment, and IsAllPositionsSelected becomes true then.
        /// </summary>
        private void CheckAllCommandExecute()
        {
            IsBB = true;
            IsSB = true;
            IsBTN = true;
            IsCO = true;
            IsMP = true;
            IsMP1 = true;
            IsMP2 = true;
            IsUTG = true;
            IsUTG1 = true;
            IsUTG2 = true;
        }

        /// <summary>
        /// Clearing the first flag already breaks the full set, so IsAllPositionsSelected drops to
        /// false on that first assignment if it was on.
        /// </summary>
        private void UncheckAllCommandExecute()
        {
            IsBB = false;
            IsSB = false;
            IsBTN = false;
            IsCO = false;
            IsMP = false;
            IsMP1 = false;
            IsMP2 = false;
            IsUTG = false;
            IsUTG1 = false;
            IsUTG2 = false;
        }

        #endregion

        #region Event Handling
        /// <summary>
        /// Runs after every property change and recomputes whether the combined mask equals the
        /// union of all ten positions.
        /// </summary>
        private void PositionsDialogViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            bool areAllPositionsSelected = (this.GetModel() ==
                                           (Positions.UTG | Positions.UTG1 | Positions.UTG2 |
                                           Positions.MP | Positions.MP1 | Positions.MP2 |
                                           Positions.CO | Positions.BTN | Positions.SB | Positions.BB));

            // Writes only when the value differs and ignores changes to IsAllPositionsSelected
            // itself, so setting that property directly is not overwritten here and this
            // assignment does not trigger another write.
            if (areAllPositionsSelected != this.IsAllPositionsSelected && e.PropertyName != "IsAllPositionsSelected")
                this.IsAllPositionsSelected = areAllPositionsSelected;
        }
        #endregion

        #region Private Fields

        private bool isBB_;
        private bool isSB_;
        private bool isBTN_;
        private bool isCO_;
        private bool isMP2_;
        private bool isMP1_;
        private bool isMP_;
        private bool isUTG2_;
        private bool isUTG1_;
        private bool isUTG_;
        private bool isAllPositionsSelected_;
        #endregion
    }
}
