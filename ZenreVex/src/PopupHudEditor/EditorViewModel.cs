/*
 * Holds the state and commands of a popup HUD editor window: the root popup and the currently
 * selected popup, the font, background and border dialogs, the toolbar button view models, the
 * filters tree and the panel collapse flags. Choices coming back from the templated-entity dialogs
 * are applied to the selected cells or tables of the selected popup's selected stat page inside an
 * undo transaction, and then remembered in the matching config singleton. Undo and redo go through
 * that same page's undo manager, so changing page or popup changes which history they use. Key
 * presses route Ctrl+Z, Ctrl+Y and Delete into these commands, and closing the window saves the
 * panel flags.
 */
#region

using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.PopupHudEditor.AddItemsToolbar;
using Microsoft.Practices.Prism.PubSubEvents;
#endregion

namespace ZenreVex.PopupHudEditor
{
	public partial class EditorViewModel : ObservableObject, ITemplatedEntityDialogObserver<FontOptions>,
		ITemplatedEntityDialogObserver<CellBackground>, ITemplatedEntityDialogObserver<BorderOptions>, IAddTable,
		IHasUndoRedoCommands, IParentWindowClosingObserver, IKeyboardScope
	{
		/// <summary>
		/// Resolved again on every read from the selected popup's selected stat page, so it is null
		/// whenever there is no popup or no selected page; the can-execute checks and the apply
		/// methods guard against that before using it.
		/// </summary>
		public UndoRedoManager UndoRedoManager => SelectedPopup?.SelectedStatPage?.UndoRedoManager;
		protected PlayersRepository PlayersRepository;

		#region Members

		private NavigationMenuViewModel navigationMenu;

		/// <summary>
		/// Memu of Preflop, Flop, Turn, River
		/// </summary>
		public NavigationMenuViewModel NavigationMenu
		{
			get { return navigationMenu; }
			set
			{
				navigationMenu = value;
				RaisePropertyChanged("NavigationMenu");
			}
		}

		private PopupViewModel popupViewModel;

		public PopupViewModel RootPopup
		{
			get { return popupViewModel; }
			set
			{
				popupViewModel = value;
				// Setting a new root also makes it the selection, so the editor starts with the
				// root as the selected container; SelectedPopup raises its own notification before
				// RootPopup does.
				SelectedPopup = value; // if first selected item will be main container
				RaisePropertyChanged("RootPopup");
			}
		}

		/// <summary>
		/// Workaround with it is variable is to have default to RootPopup without settings SelectedPopup to null in case when no
		/// selected item (for
		/// example when new tab is opened).
		/// </summary>
		private PopupViewModel selectedPopup;

		/// <summary>
		/// Selected popup (or child popup of it). Set to the top popup when no child selected.
		/// </summary>
		public PopupViewModel SelectedPopup
		{
			// The getter falls back to RootPopup while the field is null, so callers see the root
			// before anything is selected.
			get { return selectedPopup ?? RootPopup; }
			set
			{
				if (selectedPopup == value)
					return;
				// A null value is stored as RootPopup rather than null. For example, if the field
				// holds a child popup and null is assigned, the field becomes RootPopup and a
				// change is raised; assigning the same popup again returns early without
				// notification.
				if (value == null)
					selectedPopup = RootPopup;
				else
					selectedPopup = value;
				RaisePropertyChanged("SelectedPopup");
			}
		}

		/// <summary>
		/// Add table dialog view model.
		/// </summary>
		private AddTableDialogViewModel addTableDialog;

		public AddTableDialogViewModel AddTableDialog
		{
			get { return addTableDialog; }
			// Unlike most properties here, this setter raises no change notification, so a binding
			// sees a replacement only when it next reads the property.
			set { addTableDialog = value; }
		}

		/// <summary>
		/// If it is false old versions of popup it should not give ability to add notes containers
		/// </summary>
		private bool allowNotesContainer;

		public bool AllowNotesContainer
		{
			get { return allowNotesContainer; }
			// No change notification is raised here either.
			set { allowNotesContainer = value; }
		}

		#endregion

		#region Dialogs

		/// <summary>
		/// Editor font dialog.
		/// </summary>
		private TemplatableEntityDialogViewModel<FontOptions, FontOptionsViewModel> fontDialog;

		public TemplatableEntityDialogViewModel<FontOptions, FontOptionsViewModel> FontDialog
		{
			get { return fontDialog; }
			set
			{
				fontDialog = value;
				RaisePropertyChanged("FontDialog");
			}
		}

		/// <summary>
		/// Editor background dialog.
		/// </summary>
		private TemplatableEntityDialogViewModel<CellBackground, CellBackgroundViewModel> backgroundDialog;

		public TemplatableEntityDialogViewModel<CellBackground, CellBackgroundViewModel> BackgroundDialog
		{
			get { return backgroundDialog; }
			set
			{
				backgroundDialog = value;
				RaisePropertyChanged("BackgroundDialog");
			}
		}

		/// <summary>
		/// Editor border dialog.
		/// </summary>
		private TemplatableEntityDialogViewModel<BorderOptions, BorderOptionsViewModel> editorBorderDialog;

		public TemplatableEntityDialogViewModel<BorderOptions, BorderOptionsViewModel> EditorBorderDialog
		{
			get { return editorBorderDialog; }
			set
			{
				editorBorderDialog = value;
				RaisePropertyChanged("EditorBorderDialog");
			}
		}

		#endregion

		private bool isPropertiesPanelCollapsed;

		public bool IsPropertiesPanelCollapsed
		{
			get { return isPropertiesPanelCollapsed; }
			set
			{
				isPropertiesPanelCollapsed = value;
				RaisePropertyChanged("IsPropertiesPanelCollapsed");
			}
		}
		private bool isFiltersPanelCollapsed;

		public bool IsFiltersPanelCollapsed
		{
			get { return isFiltersPanelCollapsed; }
			set
			{
				isFiltersPanelCollapsed = value;
				RaisePropertyChanged("IsFiltersPanelCollapsed");
			}
		}

		#region Toolbar Widges/Containers/Diagrams

		private AddNotesContainerButtonViewModel addNotesContainerButton;

		public AddNotesContainerButtonViewModel AddNotesContainerButton
		{
			get { return addNotesContainerButton; }
			set { addNotesContainerButton = value; RaisePropertyChanged("AddNotesContainerButton"); }
		}

		private AddHandsContainerButtonViewModel addHandsContainerButton;

		public AddHandsContainerButtonViewModel AddHandsContainerButton
		{
			get { return addHandsContainerButton; }
			set { addHandsContainerButton = value; RaisePropertyChanged("AddHandsContainerButton"); }
		}

		private AddPreflopDiagramButtonViewModel addPreflopDiagramButton;

		public AddPreflopDiagramButtonViewModel AddPreflopDiagramButton
		{
			get { return addPreflopDiagramButton; }
			set { addPreflopDiagramButton = value; RaisePropertyChanged("AddPreflopDiagramButton"); }
		}

		private AddTabsButtonViewModel addTabsButton;

		public AddTabsButtonViewModel AddTabsButton
		{
			get { return addTabsButton; }
			set { addTabsButton = value; RaisePropertyChanged("AddTabsButton"); }
		}

		private AddPostflopDiagramButtonViewModel addPostflopDiagramButton;

		public AddPostflopDiagramButtonViewModel AddPostflopDiagramButton
		{
			get { return addPostflopDiagramButton; }
			set { addPostflopDiagramButton = value; RaisePropertyChanged("AddPostflopDiagramButton"); }
		}
		#endregion

		#region RightSideMenu
			
		#region Filters
		private MultiEntityRootFolder<Filter> filtersTree;
		public MultiEntityRootFolder<Filter> FiltersTree
		{
			get { return filtersTree; }
			set { filtersTree = value; RaisePropertyChanged("FiltersTree"); }
		}
		#endregion
		#region Statistics
		private bool allowDisplayOptions;

		public bool AllowDisplayOptions
		{
			get { return allowDisplayOptions; }
			set
			{
				allowDisplayOptions = value;
				RaisePropertyChanged("AllowDisplayOptions");
			}
		}
		#endregion
		#endregion RightSideMenu

		#region Dialog commands

		/// <summary>
		/// Restore previous user choice selected (font choice).
		/// </summary>
		/// <param name="fontOptions">Font which stats user to chose.</param>
		/// <param name="templatedFontId">Id of template he choses (or 0 for no template).</param>
		private void CommonOnFontApply(FontOptions fontOptions, int templatedFontId)
		{
			// The custom font and the template id are both stored; an id of 0 means no template
			// and sets IsLastAppliedTemplatedFont to false. The custom path passes id 0 and the
			// template path passes a null font. Save is called on every apply.
			ConfigEditorFontDialog.I.LastAppliedFont = fontOptions;
			ConfigEditorFontDialog.I.LastAppliedTemplatedFontId = templatedFontId;
			ConfigEditorFontDialog.I.IsLastAppliedTemplatedFont = (templatedFontId != 0);
			ConfigEditorFontDialog.I.Save();
		}

		public void OnApplyCustomEntityExecute(FontOptions entity)
		{
			// SelectedPopup is null only when RootPopup is null, because of the getter's fallback.
			if (SelectedPopup == null || SelectedPopup.SelectedStatPage == null)
				return;
			using (new UndoTransaction(UndoRedoManager, "OnApplyCustomEntityExecute"))
			{
				// Only cells whose Content implements IHasTemplatableFontOptionsViewModel are
				// changed; other selected cells are skipped. CloneByProto is called once per cell,
				// inside one UndoTransaction scope that is disposed before the choice is written
				// to config.
				SelectedPopup.SelectedStatPage.GetSelectedCells().Select(x => x.Content).OfType<IHasTemplatableFontOptionsViewModel>()
					.ForEach(x => x.FontOptions.SetValuesUndoable(entity.CloneByProto()));
			}
			CommonOnFontApply(entity, 0);
		}

		public void OnApplyTemplateExecute(Template<FontOptions> templatedEntity)
		{
			if (SelectedPopup == null || SelectedPopup.SelectedStatPage == null)
				return;
			using (new UndoTransaction(UndoRedoManager, "OnApplyTemplateExecute"))
			{
				// The template path passes null as the custom value and a clone of the template as
				// the second argument.
				SelectedPopup.SelectedStatPage.GetSelectedCells().Select(x => x.Content).OfType<IHasTemplatableFontOptionsViewModel>()
					.ForEach(x => x.FontOptions.SetValuesUndoable(null, templatedEntity.CloneByProto()));
			}
			CommonOnFontApply(null, templatedEntity.Id);
		}

		private void CommonOnBackgroundApply(CellBackground cellBackground, int templatedBackgroundId)
		{
			// Same pattern as for fonts: id 0 marks a custom background, and the config is saved
			// on each apply.
			ConfigEditorBackgroundDialog.I.LastAppliedTemplatedBackgroundId = templatedBackgroundId;
			ConfigEditorBackgroundDialog.I.IsLastAppliedTemplatedBackground = (templatedBackgroundId != 0);
			ConfigEditorBackgroundDialog.I.LastAppliedCustomBackground = cellBackground;
			ConfigEditorBackgroundDialog.I.Save();
		}

		public void OnApplyCustomEntityExecute(CellBackground customValue)
		{
			if (SelectedPopup == null || SelectedPopup.SelectedStatPage == null)
				return;
			using (new UndoTransaction(UndoRedoManager, "OnApplyCustomEntityExecute"))
			{
				// Unlike fonts, the background is set on every selected cell, with no filter on
				// the cell's content type.
				SelectedPopup.SelectedStatPage.GetSelectedCells().ForEach(x => x.Background.SetValuesUndoable(customValue.CloneByProto()));
			}
			CommonOnBackgroundApply(customValue, 0);
		}

		public void OnApplyTemplateExecute(Template<CellBackground> template)
		{
			if (SelectedPopup == null || SelectedPopup.SelectedStatPage == null)
				return;
			using (new UndoTransaction(UndoRedoManager, "OnApplyTemplateExecute"))
			{
				SelectedPopup.SelectedStatPage.GetSelectedCells().ForEach(x => x.Background.SetValuesUndoable(null, template.CloneByProto()));
			}
			CommonOnBackgroundApply(null, template.Id);
		}

		private void CommonOnBorderApply(BorderOptions editorBorderOptions, int templatedBorderId)
		{
			ConfigEditorBorderDialog.I.LastAppliedCustomBorder = editorBorderOptions;
			ConfigEditorBorderDialog.I.LastAppliedTemplatedBorderId = templatedBorderId;
			ConfigEditorBorderDialog.I.IsLastAppliedTemplatedBorder = (templatedBorderId != 0);
			ConfigEditorBorderDialog.I.Save();
		}

		public void OnApplyCustomEntityExecute(BorderOptions entity)
		{
			if (SelectedPopup == null || SelectedPopup.SelectedStatPage == null)
				return;
			using (new UndoTransaction(UndoRedoManager, String.Empty))
			{
				// Borders are applied through each stats table's SetBorderToSelectedCells rather
				// than cell by cell, the transaction name is empty, and the entity is passed
				// without CloneByProto.
				SelectedPopup.SelectedStatPage.GetStatsTables().ForEach(x => x.SetBorderToSelectedCells(entity));
			}
			CommonOnBorderApply(entity, 0);
		}

		public void OnApplyTemplateExecute(Template<BorderOptions> template)
		{
			if (SelectedPopup == null || SelectedPopup.SelectedStatPage == null)
				return;
			using (new UndoTransaction(UndoRedoManager, String.Empty))
			{
				// The template is passed as is, with null for the custom border.
				SelectedPopup.SelectedStatPage.GetStatsTables().ForEach(x => x.SetBorderToSelectedCells(null, template));
			}
			CommonOnBorderApply(null, template.Id);
		}
		#endregion

		#region Commands

		private void CreateCommands()
		{
			// The undo and redo predicates read UndoRedoManager on every call, so they follow page
			// changes. These commands must exist before OnKeyPressed runs, because it calls them
			// without a null check. SaveProfileCommand is not assigned here.
			PreviewCommand = new RelayCommand(PreviewExecute, PreviewCanExecute);
			SwitchIsCollapsedPropertiesCommand = new RelayCommand(SwitchIsCollapsedPropertiesExecute);
			SwitchIsCollapsedFiltersCommand = new RelayCommand(SwitchIsCollapsedFiltersExecute);
			UndoCommand = new RelayCommand(UndoCommandExecute, UndoCanExecute);
			RedoCommand = new RelayCommand(RedoExecute, RedoCanExecute);
		}

		public ICommand SaveProfileCommand { get; set; }

		public ICommand PreviewCommand { get; set; }

		public ICommand SwitchIsCollapsedPropertiesCommand { get; set; }

		public ICommand SwitchIsCollapsedFiltersCommand { get; set; }

		public ICommand UndoCommand { get; set; }

		public ICommand RedoCommand { get; set; }

		public void UndoExecute()
		{
		}
		#endregion

		#region Commands' logic
		public void AddTable(int columns, int rows)
		{
			// Does nothing when the selected popup has no selected page; columns and rows are
			// passed on without any check.
			if (SelectedPopup.SelectedStatPage != null)
				SelectedPopup.SelectedStatPage.CreateTableInCenterCommand.Execute(new CreateTableCommandParameter(0, 0,
					columns, rows));
		}

		#endregion

		#region Handling of StatsPage/Popup events.

		public void OnItemInWorkingAreaSelected(ViewModelBase item)
		{
			// The selection becomes the nearest PopupViewModel above the clicked item; if that
			// lookup yields null, the SelectedPopup setter turns it into RootPopup.
			SelectedPopup = item.FindParent<PopupViewModel>();
		}

		public void OnStatPageItemRemoved(StatPageItemViewModel removedItem)
		{
			// Only when the removed item held the currently selected popup does the selection
			// move, to the popup that encloses the removed item, so it never keeps pointing at a
			// removed popup.
			if (removedItem.Content is PopupViewModel && SelectedPopup == removedItem.Content)
				SelectedPopup = removedItem.FindParent<PopupViewModel>();
		} 
		#endregion

		#region Load Save settings

		/// <summary>
		/// Ste user configuration of this window (to remember it).
		/// </summary>
		public void OnParentWindowClosing()
		{
			// The filters tree is notified first. The config is written only when at least one
			// panel flag differs from the stored value, and then both flags are written together.
			FiltersTree?.OnParentWindowClosing();
			if (ConfigPopupHudEditor.I.IsPropertiesPanelCollapsed != IsPropertiesPanelCollapsed
				|| ConfigPopupHudEditor.I.IsFiltersPanelCollapsed != IsFiltersPanelCollapsed)
			{
				ConfigPopupHudEditor.I.IsFiltersPanelCollapsed = IsFiltersPanelCollapsed;
				ConfigPopupHudEditor.I.IsPropertiesPanelCollapsed = IsPropertiesPanelCollapsed;
				ConfigPopupHudEditor.I.Save();
			}
		}

		#endregion

		#region Key Commands

		public bool OnKeyPressed(KeyEventArgs e)
		{
			// Keyboard.Modifiers must be exactly Control, so Ctrl+Shift+Z does not match. The key
			// is reported as handled even when there is nothing to undo.
			if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.Z)
			{
				if (UndoCommand.CanExecute(null))
					UndoCommand.Execute(null);
				return true;
			}
			// Same rule for redo: exact Control modifier, and always handled.
			if (Keyboard.Modifiers == ModifierKeys.Control && e.Key == Key.Y)
			{
				if (RedoCommand.CanExecute(null))
					RedoCommand.Execute(null);
				return true;
			}
			// Delete matches with any modifiers and acts on RootPopup's selected page rather than
			// on SelectedPopup's.
			if (e.Key == Key.Delete)
			{
				var popup = RootPopup;
				if (popup != null)
				{
					var page = popup.SelectedStatPage;
					if (page != null)
						page.DeleleSelectedItemsCommand.Execute(null);
				}
			}
			// Delete also ends here, so it is reported as unhandled even after items are deleted.
			return false;
		}

		#endregion


		private void SwitchIsCollapsedPropertiesExecute()
		{
			// Flipping the flag goes through the setter, which raises the change; the value
			// reaches config only on window close.
			IsPropertiesPanelCollapsed = !IsPropertiesPanelCollapsed;
		}

		private void SwitchIsCollapsedFiltersExecute()
		{
			IsFiltersPanelCollapsed = !IsFiltersPanelCollapsed;
		}

		private void UndoCommandExecute()
		{
			// Reached only through UndoCommand, whose CanExecute checks the manager for null.
			UndoRedoManager.Undo();
		}

		private bool UndoCanExecute()
		{
			// HasUndoOperations is read only after the null check, so an empty or missing history
			// disables undo.
			return UndoRedoManager != null && UndoRedoManager.HasUndoOperations;
		}

		private void RedoExecute()
		{
			// Like undo, this relies on RedoCanExecute having checked the manager for null first.
			UndoRedoManager.Redo();
		}

		private bool RedoCanExecute()
		{
			// Redo is enabled only when the current page's manager exists and has redo operations.
			return UndoRedoManager != null && UndoRedoManager.HasRedoOperations;
		}
	}
}
