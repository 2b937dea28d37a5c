using System.Runtime.CompilerServices;
namespace MaterialDalronexDesign{
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System;
public class TextCasing
{
static TextCasing()
		{
			UppercaseProperty = DependencyProperty.RegisterAttached("Uppercase", typeof(bool), typeof(TextCasing), new PropertyMetadata(false, UppercaseChanged));
		}

		public static readonly DependencyProperty UppercaseProperty;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool GetUppercase(DependencyObject obj)
		{
			return (bool)obj.GetValue(UppercaseProperty);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetUppercase(DependencyObject obj, bool value)
		{
			obj.SetValue(UppercaseProperty, value);
		}
		/// <summary>
		/// Only TextBlock targets are handled; others are ignored. Only the switch to true acts:
		/// nothing here runs on false.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void UppercaseChanged(DependencyObject a, DependencyPropertyChangedEventArgs b)
		{
			var e = a as TextBlock;
			if (e == null) return;

			if ((bool)b.NewValue) {
				var expression = e.GetBindingExpression(TextBlock.TextProperty);
				var binding = new Binding();

				// A bound Text keeps its path so it still follows its source. Otherwise the
				// current text becomes a fixed source, and later local edits are lost.
				if (expression != null) { binding.Path = expression.ParentBinding.Path; } else { binding.Source = e.Text; }
				binding.Converter = new ToUpperConverter();
				e.SetBinding(TextBlock.TextProperty, binding);
			}
		}
	}}
