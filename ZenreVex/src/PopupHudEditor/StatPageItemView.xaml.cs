/*
 * Forwards Thumb drag gestures on this item to a drag observer, taken from the DragObserver
 * property or else from the DataContext. A drag runs DragStarted, then throttled DragDelta calls,
 * then DragCompleted. The start and end handlers raise and restore the parent's z-index and the
 * drag shadow, so they work as a pair. Hovering a thumb swaps the visibility of the selection
 * border and the thumbs.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Common;
using ZenreVex.Common;

namespace ZenreVex.PopupHudEditor
{
	/// <summary>
	/// Interaction logic for StatPageItemView.xaml
	/// </summary>
	public partial class StatPageItemView : UserControl
	{
		#region Properties

		/// <summary>
		/// Time of the last forwarded delta. Its default value, DateTime.MinValue, lets the very
		/// first delta through.
		/// </summary>
		private DateTime deviationsStopwatch;

		public static readonly DependencyProperty IsMouseOverThumbProperty = DependencyProperty.Register(nameof(IsMouseOverThumb), typeof(bool), typeof(StatPageItemView), new PropertyMetadata(false));
		public bool IsMouseOverThumb
		{
			get => (bool)GetValue(IsMouseOverThumbProperty);
			set => SetValue(IsMouseOverThumbProperty, value);
		}

		public static readonly DependencyProperty DragObserverProperty = DependencyProperty.Register(nameof(DragObserver), typeof(IDragObserverViewModel), typeof(StatPageItemView), new PropertyMetadata(null));
		public IDragObserverViewModel DragObserver
		{
			get => (IDragObserverViewModel)GetValue(DragObserverProperty);
			set => SetValue(DragObserverProperty, value);
		}

		#endregion

		#region Constructor & destructor

		public StatPageItemView()
		{
			InitializeComponent();
		}

		#endregion

		#region Private methods

		private IDragObserverViewModel getDragObserver()
		{
			// An explicitly set DragObserver takes precedence over the DataContext.
			return DragObserver != null ? DragObserver : DataContext as IDragObserverViewModel;
		}

		#endregion

		#region Event handlers

		private void Thumb_DragStarted(object sender, DragStartedEventArgs e)
		{
			var parent = VisualTreeHelper.GetParent(this) as UIElement;
			if (parent != null)
			{
				// Draws the item's container above its siblings while it is dragged. DragCompleted
				// sets it back to 0.
				Panel.SetZIndex(parent, 1);
			}

			if (Effect == null)
			{
				// FindResource searches upward from the thumb and throws if no DraggingShadow
				// resource is found.
				Effect = (Effect)(sender as Thumb).FindResource("DraggingShadow");
			}

			getDragObserver().OnDragStarted(ActualWidth, ActualHeight);
		}

		private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
		{
			// Deltas arriving under 50 ms after the last forwarded one are dropped, not
			// accumulated. With events at 0, 30 and 55 ms, only those at 0 and 55 ms reach the
			// observer.
			if ((DateTime.Now - deviationsStopwatch).TotalMilliseconds < 50) // throtling
				return;

			deviationsStopwatch = DateTime.Now;

			getDragObserver().OnDragDelta(e.HorizontalChange.RoundDeviation(),
									 e.VerticalChange.RoundDeviation(),
									 (sender as Thumb).HorizontalAlignment,
									 (sender as Thumb).VerticalAlignment);
		}

		private void Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
		{
			var parent = VisualTreeHelper.GetParent(this) as UIElement;
			if (parent != null)
			{
				Panel.SetZIndex(parent, 0);
			}

			// Clears the effect even if it was set before the drag began.
			Effect = null;

			getDragObserver().OnDragCompleted();
		}

		private void Thumb_MouseEnter(object sender, MouseEventArgs e)
		{
			SelectionBorder.Opacity = 1;

			// Hides every Thumb directly inside RootGrid while the pointer is over one. MouseLeave
			// restores them.
			foreach (var item in RootGrid.Children.OfType<Thumb>())
				item.Opacity = 0;
		}

		private void Thumb_MouseLeave(object sender, MouseEventArgs e)
		{
			SelectionBorder.Opacity = 0;

			foreach (var item in RootGrid.Children.OfType<Thumb>())
				item.Opacity = 1;
		}

		#endregion
	}
}
