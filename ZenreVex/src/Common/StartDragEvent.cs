/*
 * Attached behavior that turns a mouse press followed by movement past the system drag thresholds
 * into DragInitiated and PreviewDragInitiated routed events. Setting Enabled wires mouse handlers
 * for the left or the right button, chosen by DragByRightMouse. Button-down previews record the
 * start position and arm a flag, mouse-move handlers check the flag and distance before raising,
 * and button-up previews disarm the flag. IsBlocked on the element under the pointer, or on an
 * ancestor between it and the enabled element, suppresses the event. The start position and flags
 * are static, so every enabled element shares them.
 */
using System.Windows;
using System.Windows.Input;
using Common;
namespace ZenreVex.Common
{
	public class StartDragEvent
	{
		#region Поля

		public static readonly RoutedEvent DragInitiatedEvent =
			 EventManager.RegisterRoutedEvent("DragInitiated", RoutingStrategy.Bubble, typeof(MouseEventArgs), typeof(StartDragEvent));

		/// <summary>
		/// Raised from PreviewMouseMove, so for the same move it fires before DragInitiated,
		/// although it is registered as bubbling as well.
		/// </summary>
		public static readonly RoutedEvent PreviewDragInitiatedEvent =
			 EventManager.RegisterRoutedEvent("PreviewDragInitiated", RoutingStrategy.Bubble, typeof(MouseEventArgs), typeof(StartDragEvent));

		/// <summary>
		/// Checked on the pointer's source element and its ancestors up to the enabled element, and
		/// true there stops the drag.
		/// </summary>
		public static readonly DependencyProperty IsBlockedProperty
			= DependencyProperty.RegisterAttached("IsBlocked", typeof(bool), typeof(StartDragEvent), new PropertyMetadata(false));

		public static readonly DependencyProperty EnabledProperty
			= DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(StartDragEvent), new PropertyMetadata(false, EnableProperyChange));

		public static readonly DependencyProperty DragByRightMouseProperty
			= DependencyProperty.RegisterAttached("DragByRightMouse", typeof(bool), typeof(StartDragEvent), new PropertyMetadata(false));

		/// <summary>
		/// Overwritten by every button-down on any enabled element and compared against on each
		/// move.
		/// </summary>
		private static Point startPosition;
		private static bool leftButtonClicked;
		private static bool rightButtonClicked;

		#endregion

		#region Методы

		/// <summary>
		/// A target that is not a UIElement is ignored without error.
		/// </summary>
		public static void AddDragInitiatedHandler(DependencyObject d, RoutedEventHandler handler)
		{
			var uie = d as UIElement;

			if (uie != null)
			{
				uie.AddHandler(DragInitiatedEvent, handler);
			}

		}

		public static void AddPreviewDragInitiatedHandler(DependencyObject d, RoutedEventHandler handler)
		{
			var uie = d as UIElement;

			if (uie != null)
			{
				uie.AddHandler(PreviewDragInitiatedEvent, handler);
			}

		}

		public static bool GetIsBlocked(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsBlockedProperty);
		}

		public static void SetIsBlocked(DependencyObject obj, bool value)
		{
			obj.SetValue(IsBlockedProperty, value);
		}

		public static void RemoveDragInitiatedrHandler(DependencyObject d, RoutedEventHandler handler)
		{
			var uie = d as UIElement;

			if (uie != null)
			{
				uie.RemoveHandler(DragInitiatedEvent, handler);
			}
		}

		public static bool GetEnabled(DependencyObject obj)
		{
			return (bool)obj.GetValue(EnabledProperty);
		}

		public static void SetEnabled(DependencyObject obj, bool value)
		{
			obj.SetValue(EnabledProperty, value);
		}

		public static bool GetDragByRightMouse(DependencyObject obj)
		{
			return (bool)obj.GetValue(DragByRightMouseProperty);
		}

		public static void SetDragByRightMouse(DependencyObject obj, bool value)
		{
			obj.SetValue(DragByRightMouseProperty, value);
		}

		/// <summary>
		/// Handlers are attached on Loaded, so DragByRightMouse is read then and a later change is
		/// ignored; each Loaded, or enabling a loaded element, replaces the handlers, and none are
		/// attached while disabled.
		/// </summary>
		private static void EnableProperyChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var el = d as FrameworkElement;
			if (!(bool)e.NewValue)
				DetachHandlers(el);
			else if (el.IsLoaded)
				AttachHandlers(el);
			// Removing before adding keeps exactly one Loaded subscription however often Enabled
			// is toggled, and the subscription stays after disabling.
			el.Loaded -= OnElementLoaded;
			el.Loaded += OnElementLoaded;
		}

		private static void OnElementLoaded(object sender, RoutedEventArgs e) => AttachHandlers((FrameworkElement)sender);

		private static void AttachHandlers(FrameworkElement el)
		{
			// Detaching first prevents duplicate subscriptions when Loaded fires again on an
			// element that is already wired.
			DetachHandlers(el);
			// Needed because the Loaded handler stays attached after Enabled turns false.
			if (!GetEnabled(el))
				return;
			el.MouseMove += (EmitDragInitiated);
			el.PreviewMouseMove += (EmitPreviewDragInitiated);
			if (GetDragByRightMouse(el))
			{
				el.MouseRightButtonDown += DragStartByRightMouse;
				el.PreviewMouseRightButtonDown += DragStartPreviewByRightMouse;
				el.PreviewMouseRightButtonUp += ClearRightMouseButtonClickFlagHandler;
			}
			else
			{
				el.MouseLeftButtonDown += DragStart;
				el.PreviewMouseLeftButtonDown += DragStartPreview;
				el.PreviewMouseLeftButtonUp += ClearLeftMouseButtonClickFlagHandler;
			}
		}

		private static void DetachHandlers(FrameworkElement el)
		{
			el.MouseMove -= EmitDragInitiated;
			el.PreviewMouseMove -= EmitPreviewDragInitiated;
			el.MouseRightButtonDown -= DragStartByRightMouse;
			el.PreviewMouseRightButtonDown -= DragStartPreviewByRightMouse;
			el.PreviewMouseRightButtonUp -= ClearRightMouseButtonClickFlagHandler;
			el.MouseLeftButtonDown -= DragStart;
			el.PreviewMouseLeftButtonDown -= DragStartPreview;
			el.PreviewMouseLeftButtonUp -= ClearLeftMouseButtonClickFlagHandler;
		}

		private static bool StartDragValidation(object sender, MouseEventArgs e)
		{
			// Passing null measures from the root element, so start and current points share one
			// coordinate space.
			var currentPosition = e.GetPosition(null);
			var moveDistance = startPosition - currentPosition;

			// Example: with a start of (100,100), a move to (103,105) and thresholds of 4, the X
			// change of 3 fails but the Y change of 5 passes, so the distance test succeeds.
			if (((GetDragByRightMouse((DependencyObject)sender)
						&& e.RightButton == MouseButtonState.Pressed
						&& rightButtonClicked)
				|| (e.LeftButton == MouseButtonState.Pressed
					&& leftButtonClicked))
				&& (System.Math.Abs(moveDistance.X) > SystemParameters.MinimumHorizontalDragDistance || System.Math.Abs(moveDistance.Y) > SystemParameters.MinimumVerticalDragDistance))
			{
				// A block on the exact source element is checked before the ancestors.
				if (GetIsBlocked((DependencyObject)e.OriginalSource))
					return false;
				if (e.OriginalSource != sender && e.OriginalSource is UIElement)
				{
					// Searches upward for the nearest element that is blocked or is the sender,
					// and a null result or the sender means nothing blocked lies between.
					var chain = e.OriginalSource.Cast<UIElement>().FindParent(x => GetIsBlocked(x) || Equals(x, sender));
					if (chain == null || Equals(chain, sender))
						return true;
					return GetIsBlocked(chain) == false;
				}
			}
			else
			{
				return false;
			}

			// Reached when the source is the sender itself or not a UIElement, after the button
			// and distance checks have passed.
			return true;
		}

		private static void DragStartPreview(object sender, MouseButtonEventArgs e)
		{
			startPosition = e.GetPosition(null);
			// Set in the preview phase so the press is recorded even if a child handles the
			// bubbling button-down.
			leftButtonClicked = true;
		}

		private static void DragStart(object sender, MouseButtonEventArgs e)
		{
			// The bubbling handler only refreshes the position, and only the preview handler arms
			// the flag.
			startPosition = e.GetPosition(null);
		}

		private static void EmitPreviewDragInitiated(object sender, MouseEventArgs e)
		{
			// The flag is not cleared when the event is raised, so each further move past the
			// threshold while the button is held raises it again.
			if (StartDragValidation(sender, e))
			{
				sender.Cast<UIElement>().RaiseEvent(new RoutedEventArgs(PreviewDragInitiatedEvent, sender));
			}
		}

		private static void EmitDragInitiated(object sender, MouseEventArgs e)
		{
			if (StartDragValidation(sender, e))
			{
				sender.Cast<UIElement>().RaiseEvent(new RoutedEventArgs(DragInitiatedEvent, sender));
			}
		}

		private static void ClearLeftMouseButtonClickFlagHandler(object sender, MouseButtonEventArgs e)
		{
			// Disarms on release so that later moves without a press do not start a drag.
			leftButtonClicked = false;
		}

		private static void ClearRightMouseButtonClickFlagHandler(object sender, MouseButtonEventArgs e)
		{
			rightButtonClicked = false;
		}

		private static void DragStartPreviewByRightMouse(object sender, MouseButtonEventArgs e)
		{
			startPosition = e.GetPosition(null);
			// Armed in the preview phase, the same as the left-button path.
			rightButtonClicked = true;
		}

		private static void DragStartByRightMouse(object sender, MouseButtonEventArgs e)
		{
			startPosition = e.GetPosition(null);
		}

		#endregion
	}
}
