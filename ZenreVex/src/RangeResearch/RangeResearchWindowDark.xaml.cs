/*
 * Code-behind for the dark variant of the range research window. Its selection handling matches
 * the light window: it pushes the chosen report into the view model's tree.
 */
using ZenreVex.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// Interaction logic for RangeResearchWindowDark.xaml
    /// </summary>
    public partial class RangeResearchWindowDark
    {
        public RangeResearchWindowDark()
        {
            InitializeComponent();
        }

        private void ReportsTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Non-report nodes are skipped. The cast assumes DataContext holds a
            // RangeResearchWindowViewModel, the same view model the light window uses.
            if (e.NewValue is MultiEntityTreeItem<RangeReport> item)
                ((RangeResearchWindowViewModel)DataContext).ReportsTree.SelectedEntity = item.Entity;
        }

        private void GridSplitter_DragDelta(object sender, DragDeltaEventArgs e) { }

        private void GridSplitter_DragCompleted(object sender, DragCompletedEventArgs e) { }
    }
}
