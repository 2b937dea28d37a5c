/*
 * Code-behind for the filter editor view that sizes the action details side panel. The constructor
 * restores a saved positive width from the editor window config. Splitter drags resize the panel
 * within bounds. Finishing a drag writes the width back to that config and saves it.
 */
using ZenreVex.Common;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Interaction logic for FilterView.xaml
    /// </summary>
    public partial class FilterView : UserControl
    {
        /// <summary>
        /// Lower bound in pixels for the panel; a drag never takes Width or MaxWidth below it.
        /// </summary>
        public double SidePanelsDefaultWidth = 260;

        public FilterView()
        {
            InitializeComponent();
            if (ConfigFilterEditorWindow.I.ActionDetailsPanelWidth > 0)
                ActionDetailsView.Width = ConfigFilterEditorWindow.I.ActionDetailsPanelWidth;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ActionDetailsSplitter_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            // With no explicit Width (NaN, auto-sized), the drag moves MaxWidth instead of Width.
            if (double.IsNaN(this.ActionDetailsView.Width))
            {
                this.ActionDetailsView.MaxWidth = Math.Max(SidePanelsDefaultWidth, this.ActionDetailsView.MaxWidth - e.HorizontalChange);
            }
            else
            {
                // The change is subtracted, so a leftward drag widens the panel: Width 300 and
                // change -40 give 340, which is then capped at MaxWidth and kept at 260 or more.
                this.ActionDetailsView.Width = Math.Max(SidePanelsDefaultWidth, Math.Min(this.ActionDetailsView.MaxWidth, this.ActionDetailsView.Width - e.HorizontalChange));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ActionDetailsSplitter_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            // An auto width is stored as NaN, which the constructor's greater-than-zero test skips
            // on the next start.
            ConfigFilterEditorWindow.I.ActionDetailsPanelWidth = this.ActionDetailsView.Width;
            ConfigFilterEditorWindow.I.Save();
        }
    }
}
