using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	/// <summary>Display options applied by the page's mass apply/replace commands.</summary>
	public class DefaultDisplayOptionsProvider : IHasDisplayOptionsViewModel
	{
		public DisplayOptionsViewModel DisplayOptions { get; } = new DisplayOptionsViewModel(new DisplayOptions());
	}

	/// <summary>Asks for a table size and adds the table to its target.</summary>
	public class AddTableDialogViewModel : ObservableObject
	{
		public AddTableDialogViewModel(IAddTable target)
		{
			AddTableCommand = new RelayCommand(() => target.AddTable(Columns, Rows), () => Columns > 0 && Rows > 0);
		}

		public int Columns { get; set; } = 4;

		public int Rows { get; set; } = 3;

		public ICommand AddTableCommand { get; }
	}

	/// <summary>Picks the popup profile a cell opens on click.</summary>
	public class AssignedPopupDialogViewModel : ObservableObject
	{
		private PopupProfile selectedPopup;

		public AssignedPopupDialogViewModel(int assignedPopupId)
		{
			AvailablePopups = Workflow.Get<Repository<PopupProfile>>()?.ListObjects.ToList() ?? new List<PopupProfile>();
			selectedPopup = AvailablePopups.FirstOrDefault(x => x.Id == assignedPopupId);
		}

		public List<PopupProfile> AvailablePopups { get; }

		public PopupProfile SelectedPopup
		{
			get { return selectedPopup; }
			set
			{
				selectedPopup = value;
				RaisePropertyChanged("SelectedPopup");
			}
		}

		public int AssigenPopupId => SelectedPopup?.Id ?? 0;
	}

	/// <summary>A Grid whose Columns and Rows set its column and row definitions.</summary>
	public class DynamicGrid : Grid
	{
		public static readonly DependencyProperty ColumnsProperty = DependencyProperty.Register(nameof(Columns), typeof(int), typeof(DynamicGrid), new PropertyMetadata(0, (d, e) => ((DynamicGrid)d).Rebuild()));
		public static readonly DependencyProperty RowsProperty = DependencyProperty.Register(nameof(Rows), typeof(int), typeof(DynamicGrid), new PropertyMetadata(0, (d, e) => ((DynamicGrid)d).Rebuild()));

		public int Columns
		{
			get => (int)GetValue(ColumnsProperty);
			set => SetValue(ColumnsProperty, value);
		}

		public int Rows
		{
			get => (int)GetValue(RowsProperty);
			set => SetValue(RowsProperty, value);
		}

		private void Rebuild()
		{
			ColumnDefinitions.Clear();
			RowDefinitions.Clear();
			for (int i = 0; i < Columns; i++)
				ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			for (int i = 0; i < Rows; i++)
				RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
		}
	}
}

namespace ZenreVex.PopupHudEditor
{
	/// <summary>OK/Cancel frame around a view model: OK takes its model (unless it reports an error), Cancel gives null.</summary>
	public class OkCancelDialogViewModel<T> : ObservableObject, IDialogViewModel<T> where T : class
	{
		public OkCancelDialogViewModel(ViewModelBase<T> content)
		{
			Content = content;
			OkCommand = new RelayCommand(OkExecute, () => string.IsNullOrEmpty((Content as System.ComponentModel.IDataErrorInfo)?.Error));
			CancelCommand = new RelayCommand(() => DialogCanceled?.Invoke());
		}

		public event System.Action DialogSuccess;

		public event System.Action DialogCanceled;

		public ViewModelBase<T> Content { get; }

		public T DialogResult { get; private set; }

		public ICommand OkCommand { get; }

		public ICommand CancelCommand { get; }

		public void OkExecute()
		{
			DialogResult = Content.GetModel();
			DialogSuccess?.Invoke();
		}
	}

	public class MassCloneDialogWindowViewModel : OkCancelDialogViewModel<MassCloneDialogResult>
	{
		public MassCloneDialogWindowViewModel(List<int> filters, MassCloneDialogResult result) : base(new MassCloneDialogViewModel(filters, result))
		{
		}
	}

	public class FiltersListViewModel : ListViewModel<Filter, MultiEntityViewModel<Filter>>
	{
		public FiltersListViewModel(List<Filter> filters) : base(filters, null, x => new MultiEntityViewModel<Filter>(x))
		{
		}
	}
}
