using System;
using System.Collections.ObjectModel;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.PopupHudEditor.AddItemsToolbar;

namespace ZenreVex.PopupHudEditor
{
	public abstract partial class EditorViewModel
	{
		protected EditorViewModel()
		{
			CreateCommands();
			PlayersRepository = Workflow.Get<PlayersRepository>();
			IsPropertiesPanelCollapsed = ConfigPopupHudEditor.I.IsPropertiesPanelCollapsed;
			IsFiltersPanelCollapsed = ConfigPopupHudEditor.I.IsFiltersPanelCollapsed;
			AllowNotesContainer = AllowDisplayOptions = true;
			Func<UndoRedoManager> undo = () => UndoRedoManager;
			AddNotesContainerButton = new AddNotesContainerButtonViewModel(undo);
			AddHandsContainerButton = new AddHandsContainerButtonViewModel(undo);
			AddPreflopDiagramButton = new AddPreflopDiagramButtonViewModel(undo);
			AddTabsButton = new AddTabsButtonViewModel(undo);
			AddPostflopDiagramButton = new AddPostflopDiagramButtonViewModel(undo);
			// Each dialog starts on the custom value applied last (kept by the CommonOn...Apply methods), else on the default.
			FontDialog = new TemplatableEntityDialogViewModel<FontOptions, FontOptionsViewModel>(this, x => new FontOptionsViewModel(x))
				.SetSelectedObject(ConfigEditorFontDialog.I.LastAppliedFont ?? FontOptions.Default);
			BackgroundDialog = new TemplatableEntityDialogViewModel<CellBackground, CellBackgroundViewModel>(this, x => new CellBackgroundViewModel(x))
				.SetSelectedObject(ConfigEditorBackgroundDialog.I.LastAppliedCustomBackground ?? CellBackground.Default);
			EditorBorderDialog = new TemplatableEntityDialogViewModel<BorderOptions, BorderOptionsViewModel>(this, x => new BorderOptionsViewModel(x))
				.SetSelectedObject(ConfigEditorBorderDialog.I.LastAppliedCustomBorder ?? new BorderOptions());
			AddTableDialog = new AddTableDialogViewModel(this);
			FiltersTree = TreeHelper.CloneMultiEntityTree<Filter>();
		}

		public abstract void PreviewExecute();

		public abstract bool PreviewCanExecute();
	}

	/// <summary>
	/// Editor of one profile kind: the picker chooses the profile, its popup is edited as RootPopup and saved through the profile's repository.
	/// </summary>
	public abstract class EditorViewModel<T> : EditorViewModel where T : MultiEntity, new()
	{
		private T profile;

		protected EditorViewModel(T profile)
		{
			var repository = Workflow.Get<Repository<T>>();
			ProfileSelection = new MultiEntitySelectionDialogViewModel<T>(Workflow.Get<FactoryWithDialogs<T>>(),
				new ObservableCollection<T>(repository.ListObjects));
			ProfileSelection.SelectedItemChanged += OnSelectedProfileChanged;
			SaveProfileCommand = new RelayCommand(SaveProfileExecute, () => Profile != null && RootPopup != null);
			ProfileSelection.SelectedItem = profile;
		}

		public MultiEntitySelectionDialogViewModel<T> ProfileSelection { get; }

		public T Profile
		{
			get { return profile; }
			private set
			{
				profile = value;
				RaisePropertyChanged("Profile");
			}
		}

		protected virtual void OnSelectedProfileChanged(T obj)
		{
			Profile = obj;
			RootPopup = obj == null ? null : new PopupViewModel(GetPopup(obj) ?? new Popup(), this) { IsRootPopup = true };
		}

		/// <summary>Writes the edited popup into the profile and saves the profile through its repository.</summary>
		public void SaveProfileExecute()
		{
			SetPopup(Profile, RootPopup.GetModel());
			Workflow.Get<Repository<T>>().SaveObject(Profile);
		}

		private static Popup GetPopup(T obj) => (obj as HudProfile)?.Popup ?? (obj as PopupProfile)?.Popup;

		private static void SetPopup(T obj, Popup popup)
		{
			if (obj is HudProfile hud)
				hud.Popup = popup;
			else if (obj is PopupProfile pop)
				pop.Popup = popup;
		}
	}
}
