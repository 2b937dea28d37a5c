/*
 * Defines an attached Thickness, zero on every side by default, that any DependencyObject can
 * carry. No change callback is registered, so it takes effect only where templates or code read
 * it.
 */
using System.Runtime.CompilerServices;
namespace MaterialDalronexDesign{
using System.Windows;
public class TabControlHelper
{
static TabControlHelper()
		{
			HeaderPanelBorderThicknessProperty = DependencyProperty.RegisterAttached("HeaderPanelBorderThickness", typeof(Thickness), typeof(TabControlHelper), new PropertyMetadata(new Thickness(0)));
		}

		public static readonly DependencyProperty HeaderPanelBorderThicknessProperty;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Thickness GetHeaderPanelBorderThickness(DependencyObject obj)
		{
			return (Thickness)obj.GetValue(HeaderPanelBorderThicknessProperty);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetHeaderPanelBorderThickness(DependencyObject obj, Thickness value)
		{
			obj.SetValue(HeaderPanelBorderThicknessProperty, value);
		}
	}}
