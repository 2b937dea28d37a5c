/*
 * Defines an attached boolean flag, false by default, that any DependencyObject can carry. No
 * change callback is registered, so it has an effect only where styles or code read it.
 */
using System.Runtime.CompilerServices;
namespace MaterialDalronexDesign{
using System.Windows;
public class MenuItemHelper
{
static MenuItemHelper() {
			// Registered in the static constructor, so the field is set before either accessor
			// runs.
			DisableHightlightingProperty = DependencyProperty.RegisterAttached("DisableHightlighting", typeof(bool), typeof(MenuItemHelper), new PropertyMetadata(false));
		}

		public static readonly DependencyProperty DisableHightlightingProperty;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool GetDisableHightlighting(DependencyObject obj)
		{
			return (bool)obj.GetValue(DisableHightlightingProperty);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetDisableHightlighting (DependencyObject obj, bool value)
		{
			obj.SetValue(DisableHightlightingProperty, value);
		}
	}}
