/*
 * Another two-way SelectedItem for TreeView, split into an Enable flag and a SelectedItem
 * property. Setting Enable subscribes a handler that copies the view's selection into SelectedItem
 * whenever the two differ. A change to SelectedItem looks up the matching container and marks it
 * selected, which closes the loop.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public class TreeViewSelectedItemHelper
    {
        public static readonly DependencyProperty EnableProperty;
        public static readonly DependencyProperty SelectedItemProperty;

        static TreeViewSelectedItemHelper()
        {
            SelectedItemProperty = DependencyProperty.RegisterAttached("SelectedItem", typeof(object), typeof(TreeViewSelectedItemHelper), new PropertyMetadata(null, new PropertyChangedCallback(OnSelectedItemChanged)));
            EnableProperty = DependencyProperty.RegisterAttached("Enable", typeof(bool), typeof(TreeViewSelectedItemHelper), new PropertyMetadata(false, new PropertyChangedCallback(OnEnableChanged)));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetEnable(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetEnable(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableProperty, value);
        }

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

        #region EnableProperty

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnEnableChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // The handler is added on every change of Enable, whatever the new value. obj must be
            // a TreeView, or the cast throws.
            var treeView = (TreeView)obj;

            treeView.SelectedItemChanged += (s, e1) =>
            {
                // This is a reference comparison. The write-back fires OnSelectedItemChanged,
                // which selects the same container again.
                if (GetSelectedItem(obj) != treeView.SelectedItem)
                    SetSelectedItem(treeView, treeView.SelectedItem);
            };
        }

        #endregion

        #region SelectedItemProperty

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnSelectedItemChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            var d = (TreeView)obj;
            // Only top-level items get containers from the view's generator, so nested items and a
            // null value find no container and nothing is selected.
            TreeViewItem item = (TreeViewItem)d.ItemContainerGenerator.ContainerFromItem(GetSelectedItem(d));
            if (item != null)
                item.IsSelected = true;
        }

        #endregion
    }
}
