/*
 * Provides fluent helpers that copy font settings (foreground, size, bold, underline) onto
 * TextBlock and Run instances and return the same instance. This lets calls chain from ToTextBlock
 * or ToRun into WithInlines.
 */
#region

using System.Runtime.CompilerServices;
using System.Windows.Controls;
using System.Windows.Documents;
using Common;

#endregion

namespace ZenreVex.Common
{
	public static class TextBlockExtensions
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TextBlock WithFontOptions(this TextBlock tb, FontOptions font, BrushCache brushCache = null)
		{
			// Without a caller-supplied cache, the shared BrushCache.Default resolves the
			// foreground brush.
			tb.Foreground = brushCache == null ? BrushCache.Default.GetBrush(font.Foreground) : brushCache.GetBrush(font.Foreground);
			tb.FontSize = font.FontSize;
			tb.FontWeight = font.IsBold ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Normal;
			if (font.IsUnderlined)
			{
				tb.TextDecorations = System.Windows.TextDecorations.Underline;
			}
			else
			{
				// Clearing to null matters when the element was underlined earlier; otherwise the
				// old decoration would remain.
				tb.TextDecorations = null;
			}

			return tb;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Run WithFontOptions(this Run run, FontOptions font, BrushCache brushCache = null)
		{
			run.Foreground = brushCache == null ? BrushCache.Default.GetBrush(font.Foreground) : brushCache.GetBrush(font.Foreground);
			run.FontSize = font.FontSize;
			run.FontWeight = font.IsBold ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Normal;
			if (font.IsUnderlined)
			{
				run.TextDecorations = System.Windows.TextDecorations.Underline;
			}
			else
			{
				run.TextDecorations = null;
			}

			return run;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TextBlock WithFontOptions(this TextBlock tb, FontOptionsViewModel font)
		{
			// This overload, and the Run overload that takes only FontOptions, bypass any
			// BrushCache and convert the foreground with ToBrush.
			tb.Foreground = font.Foreground.ToBrush();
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

			return tb;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Run WithFontOptions(this Run run, FontOptions font)
		{
			run.Foreground = font.Foreground.ToBrush();
			run.FontSize = font.FontSize;
			run.FontWeight = font.IsBold ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Normal;
			if (font.IsUnderlined)
			{
				run.TextDecorations = System.Windows.TextDecorations.Underline;
			}
			else
			{
				run.TextDecorations = null;
			}

			return run;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Run WithForegroundOpacity(this Run run, double opacity)
		{
			// An opacity of about 1 leaves the run untouched, and a run with no foreground is also
			// left as it is.
			if (!opacity.IsAlmostEqual(1))
			{
				if (run.Foreground != null)
				{
					// The current brush is turned into its string form and rebuilt with the given
					// opacity, replacing the brush rather than changing it in place.
					run.Foreground = run.Foreground.ToString().ToBrush(opacity);
				}
			}

			return run;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TextBlock ToTextBlock(this string str, FontOptions fontOptions, BrushCache brushCache = null)
		{
			// The cache, if any, is passed through to the FontOptions overload.
			return new TextBlock { Text = str }.WithFontOptions(fontOptions, brushCache);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static TextBlock WithInlines(this TextBlock textBlock, params Inline[] inlines)
		{
			// Inlines are appended after any existing ones, in argument order.
			inlines.ForEach(x => textBlock.Inlines.Add(x));
			return textBlock;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Run ToRun(this string str, FontOptions fontOptions, BrushCache brushCache = null)
		{
			return new Run { Text = str }.WithFontOptions(fontOptions, brushCache);
		}
	}
}
