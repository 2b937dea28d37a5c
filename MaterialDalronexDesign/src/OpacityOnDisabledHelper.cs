/*
 * Provides an attached flag that enables or disables a UIElement when it changes. It also dims the
 * element to 0.3 opacity while disabled and restores full opacity when the element is re-enabled.
 */
using System.Runtime.CompilerServices;
namespace MaterialDalronexDesign{
using System.Windows;
using System.Windows.Controls;
public class OpacityOnDisabledHelper
{
static OpacityOnDisabledHelper()
		{
			// The default is true, and the callback fires only on a change, so an element that
			// never sets the flag keeps its own Opacity and IsEnabled.
			IsEnabledProperty = DependencyProperty.RegisterAttached("IsEnabled", typeof(bool), typeof(OpacityOnDisabledHelper), new PropertyMetadata(true, IsEnabledChanged));
		}

		public static readonly DependencyProperty IsEnabledProperty;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool GetIsEnabled(DependencyObject obj)
		{
			return (bool)obj.GetValue(IsEnabledProperty);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetIsEnabled(DependencyObject obj, bool value)
		{
			obj.SetValue(IsEnabledProperty, value);
		}
		/// <summary>
		/// Casts to UIElement, so changing the flag on any other DependencyObject throws
		/// InvalidCastException.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void IsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			((UIElement)d).Opacity = ((bool)e.NewValue) ? 1 : 0.3;
			((UIElement)d).IsEnabled = (bool)e.NewValue;
		}
	}}
