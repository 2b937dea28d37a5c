/*
 * Attached behavior that keeps a TextBox's text and an integer Value in sync in both directions.
 * Setting Enable to true writes the current Value into the text and hooks TextChanged, so each
 * parsable edit updates Value. Changes to Value made from code rewrite the text. A static flag
 * stops the two directions from feeding back into each other.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
	public class IntTextBoxBehavior
	{
		public static readonly DependencyProperty EnableProperty =
			DependencyProperty.RegisterAttached("Enable", typeof (bool), 
            typeof (IntTextBoxBehavior), new PropertyMetadata(false, EnbleControlCallback));

		public static readonly DependencyProperty ValueProperty =
			DependencyProperty.RegisterAttached("Value", typeof (int),
            typeof (IntTextBoxBehavior), new PropertyMetadata(0, ValueChangedCallback));

		public static bool GetEnable(DependencyObject obj)
		{
			return (bool) obj.GetValue(EnableProperty);
		}

		public static void SetEnable(DependencyObject obj, bool value)
		{
			obj.SetValue(EnableProperty, value);
		}

		public static int GetValue(DependencyObject obj)
		{
			return (int) obj.GetValue(ValueProperty);
		}

		public static void SetValue(DependencyObject obj, int value)
		{
			obj.SetValue(ValueProperty, value);
		}

		/// <summary>
		/// Shared by every text box. It is true only while a user edit pushes its parsed number
		/// into Value, so ValueChangedCallback leaves the text as typed.
		/// </summary>
		private static bool modificationByUser;

		private static void EnbleControlCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
            // Only switching on is handled; setting Enable back to false does nothing.
            if ((bool)e.NewValue)
            {
                var tb = d as TextBox;
                tb.Text = GetValue(tb).ToString(CultureInfo.InvariantCulture);
                tb.TextChanged += (s, e1) =>
                {
                    int value=0;

                    // Unparsable text such as "" or "12a" keeps the last Value, while "0042" sets
                    // Value to 42 and stays as typed.
                    if (int.TryParse(tb.Text, out value))
                    {
                        modificationByUser = true;
                        tb.SetValue(ValueProperty, value);
                        modificationByUser = false;
                    }
                };
            }
		}

		private static void ValueChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
            if (!modificationByUser)
                (d as TextBox).Text = ((int) e.NewValue).ToString(CultureInfo.InvariantCulture);
		}
	}
}
