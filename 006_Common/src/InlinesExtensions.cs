using System.Runtime.CompilerServices;
using System.Windows.Documents;

namespace Common {
    public static class InlinesExtensions {
        /// <summary>
        /// Appends the run and returns it rather than the collection, so the caller can style that
        /// run.
        /// </summary>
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
