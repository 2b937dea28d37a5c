/*
 * Wraps a hands-counter cell model for editing, exposing its alignment, font options and
 * referenced filter as bindable properties. SetModel copies the values in, and GetModel writes
 * them back onto a model passed by the caller, so edits stay in the view model until GetModel
 * runs. The filter reference is held in EntityId, with FilterId as a second name for it, and Name
 * is looked up from the id when the model is loaded. The clone, clone-and-replace and edit
 * commands go through a generic helper that finds the entity by id and opens the shared editor
 * service.
 */
using System.Windows;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public class HandsCounterCellContentViewModel : ViewModelBase<HandsCounterCellContent>, IFilterContainer, IMultiEntityCellContent, IHasCloneExecute, IHasCloneAndReplaceExecute, IHasEditExecute, IMultiEntityContainer<Filter>, IMultiEntityContainer, IHasTemplatableFontOptionsViewModel, IHasAlignment
    {
        public HandsCounterCellContentViewModel()
        {
        }

        /// <summary>
        /// UndoRedoManager is assigned before SetModel because SetModel passes it to the new font
        /// options view model; with the two lines swapped, that view model would receive null.
        /// </summary>
        public HandsCounterCellContentViewModel(HandsCounterCellContent model, UndoRedoManager undoRedoManager, object parent) : base(model, false, parent)
        {
            UndoRedoManager = undoRedoManager;
            SetModel(model);
        }


        public UndoRedoManager UndoRedoManager { get; set; }


        public override void SetModel(HandsCounterCellContent model)
        {
            VerticalAlignment = model.VerticalAlignment;
            HorizontalAlignment = model.HorizontalAlignment;
            // When the model has no templatable font options, one wrapping the default font
            // options is created, so FontOptions is always set after this call.
            FontOptions = new TemplatableViewModel<FontOptions, FontOptionsViewModel>(model.TemplatableFontOptions ?? new Templatable<FontOptions>(ZenreVex.Common.FontOptions.Default), x => new FontOptionsViewModel(x), UndoRedoManager);
            
            
            // If the id resolves to no filter, or to a filter with a null name, Name becomes "not
            // found", while the id is still kept.
            Name = model.FilterId.GetFilter()?.Name ?? "not found";
            EntityId = model.FilterId;
        }

        public override HandsCounterCellContent GetModel(HandsCounterCellContent model)
        {
            model.VerticalAlignment = VerticalAlignment;
            model.HorizontalAlignment = HorizontalAlignment;
            // Whatever GetModelOrNull returns is stored unchanged; if it is null, a later SetModel
            // falls back to the defaults.
            model.TemplatableFontOptions = FontOptions.GetModelOrNull();
            
            
            model.FilterId = FilterId;
            return model;
        }

        /// <summary>
        /// Reads and writes the same value as EntityId, so the model's FilterId and the
        /// multi-entity interfaces share one id.
        /// </summary>
        public int FilterId
        {
            get => EntityId;
            set => EntityId = value;
        }

        public object CloneExecute()
        {
            return new MultiEntityCellContentHelper<Filter>().CloneExecute(EntityId);
        }

        /// <summary>
        /// Points this cell at the clone by taking its id and name; if the source filter is
        /// missing, the cell keeps its old reference and the null result is returned.
        /// </summary>
        public object CloneAndReplaceExecute()
        {
            var filter = new MultiEntityCellContentHelper<Filter>().CloneExecute(EntityId);
            if (filter != null)
            {
                EntityId = filter.Id;
                Name = filter.Name;
            }

            return filter;
        }

        public void EditExecute()
        {
            new MultiEntityCellContentHelper<Filter>().EditExecute(EntityId);
        }

        public int EntityId { get; set; }

        private string name;
        public string Name
        {
            get => name;
            set
            {
                name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }


        private VerticalAlignment verticalAlignment;
        public VerticalAlignment VerticalAlignment
        {
            get => verticalAlignment;
            set
            {
                verticalAlignment = value;
                RaisePropertyChanged(nameof(VerticalAlignment));
            }
        }

        private HorizontalAlignment horizontalAlignment;
        public HorizontalAlignment HorizontalAlignment
        {
            get => horizontalAlignment;
            set
            {
                horizontalAlignment = value;
                RaisePropertyChanged(nameof(HorizontalAlignment));
            }
        }

        private TemplatableViewModel<FontOptions, FontOptionsViewModel> fontOptions;
        public TemplatableViewModel<FontOptions, FontOptionsViewModel> FontOptions
        {
            get => fontOptions;
            set
            {
                fontOptions = value;
                RaisePropertyChanged(nameof(FontOptions));
            }
        }
    }

    /// <summary>
    /// Holds no state; it gives any MultiEntity type the same id-based clone and edit behaviour.
    /// </summary>
    public class MultiEntityCellContentHelper<T> where T : MultiEntity
    {
        public T CloneExecute(int entityId)
        {
            var entity = entityId.GetEntity<T>();
            if (entity != null)
            {
                // The clone is made by the factory and shown in the editor before it is returned,
                // so the caller receives the same object the editor opened.
                var clone = Workflow.Get<Factory<T>>().CloneObject(entity);
                Workflow.Get<IMultiEntityEditorService<T>>().ShowEditor(clone);
                return clone;
            }

            return default(T);
        }

        public void EditExecute(int entityId)
        {
            var entity = entityId.GetEntity<T>();
            if (entity != null)
            {
                Workflow.Get<IMultiEntityEditorService<T>>().ShowEditor(entity);
            }
            else
            {
                // For example, when T is Filter the message is "Filter " followed by the localized
                // not-found text.
                Workflow.Get<IMessageDialogService>().ShowOkDialog(typeof(T).Name + " " + Properties.Common.NotFound);
            }
        }
    }
}
