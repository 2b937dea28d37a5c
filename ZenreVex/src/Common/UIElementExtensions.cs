/*
 * Wraps an element in a new container: a dark-styled, vertically scrolling viewer, a rounded
 * clipping border, or an expander with a white left-side arrow.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MaterialDalronexDesign;


namespace ZenreVex.Common
{
	public static class UIElementExtensions
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ScrollViewer PackedIntoDarkScrollViewer(this UIElement el, bool focusable = false)
		{
			// FindResource throws if ScrollViewerDarkStyle is not found in the application
			// resources; horizontal scrolling keeps the ScrollViewer default.
			return new ScrollViewer
			{
				VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
				Style = (Style)Application.Current.FindResource("ScrollViewerDarkStyle"),
				Focusable = focusable,
				Content = el
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ClippingBorder PackIntoClippingBorder(this UIElement el, double cornerRadius = 3)
		{
			return new ClippingBorder
			{
				Child = el,
				CornerRadius = new CornerRadius(5)
			};
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static MaterialExpander PackedIntoExpander(this UIElement el, string header = null)
		{
			// A null header leaves the expander without header content.
			return new MaterialExpander
			{
				Content = el,
				Header = header,
				ArrowDock = Dock.Left,
				ExpanderArrowBrush = Brushes.White,
				Foreground = Brushes.White
			};
		}
	}
}
