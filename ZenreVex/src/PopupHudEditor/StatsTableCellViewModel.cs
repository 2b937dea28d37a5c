/*
 * Holds the editor state of one stats-table cell: grid position, spans, padding, border,
 * background, alignment, display options and a content view model. SetModel loads that state from
 * a StatsTableCell and GetModel writes it back. Methods such as SetContent, SetPadding, the span
 * setters and SetBorderThickness push an operation onto the shared UndoRedoManager before they
 * change anything; the operation calls the same method with the old value. The focus, selection
 * and highlight setters raise events for the owning table. Dropped filters, badges, expression
 * stats and other cells replace the cell's content or its whole model.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Visibility = System.Windows.Visibility;

namespace ZenreVex.PopupHudEditor
{
	public class StatsTableCellViewModel : ViewModelBase<StatsTableCell>, IFocusable<StatsTableCellViewModel>, IDropReceiver<Filter>, IDropReceiver<Badge>, IDropReceiver<ExpressionStat>, IHasDisplayOptionsViewModel, ISelectable<StatsTableCellViewModel>, IDragSource, IDropReceiver<StatsTableCellViewModel>, IHasIsDisplayOptionsHidden
	{
		/// <summary>
		/// Shared with the background, border and content view models built in SetModel, so it must
		/// be assigned before SetModel runs.
		/// </summary>
		[CompareIgnore]
		public UndoRedoManager UndoRedoManager;
		private Action<StatsTableCellViewModel> gotFocus;
		private Action<StatsTableCellViewModel> lostFocus;

		private Action<StatsTableCellViewModel> unselected;
		private Action<StatsTableCellViewModel> selected;
		private Action<StatsTableCellViewModel> displayOptionsChanged;
		private Action<StatsTableCellViewModel> isHightlightedChanged;

		/// <summary>
		/// Per-span content minimum. MinWidth is this times ColumnSpan plus horizontal padding,
		/// e.g. span 2 with padding 3+3 gives 25*2+6 = 56.
		/// </summary>
		public const double MinContentWidth = 25;
		public const double MinContentHeight = 19;

		public bool IsHightlightedUntilMouseLeave;

		private int column;
		private int row;
		private int columnSpan;
		private int rowSpan;
		private bool isFocused;
		private bool isSelected;

		private bool hasKeyboardFocus;
		private ViewModelBase content;
		private double minWidth;
		private double minHeight;
		private StatsTableViewModel parentTable;
		private Thickness padding;
		private Thickness selectionBorderThickness;
		private AlignmentDialogViewModel alignmentDialog;

		private DisplayOptionsViewModel displayOptions;
		private bool isDisplayOptionsMarkerShown;
		private bool isDisplayOptionsHidden;

		private double actualWidth;
		private double actualHeight;
		private bool isHighLighted;

		private TemplatableViewModel<CellBackground, CellBackgroundViewModel> background;
		private TemplatableViewModel<BorderOptions, BorderOptionsViewModel> border;

		private Thickness borderThickness;


		#region IFocusable<StatsTableCellViewModel> Members

		/// <summary>
		/// The explicit accessors keep handlers in the private delegate fields, so the property
		/// setters below can invoke them with ?.Invoke.
		/// </summary>
		public event Action<StatsTableCellViewModel> GotFocus
		{
			add
			{
				var handler = gotFocus;
				handler += value;
				gotFocus = handler;
			}
			remove
			{
				var handler = gotFocus;
				handler -= value;
				gotFocus = handler;
			}
		}

		public event Action<StatsTableCellViewModel> LostFocus
		{
			add
			{
				var handler = lostFocus;
				handler += value;
				lostFocus = handler;
			}
			remove
			{
				var handler = lostFocus;
				handler -= value;
				lostFocus = handler;
			}
		}

		#endregion

		public event Action<StatsTableCellViewModel> Unselected
		{
			add
			{
				var handler = unselected;
				handler += value;
				unselected = handler;
			}
			remove
			{
				var handler = unselected;
				handler -= value;
				unselected = handler;
			}
		}

		public event Action<StatsTableCellViewModel> Selected
		{
			add
			{
				var handler = selected;
				handler += value;
				selected = handler;
			}
			remove
			{
				var handler = selected;
				handler -= value;
				selected = handler;
			}
		}

		public event Action<StatsTableCellViewModel> DisplayOptionsChanged
		{
			add
			{
				var handler = displayOptionsChanged;
				handler += value;
				displayOptionsChanged = handler;
			}
			remove
			{
				var handler = displayOptionsChanged;
				handler -= value;
				displayOptionsChanged = handler;
			}
		}


		public event Action<StatsTableCellViewModel> IsHighLightedChanged
		{
			add
			{
				var handler = isHightlightedChanged;
				handler += value;
				isHightlightedChanged = handler;
			}
			remove
			{
				var handler = isHightlightedChanged;
				handler -= value;
				isHightlightedChanged = handler;
			}
		}



		/// <summary>
		/// Assigns parentTable and UndoRedoManager before SetModel, because SetModel hands the
		/// manager to the background, border and content view models. With initDialogs false, the
		/// alignment dialog and display options are created later, on first read of AlignmentDialog
		/// or DisplayOptions.
		/// </summary>
		public StatsTableCellViewModel(StatsTableViewModel parentTable, StatsTableCell model, UndoRedoManager undoRedoManager, bool initDialogs = true) : base(model, false, parentTable)
		{
			this.parentTable = parentTable;
			UndoRedoManager = undoRedoManager;
			SetModel(model);
			if (initDialogs)
			{
				InitAllignmentDialog();
				InitDisplayOptions();
			}
		}

		/// <summary>A model snapshot of the cell (what copy puts in the clipboard).</summary>
		public StatsTableCell Cell => GetModel(new StatsTableCell());

		/// <summary>
		/// A 1x2 or 2x1 cell is merged; a 1x1 cell is not.
		/// </summary>
		public bool IsMerged => ColumnSpan > 1 || RowSpan > 1;

		public bool IsMergedToPrevious => IsMerged;

		public bool IsDefault => IsEmpty();

		/// <summary>
		/// False when the cell has no parent table, or when the table's Cells list no longer holds
		/// this instance.
		/// </summary>
		public bool IsVisible => ParentTable?.Cells.Contains(this) ?? false;

		public void SetHighlighted(bool value) => IsHighLighted = value;

		/// <summary>
		/// Uses the one-cell content minimum (25 x 19), not MinWidth/MinHeight, so spans and
		/// padding do not enlarge it.
		/// </summary>
		public void SetDefaultActualSize()
		{
			ActualWidth = MinContentWidth;
			ActualHeight = MinContentHeight;
		}

		/// <summary>
		/// Takes the undo manager from the parent table and defers creating the dialogs.
		/// </summary>
		public StatsTableCellViewModel(StatsTableCell model, StatsTableViewModel parentTable) : this(parentTable, model, parentTable.UndoRedoManager, false)
		{
		}

		#region ViewModelBase<StatsTableCell> Members

		/// <summary>
		/// Replaces state without pushing undo; SetModel_Undo wraps it when undo is needed. The
		/// spans are set before Padding, so the span setters compute minimums with the old padding,
		/// and the Padding setter then recomputes both. Alignment and display options are not read
		/// here; the dialogs read them from base.Model when they are created.
		/// </summary>
		public override void SetModel(StatsTableCell model)
		{
			Column = model.Column;
			Row = model.Row;
			ColumnSpan = model.ColumnSpan;
			RowSpan = model.RowSpan;

			// A null background or border becomes a default templatable, so Background and Border
			// are non-null after every SetModel.
			Background = new TemplatableViewModel<CellBackground, CellBackgroundViewModel>(model.Background ?? new Templatable<CellBackground>(CellBackground.Default), x => new CellBackgroundViewModel(x), UndoRedoManager);
			Border = new TemplatableViewModel<BorderOptions, BorderOptionsViewModel>(model.Border ?? new Templatable<BorderOptions>(new BorderOptions()), x => new BorderOptionsViewModel(x), UndoRedoManager);

			BorderThickness = model.BorderThickness.ToThickness();
			Padding = model.Padding.ToThickness();

			// Null content becomes an empty text content, so IsEmpty reports true for such a cell.
			Content = EditorFactory.GetViewModel(model.Content ?? new TextCellContent(), UndoRedoManager, this);
			IsDisplayOptionsHidden = model.IsDisplayOptionsHidden;
		}

		/// <summary>
		/// Fills and returns the given instance. Alignment is written only when the dialog exists,
		/// so otherwise the model keeps whatever alignment it already carried. Display options come
		/// from the view model if it was created, else from base.Model.
		/// </summary>
		public override StatsTableCell GetModel(StatsTableCell model)
		{
			model.Column = Column;
			model.Row = Row;
			model.RowSpan = RowSpan;
			model.ColumnSpan = ColumnSpan;
			model.Background = Background.GetModelOrNull();
			model.Border = Border.GetModelOrNull();
			model.BorderThickness = BorderThickness.ToSerializableThickness();
			model.Padding = Padding.ToSerializableThickness();

			// The as-cast yields null when the content's model is not a ProtoObject.
			model.Content = Content.GetModelBase() as ProtoObject;

			if (alignmentDialog != null)
			{
				model.VerticalAlignment = alignmentDialog.GetVerticalAlignment();
				model.HorizontalAlignment = alignmentDialog.GetHorizontalAlignment();
			}

			model.DisplayOptions = displayOptions?.GetModel() ?? base.Model.DisplayOptions;

			// When the opportunities range is not zero-to-infinity and the filter id was not set
			// by hand, filter-container content supplies the opportunities filter id.
			if (model.DisplayOptions != null && !model.DisplayOptions.Opportunities.IsZeroToInf)
			{
				if (!model.DisplayOptions.IsOpportunityFilterIdSetManually && model.Content is IFilterContainer)
					model.DisplayOptions.OpportuniesFilterId = ((IFilterContainer)model.Content).FilterId;
			}

			// Default display options are stored as null rather than as an object.
			if (model.DisplayOptions != null && model.DisplayOptions.IsDefault())
				model.DisplayOptions = null;

			// Default content drops the display options even when they are not default.
			if (model.Content is IHasIsDefault && ((IHasIsDefault)model.Content).IsDefault())
				model.DisplayOptions = null;

			return model;
		}


		/// <summary>
		/// Preview pushes an undo entry holding the dialog's current selection, and the change
		/// event applies the alignment to the content.
		/// </summary>
		private void InitAllignmentDialog()
		{
			alignmentDialog = new AlignmentDialogViewModel(base.Model.VerticalAlignment, base.Model.HorizontalAlignment);
			alignmentDialog.PreviewAlignmentChanged += new EventHandler(Alignment_AlignmentPreviewChanged);
			alignmentDialog.AlignmentChanged += new EventHandler(Alignment_AlignmentChanged);
		}

		/// <summary>
		/// Both DisplayOptions_PreviewChanged and DisplayOptions_Changed are attached to Changed,
		/// so one change runs both in that order, and the latter sets the marker last.
		/// </summary>
		private void InitDisplayOptions()
		{
			displayOptions = new DisplayOptionsViewModel(base.Model.DisplayOptions ?? new DisplayOptions());

			displayOptions.Changed += DisplayOptions_PreviewChanged;
			displayOptions.ModelUpdated += DisplayOptions_ModelUpdated;
			displayOptions.Changed += DisplayOptions_Changed;
		}

		#endregion

		#region Properties

		public int Column
		{
			get { return column; }
			set
			{
				column = value;
				RaisePropertyChanged(nameof(Column));
			}
		}

		public int Row
		{
			get { return row; }
			set
			{
				row = value;
				RaisePropertyChanged(nameof(Row));
			}
		}

		/// <summary>
		/// Not undoable on its own; SetColumnSpan and IncrementColumnSpan push the inverse before
		/// assigning here.
		/// </summary>
		public int ColumnSpan
		{
			get
			{
				return columnSpan;
			}
			set
			{
				columnSpan = value;
				UpdateMinWidth();
				RaisePropertyChanged(nameof(ColumnSpan));
			}
		}

		public int RowSpan
		{
			get
			{
				return rowSpan;
			}
			set
			{
				rowSpan = value;
				UpdateMinHeight();
				RaisePropertyChanged(nameof(RowSpan));
			}
		}

		/// <summary>
		/// Equal values return early, so the events fire only on a real change. Gaining focus
		/// raises GotFocus, draws a 1px selection border and shows the marker for non-default
		/// options; reading DisplayOptions may create it. Losing focus clears keyboard focus before
		/// raising LostFocus, then hides the marker and border.
		/// </summary>
		public bool IsFocused
		{
			get
			{
				return isFocused;
			}
			set
			{
				if (isFocused == value)
					return;

				isFocused = value;
				RaisePropertyChanged(nameof(IsFocused));

				if (value)
				{
					gotFocus?.Invoke(this);

					SelectionBorderThickness = new Thickness(1);

					if (!DisplayOptions.GetModel().IsDefault())
						IsDisplayOptionsMarkerShown = true;
				}
				else
				{
					HasKeyboardFocus = false;
					lostFocus?.Invoke(this);

					IsDisplayOptionsMarkerShown = false;

					SelectionBorderThickness = new Thickness(0);
				}
			}
		}

		/// <summary>
		/// The value is stored first, so handlers of Selected/Unselected already see the new state.
		/// The marker is hidden only when the cell is neither selected nor focused. The nearest
		/// EditorViewModel ancestor is told on every change, including deselection.
		/// </summary>
		public bool IsSelected
		{
			get
			{
				return isSelected;
			}
			set
			{
				bool isChanged = isSelected != value;
				isSelected = value;
				if (isChanged)
				{
					if (value)
					{
						selected?.Invoke(this);
					}
					else
					{
						unselected?.Invoke(this);
					}

					if (!IsSelected && !IsFocused)
						IsDisplayOptionsMarkerShown = false;

					RaisePropertyChanged(nameof(IsSelected));

					var table = this.FindParent<EditorViewModel>();
					table?.OnItemInWorkingAreaSelected(this);
				}
			}
		}

		public bool HasKeyboardFocus
		{
			get
			{
				return hasKeyboardFocus;
			}
			set
			{
				if (hasKeyboardFocus == value)
					return;
				hasKeyboardFocus = value;
				RaisePropertyChanged(nameof(HasKeyboardFocus));
			}
		}

		public void Select()
		{
			IsSelected = true;
		}


		/// <summary>
		/// Re-parents the new content to this cell. Not undoable; SetContent records the previous
		/// content first.
		/// </summary>
		public ViewModelBase Content
		{
			get { return content; }
			set
			{
				content = value;
				if (value != null)
				{
					value.Parent = this;
				}
				RaisePropertyChanged(nameof(Content));
			}
		}

		public double MinWidth
		{
			get { return minWidth; }
			set
			{
				minWidth = value;
				RaisePropertyChanged(nameof(MinWidth));
			}
		}
		public double MinHeight
		{
			get { return minHeight; }
			set
			{
				minHeight = value;
				RaisePropertyChanged(nameof(MinHeight));
			}
		}

		public StatsTableViewModel ParentTable
		{
			get { return parentTable; }
			set
			{
				parentTable = value;
				RaisePropertyChanged(nameof(ParentTable));
			}
		}

		public Thickness Padding
		{
			get { return padding; }
			set
			{
				padding = value;
				UpdateMinSize();
				RaisePropertyChanged(nameof(Padding));
			}
		}

		public Thickness SelectionBorderThickness
		{
			get { return selectionBorderThickness; }
			set
			{
				selectionBorderThickness = value;
				RaisePropertyChanged(nameof(SelectionBorderThickness));
			}
		}

		/// <summary>
		/// Created lazily on first read, so cells built with initDialogs false still get a dialog
		/// initialized from base.Model.
		/// </summary>
		public AlignmentDialogViewModel AlignmentDialog
		{
			get
			{
				if (alignmentDialog == null)
					InitAllignmentDialog();

				return alignmentDialog;
			}
			set
			{
				alignmentDialog = value;
				RaisePropertyChanged(nameof(AlignmentDialog));
			}
		}

		/// <summary>
		/// Lazily created like AlignmentDialog; IsFocused and the handlers below read it, which can
		/// trigger creation.
		/// </summary>
		public DisplayOptionsViewModel DisplayOptions
		{
			get
			{
				if (displayOptions == null)
					InitDisplayOptions();
				return displayOptions;
			}
			set
			{
				displayOptions = value;
				RaisePropertyChanged(nameof(DisplayOptions));
			}
		}

		public bool IsDisplayOptionsHidden
		{
			get { return isDisplayOptionsHidden; }
			set
			{
				isDisplayOptionsHidden = value;
				RaisePropertyChanged(nameof(IsDisplayOptionsHidden));
			}
		}

		public bool IsDisplayOptionsMarkerShown
		{
			get { return isDisplayOptionsMarkerShown; }
			set
			{
				isDisplayOptionsMarkerShown = value;
				RaisePropertyChanged(nameof(IsDisplayOptionsMarkerShown));
			}
		}

		[UndoRedoTestIgnore]
		public double ActualWidth
		{
			get { return actualWidth; }
			set
			{
				actualWidth = value;
				RaisePropertyChanged(nameof(ActualWidth));
			}
		}

		[UndoRedoTestIgnore]
		public double ActualHeight
		{
			get { return actualHeight; }
			set
			{
				actualHeight = value;
				RaisePropertyChanged(nameof(ActualHeight));
			}
		}

		/// <summary>
		/// IsHighLightedChanged fires only when the value actually changes.
		/// </summary>
		public bool IsHighLighted
		{
			get { return isHighLighted; }
			set
			{
				if (isHighLighted == value)
					return;
				isHighLighted = value;
				RaisePropertyChanged(nameof(IsHighLighted));

				isHightlightedChanged?.Invoke(this);
			}
		}

		public TemplatableViewModel<CellBackground, CellBackgroundViewModel> Background
		{
			get { return background; }
			set
			{
				background = value;
				RaisePropertyChanged(nameof(Background));
			}
		}

		public TemplatableViewModel<BorderOptions, BorderOptionsViewModel> Border
		{
			get { return border; }
			set
			{
				border = value;
				RaisePropertyChanged(nameof(Border));
			}
		}

		public Thickness BorderThickness
		{
			get { return borderThickness; }
			set
			{
				borderThickness = value;
				RaisePropertyChanged(nameof(BorderThickness));
			}
		}


		#endregion

		/// <summary>
		/// E.g. ColumnSpan 3 with padding Left 2 and Right 2 gives 25*3+4 = 79.
		/// </summary>
		private void UpdateMinWidth()
		{
			MinWidth = MinContentWidth * ColumnSpan + padding.Left + padding.Right;
		}

		/// <summary>
		/// E.g. RowSpan 2 with padding Top 4 and Bottom 4 gives 19*2+8 = 46.
		/// </summary>
		private void UpdateMinHeight()
		{
			MinHeight = MinContentHeight * RowSpan + padding.Top + padding.Bottom;
		}

		/// <summary>
		/// Called from the Padding setter, because padding changes both dimensions.
		/// </summary>
		private void UpdateMinSize()
		{
			MinWidth = MinContentWidth * ColumnSpan + padding.Left + padding.Right;
			MinHeight = MinContentHeight * RowSpan + padding.Top + padding.Bottom;
		}

		private void Alignment_AlignmentPreviewChanged(object sender, EventArgs e)
		{
			SetAlignment_Undo();
		}

		/// <summary>
		/// Captures the dialog's selection when the preview fires; undo puts the dialog back to
		/// that pair.
		/// </summary>
		private void SetAlignment_Undo()
		{
			var verticalAlignBuf = AlignmentDialog.SelectedVerticalAlignment;
			var horizontalAlignBuf = AlignmentDialog.SelectedHorizontalAlignment;
			UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.AlignmentDialog.SetAlignment(verticalAlignBuf, horizontalAlignBuf)), this);
		}

		/// <summary>
		/// Forwards to SetAlignment, which pushes its own undo entry and affects only IHasAlignment
		/// content.
		/// </summary>
		private void Alignment_AlignmentChanged(object sender, EventArgs e)
		{
			SetAlignment(AlignmentDialog.GetHorizontalAlignment(), AlignmentDialog.GetVerticalAlignment());
		}

		/// <summary>
		/// Ignores changes raised while the display options view model is loading a model.
		/// </summary>
		private void DisplayOptions_PreviewChanged()
		{
			if (DisplayOptions.IsSettingModel)
				return;

			displayOptionsChanged?.Invoke(this);
			IsDisplayOptionsMarkerShown = !DisplayOptions.GetModel().IsDefault() && IsFocused;
		}

		private void DisplayOptions_ModelUpdated()
		{
			displayOptionsChanged?.Invoke(this);
			IsDisplayOptionsMarkerShown = !DisplayOptions.GetModel().IsDefault() && IsFocused;
		}

		/// <summary>
		/// The marker also shows for a non-focused cell that is the only selected one, e.g.
		/// selected, unfocused, SelectedCells.Count 1 and non-default options gives true.
		/// </summary>
		private void DisplayOptions_Changed()
		{
			displayOptionsChanged?.Invoke(this);
			IsDisplayOptionsMarkerShown = !DisplayOptions.GetModel().IsDefault() && (IsFocused || IsSelected && ParentTable.SelectedCells.Count == 1);
		}

		/// <summary>
		/// A 1x1 query checks whether the point lies in this cell's span. E.g. a cell at column 2
		/// with span 3 covers 2..4; querying column 5 gives 2+3-1 = 4 &lt; 5, so false. Larger
		/// queries build a Rect from column, row and spans and use OverlayedBy.
		/// </summary>
		public bool Intersects(int column, int row, int columnSpan = 1, int rowSpan = 1)
		{
			//наиболее вероятный комбинация в принципе
			if (columnSpan == 1 && rowSpan == 1)
			{
				if (this.Column > column ||
					this.Column + this.ColumnSpan - 1 < column ||
					this.Row > row ||
					this.Row + this.RowSpan - 1 < row)
					return false;
				return true;
			}

			return new Rect(column, row, columnSpan, rowSpan).OverlayedBy(new Rect(this.Column, this.Row, this.ColumnSpan, this.RowSpan));
		}

		/// <summary>
		/// The inverse is the same call with -delta. E.g. span 1 and delta 2 gives 3, and undo
		/// applies -2 to return to 1.
		/// </summary>
		public void IncrementColumnSpan(int delta = 1)
		{
			UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.IncrementColumnSpan(-delta)), this);
			ColumnSpan += delta;
		}

		public void IncrementRowSpan(int delta = 1)
		{
			UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.IncrementRowSpan(-delta)), this);
			RowSpan += delta;
		}

		/// <summary>
		/// Only the top-left Column and Row are tested, with inclusive bounds, so a spanning cell
		/// that starts inside the rectangle counts even if it extends beyond it.
		/// </summary>
		public bool IsInRectangle(int minColumn, int minRow, int maxColumn, int maxRow)
		{
			if (minColumn > Column || minRow > Row || Column > maxColumn || Row > maxRow)
				return false;

			return true;
		}

		/// <summary>
		/// Reads the field before assigning, so undo restores the exact previous span.
		/// </summary>
		public void SetColumnSpan(int columnSpan)
		{
			var oldColumnSpan = this.columnSpan;
			UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(cell => cell.SetColumnSpan(oldColumnSpan)), this);
			ColumnSpan = columnSpan;
		}

		public void SetRownSpan(int rowSpan)
		{
			var oldRowSpan = this.rowSpan;
			UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(cell => cell.SetRownSpan(oldRowSpan)), this);
			RowSpan = rowSpan;
		}


		/// <summary>
		/// Only null content or whitespace-only text counts as empty; other content types never do.
		/// </summary>
		public bool IsEmpty()
		{
			return Content == null || Content is TextCellContentViewModel && string.IsNullOrWhiteSpace((Content as TextCellContentViewModel).Text);
		}

		/// <summary>
		/// Font options and background are copies from CloneByProto. Alignment comes from the
		/// dialog if it exists, else from base.Model.
		/// </summary>
		public CellStyle GetStyle()
		{
			var style = new CellStyle();
			if (Content is IHasTemplatableFontOptionsViewModel)
				style.FontOptions = ((Content as IHasTemplatableFontOptionsViewModel).FontOptions.GetModel()).CloneByProto();
			style.VerticalAlignment = alignmentDialog?.GetVerticalAlignment() ?? base.Model.VerticalAlignment;
			style.HorizontalAlignment = alignmentDialog?.GetHorizontalAlignment() ?? base.Model.HorizontalAlignment;

			style.Background = Background.GetModel().CloneByProto();
			return style;
		}

		/// <summary>
		/// True when the content exposes font options or alignment.
		/// </summary>
		public bool HasStyle()
		{
			return Content is IHasFontOptionsViewModel || Content is IHasAlignment;
		}

		/// <summary>
		/// Snapshots the current style first, so undo reapplies it through this same method. Font
		/// options are applied only when both the style and the content have them; alignment goes
		/// through AlignmentDialog, creating it if needed.
		/// </summary>
		public void ApplyStyle(CellStyle style)
		{
			var styleBuf = GetStyle();
			UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(cell => cell.ApplyStyle(styleBuf)), this);
			if (style.FontOptions != null && Content is IHasTemplatableFontOptionsViewModel)
				((IHasTemplatableFontOptionsViewModel)Content).FontOptions.SetModel(style.FontOptions);

			AlignmentDialog.SetAlignment(style.VerticalAlignment, style.HorizontalAlignment);

			Background.SetModel(style.Background);
		}

		/// <summary>
		/// The replacement is undoable because it goes through SetContent.
		/// </summary>
		public void SetTextContent(string text)
		{
			SetContent(new TextCellContentViewModel(new TextCellContent(text), UndoRedoManager, this, true));
		}

		/// <summary>
		/// Undo restores the previous content instance, which may be null.
		/// </summary>
		public void SetContent(ViewModelBase content)
		{
			var contentBuf = Content;
			UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(cell => cell.SetContent(contentBuf)), this);
			Content = content;
			if (content != null)
				content.Parent = this;
		}

		/// <summary>
		/// Content without IHasAlignment leaves everything unchanged and pushes no undo entry.
		/// </summary>
		public void SetAlignment(System.Windows.HorizontalAlignment horizontal, System.Windows.VerticalAlignment vertical)
		{
			if (Content is IHasAlignment)
			{
				var content = ((IHasAlignment)Content);
				var horizontalBuf = content.HorizontalAlignment;
				var verticalBuf = content.VerticalAlignment;

				UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(cell => cell.SetAlignment(horizontalBuf, verticalBuf)), this, "Cell.SetAlignment");
				content.HorizontalAlignment = horizontal;
				content.VerticalAlignment = vertical;
			}
		}

		/// <summary>
		/// Each size is the larger of the cell's minimum and the actual size of its spanned columns
		/// or rows in the parent table.
		/// </summary>
		public void SetActualSizeToDefault()
		{
			ActualWidth = Math.Max(MinWidth, ParentTable.GetColumnsActualWidth(this.Column, this.ColumnSpan));
			ActualHeight = Math.Max(MinHeight, ParentTable.GetRowsActualHeight(this.Row, this.RowSpan));
		}

		/// <summary>
		/// Возвращает минимально возможные размеры для контейнера, который будет изменять размер ячейки
		/// </summary>
		public Rect GetMinResizingContainerBounds()
		{
			// The origin is the negated cell offset within the table, and the size is the first
			// column's width and first row's height. E.g. cell X 40 with column width 30 gives X
			// -40, Width 30.
			var cellBounds = ParentTable.GetCellBounds(this);
			return new Rect(-cellBounds.X, -cellBounds.Y, ParentTable.GetColumnActualWidth(Column), ParentTable.GetRowActualHeight(Row));
		}

		/// <summary>
		/// Возвращает максимально возможные размеры для контейнера, который будет изменять размер ячейки
		/// </summary>
		public Rect GetMaxResizingContainerBounds()
		{
			// X is the cell width minus its last spanned column's width, and Width reaches the
			// table's right edge. E.g. cell width 90, last column 30, table 300, cell X 40 gives X
			// 60, Width 260.
			var cellBounds = ParentTable.GetCellBounds(this);
			return new Rect(cellBounds.Width - ParentTable.GetColumnActualWidth(Column + ColumnSpan - 1), cellBounds.Height - ParentTable.GetRowActualHeight(Row + RowSpan - 1), ParentTable.ActualWidth - cellBounds.X, ParentTable.ActualHeight - cellBounds.Y);
		}

		/// <summary>
		/// The Padding setter also recomputes MinWidth and MinHeight; the undo entry is labeled
		/// "SetCellPadding".
		/// </summary>
		public void SetPadding(Thickness padding)
		{
			var paddingBuf = Padding;
			UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(cell => cell.SetPadding(paddingBuf)), this, "SetCellPadding");
			Padding = padding;
		}


		/// <summary>
		/// E.g. "2,3 : null" for a cell at column 2, row 3 without content.
		/// </summary>
		public override string ToString()
		{
			return String.Format("{0},{1} : {2}", Column, Row, Content != null ? Content.ToString() : "null");
		}

		/// <summary>
		/// Empty cells return null, so there is nothing to drag from them.
		/// </summary>
		public object GetDragData()
		{
			if (!IsEmpty())
				return this;

			return null;
		}

		/// <summary>
		/// The transaction groups the thickness and border-option undo entries.
		/// </summary>
		public void SetBorder(Thickness borderThicknes, BorderOptions customBorderOptions, Template<BorderOptions> template)
		{
			using (new UndoTransaction(UndoRedoManager))
			{
				SetBorderThickness(borderThicknes);
				Border.SetValuesUndoable(customBorderOptions, template);
			}
		}

		public void SetBorderThickness(Thickness borderThickness)
		{
			var borderThicknessBuf = this.BorderThickness;
			UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.SetBorderThickness(borderThicknessBuf)), this);
			BorderThickness = borderThickness;
		}

		/// <summary>
		/// Builds a thickness from which sides are currently nonzero and multiplies it by
		/// EdgeValue. It is assigned directly, with no undo entry.
		/// </summary>
		public void UpdateBorder(BorderOptions borderOptions)
		{
			BorderThickness = ThicknessHelper.Create(BorderThickness.Left > 0, BorderThickness.Top > 0, BorderThickness.Right > 0, BorderThickness.Bottom > 0).Multiply(borderOptions.EdgeValue);
		}

		public bool ContainsMultiEntity()
		{
			return Content is IMultiEntityContainer;
		}

		/// <summary>
		/// Returns 0 when the content is not a filter container.
		/// </summary>
		public int GetFilterId()
		{
			if (Content is IMultiEntityContainer<Filter>)
				return ((IMultiEntityContainer<Filter>)Content).EntityId;

			return 0;
		}

		/// <summary>
		/// Snapshots the current model; undo calls plain SetModel with that snapshot.
		/// </summary>
		private void SetModel_Undo(StatsTableCell model)
		{
			var modelBuf = base.GetModel().CloneByProto();
			UndoRedoManager.Push(new UndoRedoOperation<StatsTableCellViewModel>(x => x.SetModel(modelBuf)), this, "StatsTableCell.SetModelUndoable");
			SetModel(model);
		}

		/// <summary>
		/// Same test as IsMerged.
		/// </summary>
		public bool IsWide()
		{
			return ColumnSpan > 1 || RowSpan > 1;
		}

		#region IDropReceiver<Filter> Members

		public bool OnDragOver(Filter filter)
		{
			return OnMultiEntityDragOver(filter);
		}

		public bool OnDragOver(Badge badge)
		{
			return OnMultiEntityDragOver(badge);
		}

		public bool OnDragOver(ExpressionStat expressionStat)
		{
			return OnMultiEntityDragOver(expressionStat);
		}

		/// <summary>
		/// Highlights this cell after clearing others. It accepts only a different cell with equal
		/// spans, e.g. a 2x1 dragged over a 1x1 is highlighted but refused.
		/// </summary>
		public bool OnDragOver(StatsTableCellViewModel cell)
		{
			if (IsHighLighted == false)
			{
				ParentTable.UnhighlightAllCells();
				IsHighLighted = true;
			}

			if (cell != this && cell.ColumnSpan == this.ColumnSpan && cell.RowSpan == this.RowSpan)
				return true;

			return false;
		}

		/// <summary>
		/// Every multi-entity drop is accepted; only the highlight changes.
		/// </summary>
		public bool OnMultiEntityDragOver(MultiEntity entity)
		{
			if (IsHighLighted == false)
			{
				ParentTable.UnhighlightAllCells();
			}

			IsHighLighted = true;

			return true;
		}

		/// <summary>
		/// Each Receive clears the drop highlight before replacing the content through undoable
		/// SetContent.
		/// </summary>
		public void Receive(Badge badge)
		{
			IsHighLighted = false;
			SetContent(new BadgeCellContentViewModel(new BadgeCellContent(badge), true, this));
		}

		public void Receive(ExpressionStat expressionStat)
		{
			IsHighLighted = false;
			SetContent(new ExpressionStatCellContentViewModel(new StatCellContent<ExpressionStat>(expressionStat), UndoRedoManager, this));
		}

		public void Receive(Filter filter)
		{
			IsHighLighted = false;
			SetContent(new FilterCellContentViewModel(new StatCellContent<Filter>(filter), UndoRedoManager, this));
		}

		/// <summary>
		/// Copies the dragged cell's model but keeps this cell's Column and Row, then applies it
		/// undoably.
		/// </summary>
		public void Receive(StatsTableCellViewModel cell)
		{
			IsHighLighted = false;

			var viewModel = cell.GetModel().CloneByProto();
			viewModel.Column = this.Column;
			viewModel.Row = this.Row;
			SetModel_Undo(viewModel);
		}

		#endregion
	}
}
