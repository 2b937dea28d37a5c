using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;

namespace ZenreVex.Common
{
	/// <summary>
	/// Edits a list of models as a collection of view models; adding and removing can be undone.
	/// </summary>
	public class ListViewModel<TModel, TViewModel> : ViewModelBase<List<TModel>>
		where TViewModel : ViewModelBase<TModel>
	{
		private readonly Func<TModel, TViewModel> createViewModel;
		private ObservableCollection<TViewModel> items = new ObservableCollection<TViewModel>();
		private TViewModel selectedItem;

		public ListViewModel()
		{
			InitCommands();
		}

		public ListViewModel(List<TModel> model, UndoRedoManager undoRedoManager = null, Func<TModel, TViewModel> createViewModel = null)
			: base(model, false)
		{
			UndoRedoManager = undoRedoManager;
			this.createViewModel = createViewModel;
			InitCommands();
			SetModel(model);
		}

		public UndoRedoManager UndoRedoManager { get; set; }

		public ObservableCollection<TViewModel> Items
		{
			get => items;
			set { items = value; RaisePropertyChanged(); }
		}

		public TViewModel SelectedItem
		{
			get => selectedItem;
			set { selectedItem = value; RaisePropertyChanged(); }
		}

		public bool AllowCopy { get; set; } = true;

		public bool CanUserCreateItems { get; set; } = true;

		public ICommand AddNewItemCommand { get; private set; }

		public ICommand RemoveItemCommand { get; private set; }

		public ICommand PasteCommand { get; private set; }

		private void InitCommands()
		{
			AddNewItemCommand = new RelayCommand(OnAddNewItemExecute, () => CanUserCreateItems);
			RemoveItemCommand = new RelayCommand<TViewModel>(x => RemoveItem(x ?? SelectedItem), x => (x ?? SelectedItem) != null);
			PasteCommand = new RelayCommand<TViewModel>(PasteExecute, x => AllowCopy && Buffer.HasData<List<TModel>>());
		}

		public virtual TViewModel CreateViewModelInstance(TModel model) =>
			createViewModel != null ? createViewModel(model) : (TViewModel)Activator.CreateInstance(typeof(TViewModel), model);

		public virtual TModel CreateNewTemModel() => Activator.CreateInstance<TModel>();

		public virtual void OnAddNewItemExecute()
		{
			AddItem(CreateViewModelInstance(CreateNewTemModel()));
		}

		/// <summary>
		/// Inserts the copied models after the given item, or at the end without one.
		/// </summary>
		public virtual void PasteExecute(TViewModel source)
		{
			int index = source != null ? Items.IndexOf(source) + 1 : Items.Count;
			using (new UndoTransaction(UndoRedoManager, "PasteExecute"))
				foreach (var model in Buffer.GetData<List<TModel>>())
					InsertItem(CreateViewModelInstance(model), index++);
		}

		public void AddItem(TViewModel item)
		{
			InsertItem(item, Items.Count);
		}

		public void InsertItem(TViewModel item, int index)
		{
			Items.Insert(index, item);
			UndoRedoManager?.Push(x => x.RemoveItem(item), this, "InsertItem");
		}

		public void RemoveItem(TViewModel item)
		{
			int index = Items.IndexOf(item);
			if (index < 0)
				return;
			Items.RemoveAt(index);
			if (Equals(SelectedItem, item))
				SelectedItem = null;
			UndoRedoManager?.Push(x => x.InsertItem(item, index), this, "RemoveItem");
		}

		public override void SetModel(List<TModel> model)
		{
			base.SetModel(model);
			Items = new ObservableCollection<TViewModel>((model ?? new List<TModel>()).Select(CreateViewModelInstance));
		}

		public override List<TModel> GetModel(List<TModel> model)
		{
			model = model ?? new List<TModel>();
			model.Clear();
			model.AddRange(Items.Select(x => x.GetModel()));
			return model;
		}
	}
}
