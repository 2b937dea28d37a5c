/*
 * Edits a numeric range with a left and a right bound for data binding, tracks whether the bounds
 * still match a default range, and reports changes to an optional observer. The Left and Right
 * setters push an undo step holding the old value when an UndoRedoManager is given, then raise
 * PropertyChanged. The view model listens to its own PropertyChanged, so every raised property
 * recomputes IsDefault and passes the current model to the observer. Two commands push a bound to
 * infinity and are enabled only while that bound is not already infinite.
 */
using Common;
using System;
using System.ComponentModel;
using ZenreVex.Common.UndoRedo.Sujan;
using System.Windows.Input;

namespace ZenreVex.Common
{
    public class RangeViewModel : ViewModelBase<Range>
    {
        private readonly IRangeChangedObserver rangeChangedObserver;
        private readonly UndoRedoManager undoRedoManager;
        private Range defaultValue;
        private double left;
        private double right;
        private ICommand setRightInfinityCommand;
        private ICommand setLeftInfinityCommand;
        private bool isRightInfinityPossible;
        private bool isLeftInfinityPossible;
        private bool isDefault;

        public RangeViewModel(Range model, IRangeChangedObserver rangeChangedObserver) : this(model, null, rangeChangedObserver)
        {
        }

        /// <summary>
        /// Without a default value, the range it starts with counts as the default.
        /// </summary>
        public RangeViewModel(Range model, Range defaultValue = null, IRangeChangedObserver rangeChangedObserver = null,
            object parent = null, UndoRedoManager undoRedoManager = null) : base(model, true, parent)
        {
            this.rangeChangedObserver = rangeChangedObserver;
            this.undoRedoManager = undoRedoManager;
            // Cloning gives the default its own Range object, so later writes into model do not
            // move it.
            this.defaultValue = defaultValue ?? model.Clone();
            isLeftInfinityPossible = true;
            isRightInfinityPossible = true;
            SetRightInfinityCommand = new RelayCommand(SetRightToInfinity, CanSetRightToInfinity);
            SetLeftInfinityCommand = new RelayCommand(SetLeftToInfinity, CanSetLeftToInfinity);
            // IsDefault is written straight to the field and the handler is attached only
            // afterwards, so construction raises no PropertyChanged and does not call the
            // observer.
            isDefault = Equals(this.defaultValue);
            PropertyChanged += RangeChanged;
        }

        /// <summary>
        /// Copies the bounds into the fields and skips the setters, so no undo step is pushed and
        /// no PropertyChanged or observer call happens.
        /// </summary>
        public override void SetModel(Range model)
        {
            left = model.Left;
            right = model.Right;
        }

        /// <summary>
        /// Writes the current bounds into the given Range and returns that same instance, not a new
        /// one.
        /// </summary>
        public override Range GetModel(Range model)
        {
            model.Left = this.Left;
            model.Right = this.Right;

            return model;
        }

        public Range DefaultValue
        {
            get => defaultValue;
            // Assigning a new default does not recompute IsDefault; that waits for the next raised
            // property change.
            set => defaultValue = value;
        }

        public double Left
        {
            get => left;
            set
            {
                if (undoRedoManager != null)
                {
                    // The old value is captured before assignment, so the undo operation restores
                    // it by setting Left again through this setter.
                    double buf = left;
                    undoRedoManager.Push(new UndoRedoOperation<RangeViewModel>(x => x.Left = buf),
                        this);
                }

                left = value;
                RaisePropertyChanged("Left"); 
            }
        }

        public double Right
        {
            get => right;
            set
            {
                if (undoRedoManager != null)
                {
                    double buf = right;
                    undoRedoManager.Push(new UndoRedoOperation<RangeViewModel>(x => x.Right = buf),
                        this);
                }

                right = value;
                RaisePropertyChanged("Right");
            }
        }
        public ICommand SetRightInfinityCommand
        {
            get => setRightInfinityCommand;
            set => setRightInfinityCommand = value;
        }
        public ICommand SetLeftInfinityCommand
        {
            get => setLeftInfinityCommand;
            set => setLeftInfinityCommand = value;
        }

        public bool IsRightInfinityPossible
        {
            get => isRightInfinityPossible;
            set
            {
                isRightInfinityPossible = value;
                RaisePropertyChanged("IsRightInfinityPossible");
            }
        }
        public bool IsLeftInfinityPossible
        {
            get => isLeftInfinityPossible;
            set
            {
                isLeftInfinityPossible = value;
                RaisePropertyChanged("IsLeftInfinityPossible");
            }
        }

        public bool IsDefault
        {
            get => isDefault;
            set
            {
                isDefault = value;
                RaisePropertyChanged("IsDefault");
            }
        }

        /// <summary>
        /// Compares both bounds with IsAlmostEqual instead of exact equality; range must not be
        /// null.
        /// </summary>
        public bool Equals(Range range)
        {
            return this.Left.IsAlmostEqual(range.Left) && this.Right.IsAlmostEqual(range.Right);
        }

        private void SetIsDefault()
        {
            // IsDefault is flipped only when it disagrees with the comparison, and that setter
            // re-enters RangeChanged, where both already agree and nothing more flips. Example:
            // default 0 to 10, Right set to 20: the comparison is false and IsDefault goes from
            // true to false.
            if (IsDefault != Equals(DefaultValue))
            {
                IsDefault = !IsDefault;
            }
        }

        private void SetRightToInfinity()
        {
            Right = Double.PositiveInfinity;
        }

        /// <summary>
        /// Acts as the CanExecute test for SetRightInfinityCommand, which is disabled once Right is
        /// positive infinity.
        /// </summary>
        private bool CanSetRightToInfinity()
        {
            return !Double.IsPositiveInfinity(Right);
        }

        private void SetLeftToInfinity()
        {
            Left = Double.NegativeInfinity;
        }

        private bool CanSetLeftToInfinity()
        {
            return !Double.IsNegativeInfinity(Left);
        }

        /// <summary>
        /// Runs for every property this instance raises, including IsDefault and both infinity
        /// flags, not only Left and Right.
        /// </summary>
        private void RangeChanged(object sender, PropertyChangedEventArgs e)
        {
            SetIsDefault();
            IRangeChangedObserver observer = rangeChangedObserver;
            if (observer != null)
            {
                observer.OnRangeChanged(GetModel());
            }
        }
    }
}
