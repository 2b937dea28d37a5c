/*
 * Provides an attached Uppercase flag. Turning it on for a TextBlock replaces the TextBlock's Text
 * with a new binding that converts through ToUpperConverter. If Text was already bound, the new
 * binding is rebuilt from the old binding's path and source. Any old converter is wrapped in
 * ChainedConverter, so that converter runs before ToUpperConverter.
 */
using System.Runtime.CompilerServices;
using System.Globalization;
namespace MaterialDalronexDesign{
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System;
public class TextCasing
{
static TextCasing()
		{
			// With a false default, the callback first runs when the flag is set to true.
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
		private static void UppercaseChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var textBlock = d as TextBlock;
			if (textBlock == null) return;

			if ((bool)e.NewValue) {
				// This is read before SetBinding replaces the binding, because the old binding is
				// gone afterwards.
				var expression = textBlock.GetBindingExpression(TextBlock.TextProperty);
				var binding = new Binding();

				// A bound Text keeps its path, source and converter so it still follows its source.
				// Otherwise the current text becomes a fixed source, and later local edits are lost.
				if (expression != null) {
					var parent = expression.ParentBinding;
					binding.Path = parent.Path;
					// Only one kind of source is copied, checked in this order. A binding with
					// none of the three falls back to the TextBlock's DataContext.
					if (parent.ElementName != null) binding.ElementName = parent.ElementName;
					else if (parent.RelativeSource != null) binding.RelativeSource = parent.RelativeSource;
					else if (parent.Source != null) binding.Source = parent.Source;
				} else { binding.Source = textBlock.Text; }
				// The old ConverterParameter is handed to ChainedConverter, since the new binding
				// sets none of its own.
				binding.Converter = expression != null && expression.ParentBinding.Converter != null
					? new ChainedConverter(expression.ParentBinding.Converter, expression.ParentBinding.ConverterParameter)
					: (IValueConverter)new ToUpperConverter();
				textBlock.SetBinding(TextBlock.TextProperty, binding);
			}
		}

		private class ChainedConverter : IValueConverter
		{
			private readonly IValueConverter first;
			private readonly object firstParameter;
			private readonly IValueConverter upper = new ToUpperConverter();

			public ChainedConverter(IValueConverter first, object firstParameter)
			{
				this.first = first;
				this.firstParameter = firstParameter;
			}

			public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
			{
				// On the way forward, the wrapped converter runs with its own parameter, and its
				// result goes to ToUpperConverter with this binding's parameter. For example, if
				// the wrapped converter turns 3 into "three", then "three" is what
				// ToUpperConverter receives.
				return upper.Convert(first.Convert(value, targetType, firstParameter, culture), targetType, parameter, culture);
			}

			public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
			{
				// On the way back the order is reversed: ToUpperConverter's ConvertBack runs first
				// and the wrapped converter runs last.
				return first.ConvertBack(upper.ConvertBack(value, targetType, parameter, culture), targetType, firstParameter, culture);
			}
		}
	}}
