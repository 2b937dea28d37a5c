using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	public class EditorModule
	{
		public void Initialize()
		{
			Workflow.RegisterInstance<IMultiEntityEditorService<HudProfile>>(new ProfileEditorService<HudProfile>(x => new HudEditorViewModel(x)));
			Workflow.RegisterInstance<IMultiEntityEditorService<PopupProfile>>(new ProfileEditorService<PopupProfile>(x => new PopupEditorViewModel(x)));
			Workflow.RegisterInstance<IMassCloneDialogService>(new MassCloneDialogService());
		}
	}

	/// <summary>Opens EditorWindow on a HUD or popup profile editor.</summary>
	public class ProfileEditorService<T> : IMultiEntityEditorService<T> where T : MultiEntity, new()
	{
		private readonly System.Func<T, EditorViewModel<T>> createViewModel;

		public ProfileEditorService(System.Func<T, EditorViewModel<T>> createViewModel)
		{
			this.createViewModel = createViewModel;
		}

		public void ShowEditor(T entity)
		{
			CreateWindow(entity).Show();
		}

		public T ShowEditorDialog(T entity)
		{
			var wnd = CreateWindow(entity);
			wnd.ShowDialog();
			return ((EditorViewModel<T>)wnd.DataContext).Profile;
		}

		private EditorWindow CreateWindow(T entity)
		{
			var viewModel = createViewModel(entity);
			var wnd = new EditorWindow { DataContext = viewModel };
			wnd.Closing += (s, e) => viewModel.OnParentWindowClosing();
			return wnd;
		}
	}
}
