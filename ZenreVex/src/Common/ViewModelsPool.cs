using System;
using System.Linq;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
	/// <summary>
	/// Класс, описывающий пул View-моделей. 
	/// </summary>
	/// <typeparam name="TModel">Тип модели.</typeparam>
	/// <typeparam name="TViewModel">Тип модели вида.</typeparam>
	public class ViewModelsPool<TModel, TViewModel> : ObservableObject
		where TViewModel : ViewModelBase<TModel>
	{
		#region Поля

		/// <summary>
		/// Конструктор объекта ViewModel.
		/// </summary>
		private readonly Func<TModel, TViewModel> constructorFunc;

		/// <summary>
		/// Пул.
		/// </summary>
		public ItemsPool<TViewModel> Pool;

		/// <summary>
		/// Выбранный элемент.
		/// </summary>
		private TViewModel selectedItem;

		/// <summary>
		/// Команда "Выделить следующий каталог".
		/// </summary>
		private ICommand selectNextItemCommand;

		/// <summary>
		/// Команда "Выделить предыдущий каталог".
		/// </summary>
		private ICommand selectPreviousItemCommand;

		#endregion

		#region Конструкторы

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="constructorFunc">Конструктор объекта ViewModel.</param>
		public ViewModelsPool(Func<TModel, TViewModel> constructorFunc)
		{
			// The pool is created before the handler is attached, so selections made through the
			// pool always flow back into SelectedItem.
			Pool = new ItemsPool<TViewModel>();
			this.constructorFunc = constructorFunc;
			// SelectedItem mirrors the pool's selection; setting SelectedItem directly does not
			// change the pool's selection.
			Pool.SelectedItemChanged += x => SelectedItem = x;

			// The can-execute checks read HasNextItems and HasPreviousItems, so the commands are
			// disabled at either end of the pool.
			SelectNextItemCommand = new RelayCommand(() => Pool.SelectNextItem(), () => Pool.HasNextItems);
			SelectPreviousItemCommand = new RelayCommand(() => Pool.SelectPreviousItem(), () => Pool.HasPreviousItems);
		}

		#endregion

		#region Свойства

		/// <summary>
		/// Выбранный элемент.
		/// </summary>
		public TViewModel SelectedItem
		{
			get { return selectedItem; }
			set
			{
				selectedItem = value;
			    // Raised on every assignment, even when the value is unchanged.
			    RaisePropertyChanged("SelectedItem");
			}
		}

		/// <summary>
		/// Команда "Выделить следующий каталог".
		/// </summary>
		public ICommand SelectNextItemCommand
		{
			get { return selectNextItemCommand; }
			set { selectNextItemCommand = value; }
		}

		/// <summary>
		/// Команда "Выделить предыдущий каталог".
		/// </summary>
		public ICommand SelectPreviousItemCommand
		{
			get { return selectPreviousItemCommand; }
			set { selectPreviousItemCommand = value; }
		}

		#endregion

		#region Методы

		/// <summary>
		/// Выбрать модель.
		/// </summary>
		/// <param name="model">Модель.</param>
		/// <returns>Выбранная модель представления.</returns>
		public TViewModel SelectModel(TModel model)
		{
			// An existing view model is reused when its Model equals the argument, so one model
			// yields one view model; otherwise constructorFunc builds a new one.
			TViewModel viewModel = Pool.GetAllItems().FirstOrDefault(x => Equals(x.Model, model)) ?? constructorFunc(model);
			// The view model is selected whether it was found or built, and SelectedItem follows
			// through the SelectedItemChanged handler.
			Pool.SelectItem(viewModel);
			return viewModel;
		}

		#endregion
	}
}
