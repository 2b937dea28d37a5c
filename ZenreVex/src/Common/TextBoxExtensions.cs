/*
 * Applies font settings to a TextBox from either FontOptions or its view model, using the same
 * logic for both sources.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using Common;


namespace ZenreVex.Common
{
	public static class TextBoxExtensions
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetFontOptions(this TextBox tb, FontOptions font)
		{
			tb.Foreground = font.Foreground.ToBrush();
			// The caret reuses the foreground brush, so the insertion point is drawn in the text
			// color.
			tb.CaretBrush = tb.Foreground;
			tb.FontSize = font.FontSize;
			tb.FontWeight = font.IsBold ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Normal;
			if (font.IsUnderlined)
			{
				tb.TextDecorations = System.Windows.TextDecorations.Underline;
			}
			else
			{
				// Null removes an underline left by an earlier call.
				tb.TextDecorations = null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetFontOptions(this TextBox tb, FontOptionsViewModel font)
		{
			tb.Foreground = font.Foreground.ToBrush();
			tb.CaretBrush = tb.Foreground;
			tb.FontSize = font.FontSize;
			tb.FontWeight = font.IsBold ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Normal;
			if (font.IsUnderlined)
			{
				tb.TextDecorations = System.Windows.TextDecorations.Underline;
			}
			else
			{
				tb.TextDecorations = null;
			}
		}
	}
}
