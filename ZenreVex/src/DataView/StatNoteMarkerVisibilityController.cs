using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Shows the stat note marker in the top right corner of a stat cell while the player has notes on its filter.
	/// </summary>
	public class StatNoteMarkerVisibilityController
	{
		public static readonly DependencyProperty StatNoteMarkerVisibilityControllerProperty = DependencyProperty.RegisterAttached(
			"StatNoteMarkerVisibilityController", typeof(StatNoteMarkerVisibilityController), typeof(StatNoteMarkerVisibilityController),
			new PropertyMetadata(null, (d, e) =>
			{
				(e.OldValue as StatNoteMarkerVisibilityController)?.Detach();
				(e.NewValue as StatNoteMarkerVisibilityController)?.Attach();
			}));

		public static void SetStatNoteMarkerVisibilityController(TextBlock tb, StatNoteMarkerVisibilityController value) => tb.SetValue(StatNoteMarkerVisibilityControllerProperty, value);

		public static StatNoteMarkerVisibilityController GetStatNoteMarkerVisibilityController(TextBlock tb) => (StatNoteMarkerVisibilityController)tb.GetValue(StatNoteMarkerVisibilityControllerProperty);

		private readonly TextBlock tb;
		private readonly MarkerAdorner adorner;

		public StatNoteMarkerVisibilityController(TextBlock tb, StatisticsViewData data, int filterId,
			int activePopupIndex, int dataViewGroupIndex, int rowIndex, int colIndex)
		{
			this.tb = tb;
			// The marker logical keeps the visibility in step with NotesOnStatSaved afterwards.
			FrameworkElement marker = new StatNoteMarkerViewLogical { Player = data.Player, FilterId = filterId }.GetRootView();
			marker.Visibility = data.FilterIdsWithNotes?.Contains(filterId) == true ? Visibility.Visible : Visibility.Collapsed;
			adorner = new MarkerAdorner(tb, marker);
		}

		private void Attach()
		{
			if (tb.IsLoaded) AddAdorner();
			else tb.Loaded += OnLoaded;
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			tb.Loaded -= OnLoaded;
			AddAdorner();
		}

		private void AddAdorner() => AdornerLayer.GetAdornerLayer(tb)?.Add(adorner);

		private void Detach()
		{
			tb.Loaded -= OnLoaded;
			AdornerLayer.GetAdornerLayer(tb)?.Remove(adorner);
		}

		private class MarkerAdorner : Adorner
		{
			private readonly FrameworkElement marker;

			public MarkerAdorner(UIElement element, FrameworkElement marker) : base(element)
			{
				this.marker = marker;
				IsHitTestVisible = false;
				AddVisualChild(marker);
			}

			protected override int VisualChildrenCount => 1;

			protected override Visual GetVisualChild(int index) => marker;

			protected override Size MeasureOverride(Size constraint)
			{
				marker.Measure(constraint);
				return AdornedElement.RenderSize;
			}

			protected override Size ArrangeOverride(Size finalSize)
			{
				marker.Arrange(new Rect(AdornedElement.RenderSize.Width - marker.DesiredSize.Width, 0, marker.DesiredSize.Width, marker.DesiredSize.Height));
				return finalSize;
			}
		}
	}
}
