/*
 * Lets XAML bind a string of inline markup to a TextBlock and shows it as formatted inlines.
 * Setting the attached FormattedText value runs the change callback. The callback wraps the text
 * in a Span root that carries the WPF presentation namespace, parses it with XamlReader, and swaps
 * the block's inlines for that Span.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Xml;

namespace ZenreVex.Common
{
    public class TextBlockInlinesHelper
    {
        /// <summary>
        /// The default is empty. AffectsMeasure makes the block measure itself again after it gets
        /// new inlines.
        /// </summary>
        public static readonly DependencyProperty FormattedTextProperty = DependencyProperty.RegisterAttached("FormattedText", typeof(string), typeof(TextBlockInlinesHelper), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.AffectsMeasure, OnFormattedTextChanged));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetFormattedText(DependencyObject textBlock, string value)
        {
            textBlock.SetValue(FormattedTextProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetFormattedText(DependencyObject textBlock)
        {
            return (string)textBlock.GetValue(FormattedTextProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnFormattedTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBlock = d as TextBlock;
            if (textBlock == null)
                return;
            // Null is treated as empty, which yields an empty Span.
            var text = (string)e.NewValue ?? string.Empty;
            // xml:space preserve keeps whitespace between inline tags, such as the space before b
            // in "<Bold>a</Bold> b".
            text = string.Format(@"<Span xml:space=""preserve"" xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"">{0}</Span>",
                text);
            // The old inlines are cleared before parsing, so if the load throws on malformed
            // markup the block is left empty.
            textBlock.Inlines.Clear();
            using (var reader = XmlReader.Create(new StringReader(text)))
            {
                var span = (Span)XamlReader.Load(reader);
                textBlock.Inlines.Add(span);
            }
        }
    }
}
