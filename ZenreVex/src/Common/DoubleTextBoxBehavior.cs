/*
 * Keeps a TextBox's text and an attached double Value in step in both directions once Enable is
 * set to true. Enabling writes the current Value into the text and hooks TextChanged, which parses
 * the text into Value; changes to Value reformat the text, except while the text handler itself is
 * setting it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using Common;

namespace ZenreVex.Common
{
	/// <summary>
	/// Attached Dependency Properties to behave a double TextBox like a double NumericUpDown
	/// </summary>
	public class DoubleTextBoxBehavior
	{
		public static readonly DependencyProperty EnableProperty = DependencyProperty.RegisterAttached("Enable", typeof(bool), typeof(DoubleTextBoxBehavior), new PropertyMetadata(false, OnEnableChanged));
		public static readonly DependencyProperty ValueProperty = DependencyProperty.RegisterAttached("Value", typeof(double), typeof(DoubleTextBoxBehavior), new PropertyMetadata(0.0d, OnValueChanged));
		/// <summary>
		/// Static, so one flag is shared by every TextBox using this behavior; it stops
		/// OnValueChanged from rewriting text the user is typing.
		/// </summary>
		private static bool isUpdatingFromText = false;

		public static bool GetEnable(DependencyObject obj)
		{
			return (bool)obj.GetValue(EnableProperty);
		}

		public static void SetEnable(DependencyObject obj, bool value)
		{
			obj.SetValue(EnableProperty, value);
		}

		public static double GetValue(DependencyObject obj)
		{
			return (double)obj.GetValue(ValueProperty);
		}

		public static void SetValue(DependencyObject obj, double value)
		{
			obj.SetValue(ValueProperty, value);
		}

		private static void OnEnableChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if((bool)e.NewValue)
			{
				var tb = (TextBox)d;
				tb.Text = GetValue(tb).ToString(CultureInfo.InvariantCulture);
				tb.TextChanged += delegate(object s, TextChangedEventArgs e1)
				{
					double? parsed = DoubleToStringInfinityConverter.TryParse(tb.Text);
					// Text ending in a dot or comma is left alone, so a half-typed "3." is not
					// reformatted to "3". A null parse result or a value IsAlmostEqual to the
					// current one is also skipped.
					if(parsed != null && !tb.Text.Trim().EndsWith(".") && !tb.Text.Trim().EndsWith(",") && !parsed.IsAlmostEqual(GetValue(tb)))
					{
						isUpdatingFromText = true;
						SetValue(tb, (double)parsed);
						isUpdatingFromText = false;
					}
				};
			}
		}

		private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			if(!isUpdatingFromText)
			{
				var tb = (TextBox)d;
				double value = (double)e.NewValue;
				// Infinities and double.MaxValue/MinValue show as the infinity sign, so
				// double.MaxValue displays "∞"; other values use invariant culture, giving "1.5".
				tb.Text = double.IsPositiveInfinity(value) || value.IsAlmostEqual(double.MaxValue) ? "∞" : double.IsNegativeInfinity(value) || value.IsAlmostEqual(double.MinValue) ? "-∞" : value.ToString(CultureInfo.InvariantCulture);
			}
		}
	}
}
