/*
 * Code-behind for the range research window. It forwards tree selections to the view model, so the
 * report chosen in the tree becomes the report the view model shows.
 */
using ZenreVex.Common;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// Interaction logic for RangeResearchWindow.xaml
    /// </summary>
    public partial class RangeResearchWindow
    {
        public RangeResearchWindow()
        {
            InitializeComponent();
        }

        private void ReportsTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Only report items are forwarded, and any other selected node is ignored. DataContext
            // must be a RangeResearchWindowViewModel, or the cast throws.
            if (e.NewValue is MultiEntityTreeItem<RangeReport> item)
                ((RangeResearchWindowViewModel)DataContext).ReportsTree.SelectedEntity = item.Entity;
        }

        private void Thumb_OnDragDelta(object sender, DragDeltaEventArgs e) { }
        private void Thumb_OnDragCompleted(object sender, DragCompletedEventArgs e) { }

    }
}
