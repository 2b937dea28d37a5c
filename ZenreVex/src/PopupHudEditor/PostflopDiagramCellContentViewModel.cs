/*
 * View model for one postflop diagram cell that mirrors the model's filter id and display flags,
 * copying them in with SetModel and out with GetModel, and raising a property change for each.
 * Changes to the filter and to the parent cell first push an undo operation that holds the
 * previous value. Resizing runs as OnDragStarted, then any number of OnDragDelta calls, then
 * OnDragCompleted. Each delta clamps ResizingContainerBounds against the parent cell's limits and
 * derives ContainerMargin from it. Dropping a filter, or a cell whose content is a multi-filter
 * container, sets the filter through SetFilter.
 */
using System;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using System.Runtime.CompilerServices;

namespace ZenreVex.PopupHudEditor
{
	public class PostflopDiagramCellContentViewModel : ViewModelBase<PostflopDiagramCellContent>, IDragObserverViewModel, IResizableCellContent, IFilterContainer, IDropReceiver<Filter>, IDropReceiver<StatsTableCellViewModel>
	{
		private readonly UndoRedoManager m_undoRedoManager;
		private StatsTableCellViewModel m_parentCell;
		/// <summary>
		/// Created in the constructor with this view model as its CellContent; the three drag
		/// handlers forward to it.
		/// </summary>
		private readonly IDragObserver m_dragObserver;

		private int m_filterId;
		private Thickness m_containerMargin;
		private RectViewModel m_resizingContainerBounds;
		private RectViewModel m_highlightingRectBounds;

		private bool m_isVertical;
		private bool m_showPercents;
		private bool m_showHandsCount;
		private bool m_showWeakHandPercent;
		private bool m_indicatorsHasEqualSizes;
		private bool m_divideValuesByWtsd;

		private string m_filterName;

		public PostflopDiagramCellContentViewModel(PostflopDiagramCellContent model, StatsTableCellViewModel parentCell, UndoRedoManager undoRedoManager, bool setModel) : base(model, setModel, parentCell)
		{
			m_parentCell = parentCell;
			m_undoRedoManager = undoRedoManager;
			m_dragObserver = new ResizableCellContentController { CellContent = this };
			m_resizingContainerBounds = new RectViewModel(Rect.Empty);
			m_highlightingRectBounds = new RectViewModel(Rect.Empty);
			// When setModel is false, the model is applied here, after the drag observer and both
			// rect view models have been created.
			if (!setModel)
				SetModel(model);
		}

		public StatsTableCellViewModel ParentCell
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => m_parentCell;
			[MethodImpl(MethodImplOptions.NoInlining)] set => m_parentCell = value;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetModel(PostflopDiagramCellContent model)
		{
			// The FilterId setter also looks up the filter and sets FilterName, so the name needs
			// no separate copy.
			FilterId = model.FilterId;
			IsVertical = model.IsVertical;
			// ShowPercents and ShowHandsCount exclude each other. If the model has both true, the
			// second assignment wins: ShowHandsCount becomes true and clears ShowPercents.
			ShowPercents = model.ShowPercents;
			ShowHandsCount = model.ShowHandsCount;
			ShowWeakHandsPercent = model.ShowWeakHandsPercent;
			IndicatorsHasEqualSizes = model.IndicatorsHasEqualSizes;
			DivideValuesByWtsd = model.DivideValuesByWtsd;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override PostflopDiagramCellContent GetModel(PostflopDiagramCellContent model)
		{
			model.FilterId = FilterId;
			model.IsVertical = IsVertical;
			model.ShowPercents = ShowPercents;
			model.ShowHandsCount = ShowHandsCount;
			model.ShowWeakHandsPercent = ShowWeakHandsPercent;
			model.IndicatorsHasEqualSizes = IndicatorsHasEqualSizes;
			model.DivideValuesByWtsd = DivideValuesByWtsd;

			return model;
		}

		public int FilterId
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => m_filterId;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_filterId = value;
				// If the lookup yields null, FilterName becomes null, but the id is kept as given.
				var filter = value.GetEntity<Filter>();
				FilterName = filter?.Name;
				RaisePropertyChanged(nameof(FilterId));
			}
		}

		[CompareIgnore]
		public Thickness ContainerMargin
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => m_containerMargin;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_containerMargin = value;
				RaisePropertyChanged(nameof(ContainerMargin));
			}
		}

		[CompareIgnore]
		public RectViewModel ResizingContainerBounds
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => m_resizingContainerBounds;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_resizingContainerBounds = value;
				RaisePropertyChanged(nameof(ResizingContainerBounds));
			}
		}

		[CompareIgnore]
		public RectViewModel HighlightingRectBounds
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => m_highlightingRectBounds;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_highlightingRectBounds = value;
				RaisePropertyChanged(nameof(HighlightingRectBounds));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetParentCell(StatsTableCellViewModel cell)
		{
			// The old parent is captured before reassignment, so the pushed operation restores it
			// by calling SetParentCell again.
			var parentCellBuf = ParentCell;
			m_undoRedoManager.Push(new UndoRedoOperation<PostflopDiagramCellContentViewModel>(x => x.SetParentCell(parentCellBuf)), this, "");

			ParentCell = cell;
		}

		public bool IsVertical
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => m_isVertical;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_isVertical = value;
				RaisePropertyChanged(nameof(IsVertical));
			}
		}

		public bool ShowPercents
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => m_showPercents;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_showPercents = value;
				// Only a true value clears the other flag. Because assigning false does not
				// recurse, the two setters cannot call each other endlessly.
				if (value)
					ShowHandsCount = false;
				RaisePropertyChanged(nameof(ShowPercents));
			}
		}

		public bool ShowHandsCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => m_showHandsCount;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_showHandsCount = value;
				if (value)
					ShowPercents = false;
				RaisePropertyChanged(nameof(ShowHandsCount));
			}
		}

		public bool ShowWeakHandsPercent
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => m_showWeakHandPercent;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_showWeakHandPercent = value;
				RaisePropertyChanged(nameof(ShowWeakHandsPercent));
			}
		}

		public bool IndicatorsHasEqualSizes
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => m_indicatorsHasEqualSizes;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_indicatorsHasEqualSizes = value;
				RaisePropertyChanged(nameof(IndicatorsHasEqualSizes));
			}
		}

		public bool DivideValuesByWtsd
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => m_divideValuesByWtsd;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_divideValuesByWtsd = value;
				RaisePropertyChanged(nameof(DivideValuesByWtsd));
			}
		}

		public string FilterName
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => m_filterName;
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				m_filterName = value;
				RaisePropertyChanged(nameof(FilterName));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnDragStarted(double actualWidth, double actualHeight)
		{
			m_dragObserver.OnDragStarted();
			// Resizing restarts from the element's current size at origin (0, 0), with no margin.
			ContainerMargin = new Thickness();
			ResizingContainerBounds = new RectViewModel(new Rect(0, 0, actualWidth, actualHeight));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnDragCompleted()
		{
			using (new UndoTransaction(m_undoRedoManager, "PostlopDiagram.OnDragCompleted"))
			{
				m_dragObserver.OnDragCompleted();
				ContainerMargin = new Thickness();
				HighlightingRectBounds = new RectViewModel(new Rect());
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnDragDelta(double shiftX, double shiftY, HorizontalAlignment thumbHorizontalAlignment, VerticalAlignment thumbVerticalAlightment)
		{
			// A drag is ignored when either thumb alignment is Stretch.
			if (thumbHorizontalAlignment == HorizontalAlignment.Stretch || thumbVerticalAlightment == VerticalAlignment.Stretch)
				return;

			var delta = ResizingHelper.GetShiftDeltaSize(shiftX, shiftY, thumbHorizontalAlignment, thumbVerticalAlightment);
			var cellMinBounds = ParentCell.GetMinResizingContainerBounds();
			var cellMaxBounds = ParentCell.GetMaxResizingContainerBounds();

			// Width and height are floored at 0 before clamping, so a drag past the opposite edge
			// cannot produce a negative size.
			var result = new Rect(
				ResizingContainerBounds.X + delta.X,
				ResizingContainerBounds.Y + delta.Y,
				Math.Max(0, ResizingContainerBounds.Width + delta.Width),
				Math.Max(0, ResizingContainerBounds.Height + delta.Height));

			// Each component is clamped on its own to the range from the parent's min to its max.
			// For example, with min width 20 and max 100, a width of 130 becomes 100. If min
			// exceeds max, the max wins.
			ResizingContainerBounds = new RectViewModel(new Rect(
				Math.Min(cellMaxBounds.X, Math.Max(cellMinBounds.X, result.X)),
				Math.Min(cellMaxBounds.Y, Math.Max(cellMinBounds.Y, result.Y)),
				Math.Min(cellMaxBounds.Width, Math.Max(cellMinBounds.Width, result.Width)),
				Math.Min(cellMaxBounds.Height, Math.Max(cellMinBounds.Height, result.Height))));

			// Left and top are the bounds' offset. Right and bottom are what remains of the
			// parent's actual size. For example, a parent 200 wide with X 30 and width 100 gives a
			// right margin of 70.
			ContainerMargin = new Thickness(
				ResizingContainerBounds.X,
				ResizingContainerBounds.Y,
				-ResizingContainerBounds.X - ResizingContainerBounds.Width + ParentCell.ActualWidth,
				-ResizingContainerBounds.Y - ResizingContainerBounds.Height + ParentCell.ActualHeight);

			m_dragObserver.OnDragDelta();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetFilter(Filter filter)
		{
			// для undo 
			var filterIdBuf = FilterId;
			// The undo captures the old id and resolves it to a Filter only when the undo runs.
			m_undoRedoManager.Push(new UndoRedoOperation<PostflopDiagramCellContentViewModel>(x => x.SetFilter(filterIdBuf.GetEntity<Filter>())), this, "PostflopDiagram.SetFilter");
			// A null filter is stored as id 0.
			FilterId = filter?.Id ?? 0;

			// This overwrites the name the FilterId setter looked up with the passed filter's own
			// name, or null.
			FilterName = filter?.Name;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool OnDragOver(Filter obj)
		{
			// Each drag-over clears highlighting on every cell of the parent table before
			// deciding. Filters are always accepted.
			ParentCell.ParentTable.UnhighlightAllCells();
			return true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Receive(Filter filter)
		{
			SetFilter(filter);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool OnDragOver(StatsTableCellViewModel cell)
		{
			ParentCell.ParentTable.UnhighlightAllCells();
			// A dragged cell is accepted only when its content is an
			// IMultiEntityContainer<Filter>.
			return cell.Content is IMultiEntityContainer<Filter>;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Receive(StatsTableCellViewModel cell)
		{
			// The filter taken from the dropped cell is its filter id resolved to an entity, and
			// it goes through the same undoable path as a dropped filter.
			SetFilter(cell.GetFilterId().GetEntity<Filter>());
		}
	}
}
