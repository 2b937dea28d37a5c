/*
 * Dialog state for choosing either a custom entity or a saved template of it. The custom entity
 * lives in a TViewModel made by the supplied factory; templates come from the template repository
 * and are listed as TemplateViewModels. SelectedObject holds whichever of the two is current, set
 * by list selection, by SetSelectedObject or by edits to the custom entity. Applying sends a clone
 * of the chosen model to DialogObserver, as a custom entity or as a template depending on the
 * selection's type. Saving wraps a clone of the custom entity in a new template at the top of the
 * list; deleting removes a template from the repository and the list.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Telemetry;
using PopupableEntity = ZenreVex.Model.Popup;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Linq;
using System.Linq.Expressions;
using ZenreVex.Poker;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// TEntity can be a <see cref="ZenreVex.Model.StatPopup"/>, a <see cref="ZenreVex.Model.HudLayout"/> or a <see cref="ZenreVex.Model.Filter"/> or a <see cref="ZenreVex.Model.HudProfile"/>
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="TViewModel"></typeparam>
    /// TEntity is the Type of the underlying VM-underlying entity
    /// e.g EntitiesDialogViewModel[StatPopup, StatPopupVm]  
    public class TemplatableEntityDialogViewModel<T, TViewModel> : ObservableObject, IMouseClickOnItemObserver
                                           where TViewModel : ViewModelBase<T>, IHasChangedEvent<TViewModel>
    {
        public readonly ITemplatedEntityDialogObserver<T> DialogObserver;
        /// <summary>
        /// Wraps a T in its view model; also handed to every TemplateViewModel so templates build
        /// their values the same way.
        /// </summary>
        private readonly Func<T, TViewModel> CreateCustomVmEvent;
        /// <summary>
        /// True only while OnDeleteTemplateExecute runs.
        /// </summary>
        protected bool IsDeleting;
        protected readonly Factory<Template<T>> Factory;
        /// <summary>
        /// May be null; the list then starts empty, though saving and deleting still use the
        /// factory and repository.
        /// </summary>
        public Repository<Template<T>> Repository;

        private TViewModel customEntity;

        private ListViewModel<Template<T>, TemplateViewModel<T, TViewModel>> templates;

        private object selectedObject;

        private bool isExpanded;

        public TViewModel CustomEntity
        {
            get => customEntity;
            set
            {
                // Subscribing only when the instance changes keeps a reassignment of the same view
                // model from adding a second Changed handler.
                bool isChanged = !ReferenceEquals(customEntity, value);
                customEntity = value;

                //Changed event event is raised whenever a property on the VM is changed 
                if (isChanged)
                {
                    customEntity.Changed += OnCustomEntityChanged;
                    RaisePropertyChanged(nameof(CustomEntity));
                }
            }
        }
        /// <summary>
        /// Any edit to the custom entity is applied at once as a clone and makes the custom entity
        /// the current selection.
        /// </summary>
        private void OnCustomEntityChanged(TViewModel obj)
        {
            DialogObserver.OnApplyCustomEntityExecute(obj.GetModel().CloneByProto());
            SelectedObject = CustomEntity;
        }

        public ListViewModel<Template<T>, TemplateViewModel<T, TViewModel>> Templates
        {
            get => templates;
            set
            {
                templates = value;
                RaisePropertyChanged(nameof(Templates));
            }
        }

        /// <summary>
        /// Holds either a TViewModel or a TemplateViewModel; OnApplySelectionExecute decides what
        /// to apply by this type.
        /// </summary>
        public object SelectedObject
        {
            get => selectedObject;
            set
            {
                selectedObject = value;
                RaisePropertyChanged(nameof(SelectedObject));
            }
        }

        /// <summary>
        /// Determines whethter this Dialog is in Editing mode.. as in HudEditor or just in "Choose Custom" mode. used for expanding and collapsing API
        /// </summary>
        public bool IsExpanded
        {
            get => isExpanded;
            set
            {
                isExpanded = value;
                RaisePropertyChanged(nameof(IsExpanded));
            }
        }
        public ICommand SaveToTemplatesCommand { get; set; }
        public ICommand CloseCommand { get; set; }
        public RelayCommand<TemplateViewModel<T, TViewModel>> DeleteTemplateCommand { get; set; }
        public ICommand ApplySelectionCommand { get; set; }

        public TemplatableEntityDialogViewModel(ITemplatedEntityDialogObserver<T> dialogObserver, Func<T, TViewModel> createCustomVm)
        {
            DialogObserver = dialogObserver;
            CreateCustomVmEvent = createCustomVm;
            Factory = Workflow.Get<Factory<Template<T>>>();
            Repository = Workflow.Get<Repository<Template<T>>>();
            Templates = new ListViewModel<Template<T>, TemplateViewModel<T, TViewModel>>(Repository?.ListObjects ?? new List<Template<T>>(), null, x => new TemplateViewModel<T, TViewModel>(x, createCustomVm));
            // A non-null SelectedItem becomes SelectedObject; clearing the list selection leaves
            // SelectedObject unchanged.
            Templates.PropertyChanged += (s, e) => { if (e.PropertyName == "SelectedItem" && Templates.SelectedItem != null) OnItemSelected(Templates.SelectedItem); };
            Init();
        }

        private void Init()
        {
            SaveToTemplatesCommand = new RelayCommand(OnSaveToTemplatesExecute);
            ApplySelectionCommand = new RelayCommand(OnApplySelectionExecute);
            DeleteTemplateCommand = new RelayCommand<TemplateViewModel<T, TViewModel>>(OnDeleteTemplateExecute);
            CloseCommand = new RelayCommand(OnCloseExecute);
        }

        private void OnApplySelectionExecute()
        {
            // Any other value, including null, applies nothing.
            if (SelectedObject is TViewModel obj)
            {
                DialogObserver.OnApplyCustomEntityExecute(obj.GetModel().CloneByProto());
            }
            else if (SelectedObject is TemplateViewModel<T, TViewModel> templateVm)
            {
                DialogObserver.OnApplyTemplateExecute(templateVm.GetModel().CloneByProto());
            }
        }

        /// <summary>
        /// Needs CustomEntity set; the template stores a clone, and the new item goes to index 0 in
        /// edit mode so it can be named.
        /// </summary>
        protected void OnSaveToTemplatesExecute()
        {
            //create a new TemplateViewModel and start editing it
            var template = new Template<T>(CustomEntity.GetModel().CloneByProto());
            Factory.CreateObject(template, "new name");
            var templateVm = new TemplateViewModel<T, TViewModel>(template, CreateCustomVmEvent) { IsInEditMode = true };

            Templates.InsertItem(templateVm, 0);
        }

        private void OnDeleteTemplateExecute(TemplateViewModel<T, TViewModel> templateVm)
        {
            IsDeleting = true;
            var template = templateVm.GetModel();
            // The template is deleted from the repository before its item leaves the list.
            Repository.RemoveAndDeleteObject(template);

            Templates.RemoveItem(templateVm);
            IsDeleting = false;
        }

        /// <summary>
        /// Returns the same instance for chaining; null leaves the state as it is. A T becomes the
        /// custom entity and the selection. A Template&lt;T&gt; sets the custom entity from its
        /// value and selects the list item with the same Id, which sets SelectedObject through the
        /// list hook; with no match, SelectedObject stays as it was. Any other type throws.
        /// </summary>
        public TemplatableEntityDialogViewModel<T, TViewModel> SetSelectedObject(object obj)
        {
            if (obj == null)
                return this;

            if (obj is T filter)
            {
                CustomEntity = CreateCustomVmEvent(filter);

            }
            else if (obj is Template<T> template)
            {
                CustomEntity = CreateCustomVmEvent(template.Value);
                Templates.SelectedItem = Templates.Items.FirstOrDefault(x => x.Model.Id == template.Id);
                return this;
            }
            else
            {
                throw new ArgumentException(
                    $"Given object should be of type {typeof(T)} or {typeof(Template<T>)} but was of type {obj.GetType()}");
            }

            SelectedObject = CustomEntity;
            return this;
        }

        /// <summary>
        /// Unlike SetSelectedObject, this takes only a T and always selects the custom entity.
        /// </summary>
        public void SetSelectedCustomEntity(T entity)
        {
            CustomEntity = CreateCustomVmEvent(entity);
            SelectedObject = CustomEntity;
        }

        /// <summary>
        /// A click applies the clicked template right away, without needing ApplySelectionCommand.
        /// </summary>
        public void OnMouseClickOnItem(object item)
        {
            DialogObserver.OnApplyTemplateExecute(item.Cast<TemplateViewModel<T, TViewModel>>().GetModel().CloneByProto());
        }

        private void OnItemSelected(TemplateViewModel<T, TViewModel> x)
        {
            SelectedObject = x;
        }

        /// <summary>
        /// Closing only collapses the dialog; no selection is applied.
        /// </summary>
        private void OnCloseExecute() => IsExpanded = false;
    }
}
