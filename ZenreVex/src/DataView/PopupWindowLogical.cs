/*
 * Wraps one logical child in a borderless, transparent window that sizes to its content, with
 * moving, monitor fitting and click-to-close set through helper attached properties. The child
 * gets a margin and a drop shadow and becomes the window's content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Common;

namespace ZenreVex.DataView
{

	public class PopupWindowLogical : FrameworkElementLogical
	{
		public bool PinOnMoved;

		public PopupWindowLogical(FrameworkElementLogical child)
		{
			AddLogicalChild(child);
		}

		public override FrameworkElement GetRootView()
		{
			var wnd = new Window {AllowsTransparency = true, WindowStyle = WindowStyle.None, Background = Brushes.Transparent, SizeToContent = SizeToContent.WidthAndHeight, SnapsToDevicePixels = true};
			MovingHelper.SetEnabled(wnd, true);
			MovingHelper.SetMoveByLeftMouse(wnd, true);
			MovingHelper.SetContainerType(wnd, MovingHelper.ContainerTypes.Popup);
			WindowPositionHelper.SetAdjustPositionToFitMonitor(wnd, true);
			// PinOnMoved is read when the window is built, so changing it later does not affect an
			// existing window; with it set, every Moved event marks the window pinned.
			if (PinOnMoved)
			{
				MovingHelper.AddMovedHandler(wnd, (sender, args) => { ZenreVex.Common.PinableWindowHelper.SetIsPinned(wnd, true); });
			}
			MovingHelper.ToMoveByRightMouse(wnd);

			WindowAttachedProperties.ToCloseOnRightClick(wnd);
			WindowAttachedProperties.ToCloseOnLeftClick(wnd);
			return wnd;
		}

		/// <summary>
		/// rootView must be the Window returned by GetRootView; with any other element the cast
		/// yields null and the assignment throws.
		/// </summary>
		public override void AddChild(FrameworkElement rootView, FrameworkElement child)
		{
			// The 20-unit margin leaves room inside the size-to-content window for the shadow,
			// whose blur of 15 plus depth of 4 reaches 19 units; without the margin the shadow
			// would be cut at the window edge.
			child.Margin = new Thickness(20);
			// Semi-transparent black shadow, and a direction of 270 casts it downward.
			child.Effect = new DropShadowEffect {Color = (Color) ColorConverter.ConvertFromString("#7F000000"), Direction = 270, BlurRadius = 15, ShadowDepth = 4};
			child.HorizontalAlignment = HorizontalAlignment.Left;
			(rootView as Window).Content = child;
			child.VerticalAlignment = VerticalAlignment.Top;
		}
	}
}
