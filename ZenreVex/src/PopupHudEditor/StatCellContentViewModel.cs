/*
 * View model for a table cell that shows one entity of type T, exposing its name, font, colour
 * ranges, vs-hero flags, alignment and an optional assigned popup as bindable properties. SetModel
 * copies the model into these properties, and GetModel writes them back, inverting the DoNot flags
 * in both directions. ColorRanges and FilterToGetColor are built lazily from Model on first read.
 * The clone and edit commands pass the current EntityId to MultiEntityCellContentHelper<T>.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public class StatCellContentViewModel<T> : ViewModelBase<StatCellContent<T>>, IHasAlignment, IMultiEntityContainer<T>, IMultiEntityContainer, IMultiEntityCellContent, IHasCloneExecute, IHasCloneAndReplaceExecute, IHasEditExecute, IHasTemplatableFontOptionsViewModel where T : MultiEntity
    {
        private readonly UndoRedoManager undoRedoManager;
        private string name;
        private TemplatableViewModel<FontOptions, FontOptionsViewModel> fontOptions;
        private ListViewModel<ColorRange, ColorRangeViewModel> colorRanges;
        private bool isColorDependsOnAnotherFilter;
        private SelectableMultiEntityViewModel<Filter> filterToGetColor;
        private bool showVsHeroInScopes;
        private bool substituteByVsHero;
        private HorizontalAlignment horizontalAlignment;
        private VerticalAlignment verticalAlignment;
        private bool isPopupAssigned;
        private AssignedPopupDialogViewModel assignedPopupDialog;
        private int entityId;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatCellContentViewModel(StatCellContent<T> model, UndoRedoManager undoRedoManager, object parent) : base(model, false, parent)
        {
            // This must be assigned before SetModel runs, because SetModel hands it to the font
            // options view model.
            this.undoRedoManager = undoRedoManager;
            SetModel(model);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(StatCellContent<T> model)
        {
            // When EntityId resolves to no entity, the cell shows "not found" but still keeps the
            // id.
            Name = model.EntityId.GetEntity<T>()?.Name ?? "not found";
            EntityId = model.EntityId;

            // When the model has no font options, they fall back to a template that wraps the
            // default options.
            FontOptions = new TemplatableViewModel<FontOptions, FontOptionsViewModel>(
                model?.TemplatableFontOptions ?? new Templatable<FontOptions>(ZenreVex.Common.FontOptions.Default),
                x => new FontOptionsViewModel(x),
                undoRedoManager);
            // Only a valid filter id turns the flag on; an invalid one leaves its current value in
            // place.
            if (model.ColorRangesDependancyId.IsValidEntityId<Filter>())
                IsColorDependsOnAnotherFilter = true;

            // The model stores negated flags. A model with DoNotShowVsHeroStatInScopes false shows
            // ShowVsHeroInScopes as true.
            ShowVsHeroInScopes = !model.DoNotShowVsHeroStatInScopes;
            SubstituteByVsHero = !model.DoNotSubstituteByVsHeroStat;
            HorizontalAlignment = model.HorizontalAlignment;
            VerticalAlignment = model.VerticalAlignment;
            // Setting this to true also creates the popup dialog from Model.AssignedPopupId if
            // none exists yet.
            IsPopupAssigned = model.IsPopupAssigned;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override StatCellContent<T> GetModel(StatCellContent<T> model)
        {
            model.EntityId = EntityId;
            // ColorRanges creates itself on first read, so the fallback to Model.ColorRanges
            // applies only after the property has been set to null. An empty list is saved as
            // null.
            model.ColorRanges = ColorRanges?.GetModel() ?? Model.ColorRanges;
            if (model.ColorRanges != null && model.ColorRanges.Count == 0)
                model.ColorRanges = null;
            model.DoNotShowVsHeroStatInScopes = !ShowVsHeroInScopes;
            model.DoNotSubstituteByVsHeroStat = !SubstituteByVsHero;
            model.HorizontalAlignment = HorizontalAlignment;
            model.VerticalAlignment = VerticalAlignment;
            if (IsColorDependsOnAnotherFilter)
                model.ColorRangesDependancyId = FilterToGetColor?.GetModel()?.Id ?? 0;
            else
                model.ColorRangesDependancyId = 0;
            // A popup counts as assigned only when the dialog holds a non-zero id. IsPopupAssigned
            // true with id 0 saves false, and AssignedPopupId then keeps whatever the model had.
            model.IsPopupAssigned = IsPopupAssigned && (AssignedPopupDialog?.AssigenPopupId ?? 0) != 0;
            if (model.IsPopupAssigned)
                model.AssignedPopupId = AssignedPopupDialog?.AssigenPopupId ?? 0;

            model.TemplatableFontOptions = FontOptions.GetModelOrNull();

            return model;
        }

        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => name;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                name = value;
                RaisePropertyChanged();
            }
        }

        public TemplatableViewModel<FontOptions, FontOptionsViewModel> FontOptions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => fontOptions;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                fontOptions = value;
                RaisePropertyChanged();
            }
        }

        public ListViewModel<ColorRange, ColorRangeViewModel> ColorRanges
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The ranges are built on first read from the model's list, or from an empty list
                // when the model has none. Later changes to Model are not picked up unless the
                // property is set again.
                if (colorRanges == null)
                    colorRanges = new ListViewModel<ColorRange, ColorRangeViewModel>(Model.ColorRanges ?? new System.Collections.Generic.List<ColorRange>());
                return colorRanges;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                colorRanges = value;
                RaisePropertyChanged();
            }
        }

        public bool IsColorDependsOnAnotherFilter
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => isColorDependsOnAnotherFilter;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isColorDependsOnAnotherFilter = value;
                RaisePropertyChanged();
            }
        }

        public SelectableMultiEntityViewModel<Filter> FilterToGetColor
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (filterToGetColor == null)
                    filterToGetColor = new SelectableMultiEntityViewModel<Filter>(Model.ColorRangesDependancyId.GetEntity<Filter>(), true);
                return filterToGetColor;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                filterToGetColor = value;
                RaisePropertyChanged();
            }
        }

        public bool ShowVsHeroInScopes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => showVsHeroInScopes;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                showVsHeroInScopes = value;
                RaisePropertyChanged();
            }
        }

        public bool SubstituteByVsHero
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => substituteByVsHero;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                substituteByVsHero = value;
                RaisePropertyChanged();
            }
        }

        public HorizontalAlignment HorizontalAlignment
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => horizontalAlignment;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                horizontalAlignment = value;
                RaisePropertyChanged();
            }
        }

        public VerticalAlignment VerticalAlignment
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => verticalAlignment;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                verticalAlignment = value;
                RaisePropertyChanged();
            }
        }

        public bool IsPopupAssigned
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => isPopupAssigned;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                isPopupAssigned = value;
                // Turning the flag on creates the dialog once, seeded with the model's saved popup
                // id. Turning it off keeps the dialog, so that id comes back if the flag is turned
                // on again.
                if (value && AssignedPopupDialog == null)
                    AssignedPopupDialog = new AssignedPopupDialogViewModel(Model.AssignedPopupId);
                RaisePropertyChanged();
            }
        }

        public AssignedPopupDialogViewModel AssignedPopupDialog
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => assignedPopupDialog;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                assignedPopupDialog = value;
                RaisePropertyChanged();
            }
        }

        public int EntityId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => entityId;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                entityId = value;
                RaisePropertyChanged();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object CloneExecute()
        {
            // Returns the helper's clone without changing this cell's entity.
            return new MultiEntityCellContentHelper<T>().CloneExecute(EntityId);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public object CloneAndReplaceExecute()
        {
            var newEntity = new MultiEntityCellContentHelper<T>().CloneExecute(EntityId);
            // When the helper returns a clone, the cell switches to the new entity's id and name.
            // A null result leaves the cell unchanged and is returned as is.
            if (newEntity != null)
            {
                EntityId = newEntity.Id;
                Name = newEntity.Name;
            }

            return newEntity;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EditExecute()
        {
            // Editing goes through the helper with the current EntityId, and Name is not read
            // again afterwards.
            new MultiEntityCellContentHelper<T>().EditExecute(EntityId);
        }
    }
}
