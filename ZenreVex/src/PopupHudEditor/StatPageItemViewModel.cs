/*
 * Edits one positioned item on a stat page. It loads a StatPageItem model's bounds, display
 * options and border, wraps its content view model, and writes these back through SaveAs and
 * GetModel. A drag runs OnDragStarted, then repeated OnDragDelta calls, then OnDragCompleted. Each
 * OnDragDelta turns a thumb alignment and a pointer shift into a DeltaSize that Shift applies. The
 * undo operations Shift pushes during a drag fall between StartTransaction and EndTransaction on
 * one transaction object. Other helpers map bounds into root coordinates, clip them by enclosing
 * items, and build independent mass clones.
 */
namespace ZenreVex.PopupHudEditor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;

    using global::Common;

    using ZenreVex.Common;
    using ZenreVex.Common.UndoRedo.Zenmenia;
    using ZenreVex.Model;

    public partial class StatPageItemViewModel : ViewModelBase<StatPageItem>, IHasDisplayOptionsViewModel, ISelectable<StatPageItemViewModel>, IDragObserverViewModel,
        IMassCloneable, IHasIsDisplayOptionsHidden
    {
        /// <summary>
        /// Shared with content and clones; every bounds change made here pushes its inverse
        /// operation onto it.
        /// </summary>
        public readonly UndoRedoManager UndoRedoManager;

        /// <summary>
        /// Replaced in each OnDragStarted; OnDragDelta and OnDragCompleted call it without a null
        /// check, so a drag must begin with OnDragStarted.
        /// </summary>
        public IDragObserver DragObserver;

        /// <summary>
        /// Starts as a fresh Guid in the constructor and is replaced by the model's id whenever
        /// that id is not empty.
        /// </summary>
        private Guid idInPage;

        /// <summary>
        /// Exclusive lower limits for a plain move: with MinXPosition 0, a move landing exactly on
        /// X = 0 is refused. Both limits must hold at once, so a diagonal move that breaks one axis
        /// is dropped entirely.
        /// </summary>
        public double MinXPosition;

        public double MinYPosition;

        /// <summary>
        /// Edge resizes check this before building a delta, and Shift clamps the resulting width to
        /// it.
        /// </summary>
        private double minWidth;

        private double minHeight;

        private RectViewModel bounds;

        private DisplayOptionsViewModel displayOptions;

        private bool isDisplayOptionsHidden;

        private ViewModelBase content;

        private bool isSelected;

        private bool isEdgeResizingAllowed;

        private bool isDisplayOptionsMarkerShown;

        private BorderOptionsViewModel border;

        protected Rect PreviewDragBounds;

        /// <summary>
        /// True when width or height was NaN at drag start; the rendered size stands in during the
        /// drag and NaN is restored on completion.
        /// </summary>
        protected bool IsBoundsNan;

        /// <summary>
        /// Opened by OnDragStarted and closed by OnDragCompleted, so it spans every shift of one
        /// drag.
        /// </summary>
        private UndoTransaction undoTransaction;

        private ICommand copyPageItemCommand;

        /// <summary>
        /// Selected and Unselected fire only when IsSelected actually changes value.
        /// </summary>
        public event Action<StatPageItemViewModel> Selected;

        public event Action<StatPageItemViewModel> Unselected;

        public StatPageItemViewModel(StatPageItem model, ViewModelBase content, UndoRedoManager undoRedoManager, object parent = null) : base(model, false, parent)
        {
            // The manager and a fresh id are set before SetModel, so a model with an empty id
            // keeps the generated one.
            UndoRedoManager = undoRedoManager;
            idInPage = Guid.NewGuid();
            SetModel(model);
            Content = content;
            if (content != null)
                content.Parent = this;
        }

        public override void SetModel(StatPageItem model)
        {
            // A saved item keeps its id, so HUD deltas stored under it still apply.
            if (model.IdInPage != Guid.Empty)
                idInPage = model.IdInPage;
            // Bounds are rounded on load and again in SaveAs, so a load and save round trip keeps
            // whole values.
            Bounds = new RectViewModel(model.Bounds.Rounded());

            // A null model value becomes default options, so the view model always holds an
            // object. The marker shows only when the model carried non-default options.
            DisplayOptions = new DisplayOptionsViewModel(model.DisplayOptions ?? new DisplayOptions());
            this.IsDisplayOptionsMarkerShown = model.DisplayOptions != null && !model.DisplayOptions.IsDefault();
            // Keeps the marker in step with later edits; the handler is attached to this new
            // options instance only.
            this.DisplayOptions.Changed += this.OnDisplayOptionsChanged;

            this.Border = new BorderOptionsViewModel(model.Border);

            IsDisplayOptionsHidden = model.IsDisplayOptionsHidden;
        }

        /// <summary>
        /// Fills the caller's model in place and returns it. Content must be non-null, and its
        /// model base must be a ProtoObject.
        /// </summary>
        public override StatPageItem GetModel(StatPageItem model)
        {
            this.SaveAs(model);

            model.Content = (ProtoObject)Content.GetModelBase();

            return model;
        }

        /// <summary>
        /// Writes everything except Content, so MassClone can reuse it and supply cloned content
        /// separately.
        /// </summary>
        private StatPageItem SaveAs(StatPageItem item)
        {
            item.IdInPage = idInPage;
            item.Bounds = Bounds.GetModel().Rounded();

            item.DisplayOptions = DisplayOptions.GetModel();
            // Default options are stored as null. SetModel turns null back into defaults, so an
            // item without conditions saves no options object.
            if (item.DisplayOptions.IsDefault())
            {
                item.DisplayOptions = null;
            }

            item.Border = Border.GetModel();

            return item;
        }

        public Guid IdInPage
        {
            get
            {
                return this.idInPage;
            }

            set
            {
                this.idInPage = value;
            }
        }

        public double MinWidth
        {
            get
            {
                return this.minWidth;
            }

            set
            {
                this.minWidth = value;
                RaisePropertyChanged(() => this.MinWidth);
            }
        }

        public double MinHeight
        {
            get
            {
                return this.minHeight;
            }

            set
            {
                this.minHeight = value;
                RaisePropertyChanged(() => this.MinHeight);
            }
        }

        public RectViewModel Bounds
        {
            get
            {
                return this.bounds;
            }

            set
            {
                this.bounds = value;
                RaisePropertyChanged(() => this.Bounds);
            }
        }

        public DisplayOptionsViewModel DisplayOptions
        {
            get
            {
                return this.displayOptions;
            }

            set
            {
                this.displayOptions = value;
                RaisePropertyChanged(() => this.DisplayOptions);
            }
        }

        public bool IsDisplayOptionsHidden
        {
            get
            {
                return this.isDisplayOptionsHidden;
            }

            set
            {
                this.isDisplayOptionsHidden = value;
                RaisePropertyChanged(() => this.IsDisplayOptionsHidden);
            }
        }

        public ViewModelBase Content
        {
            get
            {
                return this.content;
            }

            set
            {
                this.content = value;
                if (value != null)
                {
                    value.Parent = this;
                }

                RaisePropertyChanged(() => this.Content);
            }
        }

        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }

            set
            {
                // The events and the editor notification fire only on a real change, but
                // PropertyChanged is raised on every set.
                if (this.isSelected != value)
                {
                    this.isSelected = value;
                    if (value)
                    {
                        this.Selected?.Invoke(this);

                        // The editor is found by walking parents; an item outside an editor tree
                        // skips the notification.
                        var editorViewModel = this.FindParent<EditorViewModel>();
                        editorViewModel?.OnItemInWorkingAreaSelected(this.Content);
                    }
                    else
                    {
                        this.Unselected?.Invoke(this);
                    }
                }

                RaisePropertyChanged(() => this.IsSelected);
            }
        }

        public void Select()
        {
            this.IsSelected = true;
        }

        public bool IsEdgeResizingAllowed
        {
            get
            {
                return this.isEdgeResizingAllowed;
            }

            set
            {
                this.isEdgeResizingAllowed = value;
                RaisePropertyChanged(() => this.IsEdgeResizingAllowed);
            }
        }

        public bool IsDisplayOptionsMarkerShown
        {
            get
            {
                return this.isDisplayOptionsMarkerShown;
            }

            set
            {
                this.isDisplayOptionsMarkerShown = value;
                RaisePropertyChanged(() => this.IsDisplayOptionsMarkerShown);
            }
        }

        public BorderOptionsViewModel Border
        {
            get
            {
                return this.border;
            }

            set
            {
                this.border = value;
                RaisePropertyChanged(() => this.Border);
            }
        }

        public ICommand CopyPageItemCommand
        {
            get
            {
                return this.copyPageItemCommand;
            }

            set
            {
                this.copyPageItemCommand = value;
            }
        }

        public virtual void OnDragStarted(double actualWidth, double actualHeight)
        {
            this.DragObserver = new StatPageItemDragObserver(this);
            this.DragObserver.OnDragStarted();
            this.PreviewDragBounds = Bounds.GetModel();
            this.IsBoundsNan = false;

            // A NaN size marks an auto-sized item. Deltas need numbers, so the rendered size is
            // used until OnDragCompleted puts NaN back.
            if (double.IsNaN(this.Bounds.Width) || double.IsNaN(this.Bounds.Height))
            {
                this.IsBoundsNan = true;
                this.Bounds.Width = actualWidth;
                this.Bounds.Height = actualHeight;
            }

            // Every Shift until OnDragCompleted pushes into this one transaction, so one drag can
            // be undone as a unit.
            this.undoTransaction = new UndoTransaction("");
            this.UndoRedoManager.StartTransaction(this.undoTransaction);
        }

        public virtual void OnDragCompleted()
        {
            this.DragObserver.OnDragCompleted();
            if (this.IsBoundsNan)
            {
                this.Bounds.Width = double.NaN;
                this.Bounds.Height = double.NaN;
            }

            this.UndoRedoManager.EndTransaction(this.undoTransaction);
        }

        /// <summary>
        /// The thumb alignment picks the edges that move. Example: Left/Center with shiftX 10,
        /// width 100 and MinWidth 20 gives 100 - 10 = 90 ≥ 20, so the delta is (10, 0, -10, 0): the
        /// left edge moves right and the right edge stays. Corner thumbs skip the minimum check and
        /// rely on Shift's clamp. Any other combination, such as Center/Center, is a move.
        /// </summary>
        public void OnDragDelta(double shiftX, double shiftY, HorizontalAlignment thumbHorizontalAlignment, VerticalAlignment thumbVerticalAlightment)
        {
            DeltaSize delta = null;
            if (thumbHorizontalAlignment == HorizontalAlignment.Left && thumbVerticalAlightment == VerticalAlignment.Center)
            {
                if (this.Bounds.Width - shiftX >= this.MinWidth)
                {
                    delta = new DeltaSize(shiftX, 0, -shiftX, 0);
                }
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Center && thumbVerticalAlightment == VerticalAlignment.Top)
            {
                if (this.Bounds.Height - shiftY >= this.MinHeight)
                {
                    delta = new DeltaSize(0, shiftY, 0, -shiftY);
                }
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Right && thumbVerticalAlightment == VerticalAlignment.Center)
            {
                if (this.Bounds.Width + shiftX >= this.MinWidth)
                {
                    delta = new DeltaSize(0, 0, shiftX, 0);
                }
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Center && thumbVerticalAlightment == VerticalAlignment.Bottom)
            {
                if (this.Bounds.Height + shiftY >= this.MinHeight)
                {
                    delta = new DeltaSize(0, 0, 0, shiftY);
                }
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Left && thumbVerticalAlightment == VerticalAlignment.Top)
            {
                delta = new DeltaSize(shiftX, shiftY, -shiftX, -shiftY);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Left && thumbVerticalAlightment == VerticalAlignment.Bottom)
            {
                delta = new DeltaSize(shiftX, 0, -shiftX, shiftY);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Right && thumbVerticalAlightment == VerticalAlignment.Top)
            {
                delta = new DeltaSize(0, shiftY, shiftX, -shiftY);
            }
            else if (thumbHorizontalAlignment == HorizontalAlignment.Right && thumbVerticalAlightment == VerticalAlignment.Bottom)
            {
                delta = new DeltaSize(0, 0, shiftX, shiftY);
            }
            else
            {
                // Move case: the new top-left is checked against the exclusive minimum positions
                // before a position-only delta is built.
                double newX = this.Bounds.X + shiftX;
                double newY = this.Bounds.Y + shiftY;
                if (newX > this.MinXPosition && newY > this.MinYPosition)
                {
                    delta = new DeltaSize(shiftX, shiftY, 0, 0);
                }
            }

            // CanShift can veto a delta; DragObserver hears only about deltas that were applied.
            if (delta != null && this.CanShift(delta))
            {
                this.Shift(delta);
                this.DragObserver.OnDragDelta();
            }
        }

        /// <summary>
        /// The base class allows every delta; subclasses may override it to refuse some.
        /// </summary>
        public virtual bool CanShift(DeltaSize delta)
        {
            return true;
        }
        /// <summary>
        /// Applies the delta to all four values, clamps the size to MinWidth and MinHeight, then
        /// rounds with RoundDeviation. The undo it pushes applies the negated delta.
        /// </summary>
        public virtual void Shift(DeltaSize delta)
        {
            // Captured before the change so the undo can use these sizes when the live ones have
            // become NaN again after the drag.
            double curWidth = this.Bounds.Width;
            double curheight = this.Bounds.Height;

            this.UndoRedoManager.Push(
                new UndoRedoOperation<StatPageItemViewModel>(
                    x =>
                    {
                        var shiftedV = false;
                        var shiftedH = false;
                        // Adding a delta to NaN stays NaN, so the undo briefly restores the
                        // captured size, shifts, then puts NaN back.
                        if (double.IsNaN(x.Bounds.Width))
                        {
                            x.Bounds.Width = curWidth;
                            shiftedH = true;
                        }

                        if (double.IsNaN(x.Bounds.Height))
                        {
                            x.Bounds.Height = curheight;
                            shiftedV = true;
                        }

                        this.Shift(delta.GetMultiplied(-1));

                        if (shiftedH)
                        {
                            x.Bounds.Width = double.NaN;
                        }

                        if (shiftedV)
                        {
                            x.Bounds.Height = double.NaN;
                        }
                    }),
                this,
                "");
            this.Bounds.X += delta.X;
            this.Bounds.Y += delta.Y;
            this.Bounds.Width += delta.Width;
            this.Bounds.Height += delta.Height;
            // Example: width 30, delta width -15 and MinWidth 20 gives 15, which is clamped up to
            // 20.
            this.Bounds.Width = Math.Max(this.Bounds.Width, this.MinWidth).RoundDeviation();
            this.Bounds.Height = Math.Max(this.Bounds.Height, this.MinHeight).RoundDeviation();

            this.Bounds.X = this.Bounds.X.RoundDeviation();
            this.Bounds.Y = this.Bounds.Y.RoundDeviation();
        }

        public void SetBounds(Rect bounds)
        {
            // The value returned by Bounds.GetModel(bounds) is taken before SetModel replaces the
            // bounds; undo passes it back to SetBounds.
            var oldBoundsBuf = Bounds.GetModel(bounds);
            UndoRedoManager.Push(new UndoRedoOperation<StatPageItemViewModel>(x => x.SetBounds(oldBoundsBuf)),
                this, "SetBounds");
            Bounds.SetModel(bounds);
        }

        public IEnumerable<object> GetChildren()
        {
            // The item has exactly one child, its content.
            yield return Content;
        }

        public Thickness GetGapBetweenContent()
        {
            // Popup content reports its own non-working area. Any other content gets a uniform
            // margin from spacingAroundElementInFromInHand.
            if (Content is PopupViewModel)
            {
                return ((PopupViewModel)Content).GetNonWorkingAreaThickness();
            }

            return new Thickness(spacingAroundElementInFromInHand);
        }

        /// <summary>
        /// Starts from local bounds and walks up the Parent chain. Each enclosing item adds its X/Y
        /// plus the 2-unit spacing, and each popup adds its left and top non-working thickness.
        /// Example: (10, 5) inside an item at (100, 50) becomes (112, 57). The walk stops at the
        /// first node that is not IHasParent.
        /// </summary>
        public Rect GetBoundsRelativeToRoot()
        {
            Rect bounds = Bounds.GetModel();
            object curViewModel = Parent;

            while (curViewModel != null)
            {
                if (curViewModel is StatPageItemViewModel)
                {
                    var statPageItemViewModel = (StatPageItemViewModel)curViewModel;

                    var bounds1 = statPageItemViewModel.Bounds;
                    bounds = bounds.Shift(bounds1.X + spacingAroundElementInFromInHand, bounds1.Y + spacingAroundElementInFromInHand);
                }
                else if (curViewModel is PopupViewModel)
                {
                    var thickness = ((PopupViewModel)curViewModel).GetNonWorkingAreaThickness();
                    bounds = bounds.Shift(thickness.Left, thickness.Top);
                }

                if (curViewModel is global::Common.IHasParent)
                {
                    curViewModel = ((global::Common.IHasParent)curViewModel).Parent;
                }
                else
                {
                    curViewModel = null;
                }
            }

            return bounds;
        }

        /// <summary>
        /// Clipping only trims the right and bottom edges, so the position comes from the
        /// root-relative bounds and the size from the clipped bounds.
        /// </summary>
        public Rect GetVisibleBoundsRelativeToRoot()
        {
            var shift = this.GetBoundsRelativeToRoot();
            var visibleBounds = this.GetVisibleBounds();
            // When the item is fully clipped, an empty Rect is returned instead of a zero-sized
            // rect at a real position.
            if (visibleBounds.IsDefault())
            {
                return new Rect();
            }

            return new Rect(shift.X, shift.Y, visibleBounds.Width, visibleBounds.Height);
        }

        /// <summary>
        /// Recursive. A top-level item returns its full bounds. A nested item is clipped on the
        /// right and bottom against its parent's visible size, in the parent's local coordinates.
        /// Example: parent visible width 100, X 80 and width 50 give min(50, 100 - 80) = 20.
        /// </summary>
        public Rect GetVisibleBounds()
        {
            var parent = global::Common.ViewModelTreeHelper.FindParent<StatPageItemViewModel>(this);
            if (parent == null)
            {
                return Bounds.GetModel();
            }
            Rect parentBounds = parent.GetVisibleBounds();
            double visibleWidth = Math.Min(Bounds.Width, parentBounds.Width - Bounds.X);
            double visibleHeight = Math.Min(Bounds.Height, parentBounds.Height - Bounds.Y);
            // A zero or negative visible extent yields the default Rect, the value
            // HasVisibleBounds compares against.
            if (visibleWidth > 0 && visibleHeight > 0)
            {
                return new Rect(Bounds.X, Bounds.Y, visibleWidth, visibleHeight);
            }
            return new Rect();
        }

        public bool HasVisibleBounds()
        {
            return this.GetVisibleBounds() != new Rect();
        }

        /// <summary>
        /// Content is cloned one of three ways: through its own MassClone, by proto clone with the
        /// filter cloned, or by a plain proto clone. The cloned content is created with a null
        /// parent; the new item's constructor then makes itself that content's parent.
        /// </summary>
        public ViewModelBase MassClone(
            MassCloneDialogResult dialogResult,
            object parent,
            MassCloneHelper massCloneHelper)
        {
            ViewModelBase clonedContentViewModel;
            StatPageItem model;

            if (this.Content is IMassCloneable)
            {
                clonedContentViewModel = ((IMassCloneable)this.Content).MassClone(dialogResult, null, massCloneHelper);
            }
            else if (this.Content is IFilterContainer)
            {
                clonedContentViewModel = EditorFactory.GetViewModel(this.Content.GetModelBase().CloneByProto(), this.UndoRedoManager, null);

                var filterContainer = (IFilterContainer)clonedContentViewModel;
                // When no filter resolves from FilterId, the clone keeps the same id.
                var filter = filterContainer.FilterId.GetFilter();
                if (filter != null)
                {
                    filterContainer.FilterId = massCloneHelper.CloneFilter(filter, dialogResult).Id;
                }
            }
            else
            {
                clonedContentViewModel = EditorFactory.GetViewModel(this.Content.GetModelBase().CloneByProto(), this.UndoRedoManager, null);
            }

            // SaveAs fills a fresh model, and CloneByProto copies it before it is handed to the
            // new view model.
            model = this.SaveAs(new StatPageItem()).CloneByProto();

            // Display conditions are applied only when both flags are set.
            // GetOrCreateDisplayOptions is needed because SaveAs stores default options as null.
            if (dialogResult.ApplyDisplayConditions && dialogResult.CloneByParameters)
            {
                massCloneHelper.SetDisplayOptions(model.GetOrCreateDisplayOptions(), dialogResult);
            }

            return new StatPageItemViewModel(model, clonedContentViewModel, this.UndoRedoManager, parent);
        }

        /// <summary>
        /// Shared by GetGapBetweenContent and the per-level offset in GetBoundsRelativeToRoot.
        /// </summary>
        private const double spacingAroundElementInFromInHand = 2;

        private void CopyPageItem()
        {
            // Places a one-element list holding this item into the shared buffer.
            ZenreVex.Common.Buffer.SetData(new List<StatPageItemViewModel> { this });
        }

        private void OnDisplayOptionsChanged()
        {
            // Recomputed from the current options on every change, so the marker hides again once
            // the options return to their defaults.
            this.IsDisplayOptionsMarkerShown = !this.DisplayOptions.GetModel().IsDefault();
        }
    }
}
