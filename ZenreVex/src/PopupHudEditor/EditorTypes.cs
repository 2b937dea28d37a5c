using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
	public interface ITemplatedEntityDialogObserver<T>
	{
		void OnApplyCustomEntityExecute(T entity);

		void OnApplyTemplateExecute(Template<T> template);
	}

	public interface IAddTable
	{
		void AddTable(int columns, int rows);
	}

	public interface IHasUndoRedoCommands
	{
		ICommand UndoCommand { get; }

		ICommand RedoCommand { get; }
	}

	public interface IFocusable
	{
		bool IsFocused { get; set; }
	}

	public interface IFocusable<T> : IFocusable
	{
	}

	public interface IParent
	{
		IEnumerable<object> GetChildren();
	}

	public interface IDoubleClickObserver
	{
		void OnDoubleClick();
	}

	public interface IHasIsDisplayOptionsHidden
	{
		bool IsDisplayOptionsHidden { get; }
	}

	public interface IHasAlignment
	{
		HorizontalAlignment HorizontalAlignment { get; set; }

		VerticalAlignment VerticalAlignment { get; set; }
	}

	public interface IHasFontOptionsViewModel
	{
	}

	public interface IHasTemplatableFontOptionsViewModel : IHasFontOptionsViewModel
	{
		TemplatableViewModel<FontOptions, FontOptionsViewModel> FontOptions { get; }

		/// <summary>Keeps the current font as the content's own value, detached from its template.</summary>
		void RemoveTemplate() => FontOptions.SetModel(new Templatable<FontOptions>(FontOptions.Value.GetModel()));
	}

	public interface IMultiEntityCellContent
	{
	}

	public interface IHasEditExecute
	{
		void EditExecute();
	}

	public interface IHasCloneExecute
	{
		object CloneExecute();
	}

	public interface IHasCloneAndReplaceExecute
	{
		object CloneAndReplaceExecute();
	}

	public interface IResizableCellContent
	{
		StatsTableCellViewModel ParentCell { get; }

		RectViewModel ResizingContainerBounds { get; }

		RectViewModel HighlightingRectBounds { get; set; }

		void SetParentCell(StatsTableCellViewModel cell);
	}

	public interface IMassCloneDialogService
	{
		MassCloneDialogResult ShowDialog(List<int> filters);
	}

	public enum BorderEnum
	{
		LEFT,
		TOP,
		RIGHT,
		BOTTOM
	}

	public enum Alignment
	{
		Left,
		Top,
		Right,
		Bottom,
		Center,
		Stretch
	}

	/// <summary>The copied look of a cell: font, alignment and background.</summary>
	public class CellStyle
	{
		public Templatable<FontOptions> FontOptions;
		public HorizontalAlignment HorizontalAlignment;
		public VerticalAlignment VerticalAlignment;
		public Templatable<CellBackground> Background;
	}

	public class CreateTableCommandParameter
	{
		public CreateTableCommandParameter(double x, double y, int columns, int rows)
		{
			Point = new Point(x, y);
			TableSize = new TableSize(columns, rows);
		}

		public Point Point { get; }

		public TableSize TableSize { get; }
	}
}
