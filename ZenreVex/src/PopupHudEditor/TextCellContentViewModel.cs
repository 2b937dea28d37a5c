/*
 * Wraps a TextCellContent model for editing in a view model. SetModel copies text, font options,
 * alignment and the popup flag into properties, and GetModel writes the current state back into a
 * given or new model. Each real change to Text pushes an undo step that restores the earlier text,
 * except while SetModel is loading. Color ranges and the color filter are not loaded by SetModel;
 * each is built from Model the first time it is read. Turning IsPopupAssigned on creates the
 * assigned-popup dialog from Model.AssignedPopupId if there is none yet.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using Common;

namespace ZenreVex.PopupHudEditor
{
    public class TextCellContentViewModel : ViewModelBase<TextCellContent>, IHasTemplatableFontOptionsViewModel, IHasAlignment
    {
        private readonly UndoRedoManager undoRedoManagerOrNull;
        /// <summary>
        /// While true, Text changes push no undo step. SetModel sets it so that loading a model
        /// does not record undo steps.
        /// </summary>
        private bool isUndoRedoDisabled = false;

        public string EditableCharBuf { get; set; }
        private string text;

        private TemplatableViewModel<FontOptions, FontOptionsViewModel> fontOptions;

        private ListViewModel<ColorRange, ColorRangeViewModel> colorRanges;
        private SelectableMultiEntityViewModel<Filter> filterToGetColors;

        private System.Windows.VerticalAlignment verticalAlignment;
        private System.Windows.HorizontalAlignment horizontalAlignment;

        private bool isPopupAssigned;
        private AssignedPopupDialogViewModel assignedPopupDialog;
        private bool isInEditMode;

        /// <summary>
        /// The undo manager is stored before SetModel runs so that the FontOptions view model built
        /// there receives it. When the manager is null, no undo steps are ever recorded.
        /// </summary>
        public TextCellContentViewModel(TextCellContent model, UndoRedoManager undoRedoManagerOrNull, object parent, bool isInEditMode) : base(model, false, parent)
        {
            this.undoRedoManagerOrNull = undoRedoManagerOrNull;
            SetModel(model);
            IsInEditMode = isInEditMode;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(TextCellContent model)
        {
            // Undo recording is off from here until the end of SetModel, so the Text assignment
            // below is not undoable.
            isUndoRedoDisabled = true;
            Text = model?.Text;
            // If the model or its font options are null, a templatable wrapping
            // FontOptions.Default is used instead.
            FontOptions = new TemplatableViewModel<FontOptions, FontOptionsViewModel>(model?.TemplatableFontOptions ??
                    new ZenreVex.Model.Templatable<FontOptions>(ZenreVex.Common.FontOptions.Default),
                x => new FontOptionsViewModel(x), undoRedoManagerOrNull);
            // With a null model, the alignments and popup flag keep their current values, which
            // are the defaults on the first call.
            if (model != null)
            {
                HorizontalAlignment = model.HorizontalAlignment;
                VerticalAlignment = model.VerticalAlignment;
                // When true and no dialog exists, the setter builds the dialog from
                // Model.AssignedPopupId, not from this method's parameter.
                IsPopupAssigned = model.IsPopupAssigned;
            }

            isUndoRedoDisabled = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override TextCellContent GetModel(TextCellContent model)
        {
            // A null argument yields a new model. Otherwise the given instance is changed in place
            // and returned.
            if (model == null)
            {
                model = new TextCellContent();
            }
            model.Text = Text;
            // Reading ColorRanges creates the list from Model if it has not been read yet.
            model.ColorRanges = ColorRanges?.GetModel();

            // An empty list is stored as null. For example, zero ranges leave model.ColorRanges
            // null rather than an empty list.
            if (model.ColorRanges != null && (model.ColorRanges.Count == 0))
            {
                model.ColorRanges = null;
            }

            // When no filter is selected, the id falls back to 0.
            model.ColorRangesDependancyId = FilterToGetColors?.GetModel()?.Id ?? default(int);

            model.VerticalAlignment = VerticalAlignment;
            model.HorizontalAlignment = HorizontalAlignment;
            // The popup counts as assigned only if the flag is set and the dialog holds a nonzero
            // id. For example, a flag of true with id 0 gives false.
            model.IsPopupAssigned = IsPopupAssigned && ((AssignedPopupDialog?.AssigenPopupId ?? 0) != 0);

            if (model.IsPopupAssigned)
            {
                // The id is written only when assigned. Otherwise the model keeps whatever
                // AssignedPopupId it already had.
                model.AssignedPopupId = AssignedPopupDialog?.AssigenPopupId ?? 0;
            }

            model.TemplatableFontOptions = FontOptions.GetModelOrNull();

            return model;
        }

        public string Text
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return text; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // An undo step is pushed only when the value actually differs, a manager exists
                // and no load is in progress.
                if ((text != value) && undoRedoManagerOrNull != null && !isUndoRedoDisabled)
                {
                    // The old value is copied to a local before the field changes, so the lambda
                    // restores the text from before this change.
                    string textBuf = text;

                    var undoOp = new UndoRedoOperation<TextCellContentViewModel>(x => x.Text = textBuf);
                    undoRedoManagerOrNull.Push(undoOp, this, "");
                }
                // The change notification is raised even when the value is unchanged.
                this.text = value; RaisePropertyChanged(nameof(Text));
            }
        }

        public TemplatableViewModel<FontOptions, FontOptionsViewModel> FontOptions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return fontOptions; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.fontOptions = value; RaisePropertyChanged(nameof(FontOptions)); }
        }

        public ListViewModel<ColorRange, ColorRangeViewModel> ColorRanges
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Built on first read. A null Model.ColorRanges starts the list empty.
                if (colorRanges == null)
                {
                    colorRanges = new ListViewModel<ColorRange, ColorRangeViewModel>(
                        Model.ColorRanges ?? new List<ColorRange>());
                }
                return colorRanges;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.colorRanges = value; RaisePropertyChanged(nameof(ColorRanges)); }
        }

        public SelectableMultiEntityViewModel<Filter> FilterToGetColors
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (filterToGetColors == null)
                {
                    // The filter is looked up by the model's dependency id, and canBeNull permits
                    // having no selected filter.
                    filterToGetColors = new SelectableMultiEntityViewModel<Filter>(
                        MultyEntityExtensions.GetEntity<Filter>(Model.ColorRangesDependancyId), canBeNull: true);
                }
                return filterToGetColors;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.filterToGetColors = value; RaisePropertyChanged(nameof(FilterToGetColors)); }
        }

        public System.Windows.VerticalAlignment VerticalAlignment
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return verticalAlignment; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.verticalAlignment = value; RaisePropertyChanged(nameof(VerticalAlignment)); }
        }

        public System.Windows.HorizontalAlignment HorizontalAlignment
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return horizontalAlignment; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.horizontalAlignment = value; RaisePropertyChanged(nameof(HorizontalAlignment)); }
        }

        public bool IsPopupAssigned
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return isPopupAssigned; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isPopupAssigned = value;
                // The dialog is created once only. Turning the flag off keeps the existing dialog
                // and its id.
                if ((value) && (AssignedPopupDialog == null))
                {
                    AssignedPopupDialog = new AssignedPopupDialogViewModel(Model.AssignedPopupId);
                }
                RaisePropertyChanged(nameof(IsPopupAssigned));
            }
        }
        public AssignedPopupDialogViewModel AssignedPopupDialog
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return assignedPopupDialog; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { this.assignedPopupDialog = value; RaisePropertyChanged(nameof(AssignedPopupDialog)); }
        }

        public bool IsInEditMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return isInEditMode; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // An unchanged value returns early, so no notification is raised.
                if (value == isInEditMode)
                    return;

                isInEditMode = value;
                RaisePropertyChanged(nameof(IsInEditMode));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // A null Text is shown as the string "null".
            return Text ?? "null";
        }
    }
}
