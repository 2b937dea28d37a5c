/*
 * Fills a FlowDocument from a bound Paragraph through an attached property. Whenever the Paragraph
 * value changes, the callback empties the document's blocks and adds the new paragraph, so the
 * document shows only the latest paragraph.
 */
using System.Windows;
using System.Windows.Documents;

namespace ZenreVex.Common
{
    public class FlowDocumentHelper
    {
        #region Статические функции

        #region Свойство Paragraph

        public static readonly DependencyProperty ParagraphProperty =
            DependencyProperty.RegisterAttached("Paragraph", typeof(Paragraph), typeof(FlowDocumentHelper),
                new PropertyMetadata(null, SetupFlowDocumentCallback));

        public static Paragraph GetParagraph(DependencyObject obj)
        {
            return (Paragraph)obj.GetValue(ParagraphProperty);
        }

        public static void SetParagraph(DependencyObject obj, Paragraph value)
        {
            obj.SetValue(ParagraphProperty, value);
        }

        #endregion

        private static void SetupFlowDocumentCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var flowDoc = d as FlowDocument;

            // Clearing first keeps at most one block in the document. Setting the property to null
            // leaves the document empty rather than keeping the old paragraph.
            flowDoc.Blocks.Clear();
            var paragraph = GetParagraph(d);
            if (paragraph != null)
                flowDoc.Blocks.Add(paragraph);
        }

        #endregion
    }
}
