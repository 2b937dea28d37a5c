/*
 * Gives TreeView a two-way SelectedItem attached property, since TreeView's own SelectedItem is
 * read-only. Setting the property on a TreeView creates one SelectionTracker per view and keeps it
 * in a static dictionary. The tracker selects the matching TreeViewItem container. If that
 * container does not exist yet, it waits for the next LayoutUpdated. The tracker also copies the
 * view's own selection changes back into the property. A separate flag on each TreeViewItem
 * decides whether a selected item is scrolled into view.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public class TreeViewHelper
    {
        /// <summary>
        /// The dictionary is keyed by TreeView. No code here removes entries, so a view stays
        /// referenced once it is tracked.
        /// </summary>
        private static Dictionary<DependencyObject, SelectionTracker> trackers;

        /// <summary>
        /// The dictionary and both properties are created here, before any property callback can
        /// run.
        /// </summary>
        static TreeViewHelper()
        {
            trackers = new Dictionary<DependencyObject, SelectionTracker>();
            SelectedItemProperty = DependencyProperty.RegisterAttached("SelectedItem", typeof(object), typeof(TreeViewHelper), new UIPropertyMetadata(null, OnSelectedItemChanged));
            IsBroughtIntoViewWhenSelectedProperty = DependencyProperty.RegisterAttached("IsBroughtIntoViewWhenSelected", typeof(bool), typeof(TreeViewHelper), new UIPropertyMetadata(false, OnIsBroughtIntoViewWhenSelectedChanged));
        }
        #region SelectedItem Property

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object GetSelectedItem(DependencyObject obj)
        {
            return obj.GetValue(SelectedItemProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetSelectedItem(DependencyObject obj, object value)
        {
            obj.SetValue(SelectedItemProperty, value);
        }

        // Using a DependencyProperty as the backing store for SelectedItem.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SelectedItemProperty;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // On objects other than TreeView the value is only stored.
            if (!(d is TreeView))
                return;

            // One tracker per view means the SelectedItemChanged handler is attached only once.
            if (!trackers.ContainsKey(d))
                trackers.Add(d, new SelectionTracker(d as TreeView));

            // This also runs when the tracker's own handler writes back the view's selection,
            // which then selects that same item again.
            trackers[d].SelectItem(e.NewValue);
        }

        private class SelectionTracker
        {
            private TreeView treeView;
            private object pendingItem;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public SelectionTracker(TreeView view)
            {
                treeView = view;
                // This is the reverse direction: a user's selection in the view flows back into
                // the attached property, where a binding can pick it up.
                view.SelectedItemChanged += (sender, e) => TreeViewHelper.SetSelectedItem(view, e.NewValue);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal void SelectItem(object item)
            {
                // The item is kept so that OnLayoutUpdated can retry after containers are
                // generated.
                pendingItem = item;

                // so try and get the corresponding TreeViewItem
                var tvItem = (TreeViewItem)treeView.ItemContainerGenerator.ContainerFromItem(item);

                // The view's generator only returns containers for top-level items that are
                // already generated. Removing the handler before adding it keeps a single
                // subscription when several selections arrive before layout runs.
                if (tvItem == null)
                {
                    treeView.LayoutUpdated -= OnLayoutUpdated;
                    treeView.LayoutUpdated += OnLayoutUpdated;
                    return;
                }

                tvItem.IsSelected = true;

                // Do we need to do anything more...
                if (GetIsBroughtIntoViewWhenSelected(tvItem))
                    tvItem.BringIntoView();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void OnLayoutUpdated(object sender, System.EventArgs e)
            {
                // The retry happens once, because the handler unsubscribes first. If the container
                // is still missing, the selection is dropped.
                treeView.LayoutUpdated -= OnLayoutUpdated;

                // A null pending item means nothing to select, e.g. after the property was
                // cleared.
                if (pendingItem != null)
                {
                    var tvItem = (TreeViewItem)treeView.ItemContainerGenerator.ContainerFromItem(pendingItem);

                    if (tvItem != null)
                    {
                        tvItem.IsSelected = true;
                        if (GetIsBroughtIntoViewWhenSelected(tvItem))
                            tvItem.BringIntoView();
                    }
                }
            }
        }

        #endregion

        #region IsBroughtIntoViewWhenSelected Property

        /// <summary>
        /// This is read on a container each time SelectItem or the layout retry selects it.
        /// </summary>
        public static readonly DependencyProperty IsBroughtIntoViewWhenSelectedProperty;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetIsBroughtIntoViewWhenSelected(TreeViewItem treeViewItem)
        {
            return (bool)treeViewItem.GetValue(IsBroughtIntoViewWhenSelectedProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetIsBroughtIntoViewWhenSelected(TreeViewItem treeViewItem, bool value)
        {
            treeViewItem.SetValue(IsBroughtIntoViewWhenSelectedProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnIsBroughtIntoViewWhenSelectedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TreeViewItem item = d as TreeViewItem;
            if (item == null)
                return;

            // Values that are not bool are ignored.
            if (e.NewValue is bool == false)
                return;

            // Subscribing only for true and unsubscribing for false keeps at most one Loaded
            // handler per flag change pair.
            if ((bool)e.NewValue)
                item.Loaded += OnTreeViewItemLoaded;
            else
                item.Loaded -= OnTreeViewItemLoaded;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnTreeViewItemLoaded(object sender, RoutedEventArgs e)
        {
            var _ = e.OriginalSource;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnTreeViewItemSizeChanged(object sender, SizeChangedEventArgs e)
        {
            (sender as TreeViewItem).SizeChanged -= OnTreeViewItemSizeChanged;
            (sender as TreeViewItem).BringIntoView();
        }

        #endregion
    }
}
