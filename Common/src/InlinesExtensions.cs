/*
 * Helpers for WPF flow content. One tests whether a FlowDocument holds any visible text or
 * embedded element, and the others append a Run or a LineBreak to an InlineCollection.
 */
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Documents;

namespace Common {
    public static class InlinesExtensions {
        /// <summary>True when the document holds no text other than white space and no embedded element.</summary>
        public static bool IsEmpty(this FlowDocument doc) =>
            string.IsNullOrWhiteSpace(new TextRange(doc.ContentStart, doc.ContentEnd).Text)
            && !doc.Blocks.OfType<BlockUIContainer>().Any()
            && !doc.Blocks.OfType<Paragraph>().SelectMany(x => x.Inlines).OfType<InlineUIContainer>().Any();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Run AddRun(this InlineCollection col, string text) {
            var run = new Run(text);
            col.Add(run);
            return run;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static InlineCollection AddLinebreak(this InlineCollection col) {
            col.Add(new LineBreak());
            return col;
        }
    }
}
