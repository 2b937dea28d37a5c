using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace MaterialDalronexDesign
{
    /// <summary>
    /// Reorders an items control's items after a drag. IsMovingItem is true on the control while
    /// the move runs, so selection handlers can tell a moved container from a new one.
    /// </summary>
    public static class ItemsControlExentensions
    {
        public static readonly DependencyProperty IsMovingItemProperty =
            DependencyProperty.RegisterAttached("IsMovingItem", typeof(bool), typeof(ItemsControlExentensions), new PropertyMetadata(false));

        public static bool GetIsMovingItem(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMovingItemProperty);
        }

        public static void SetIsMovingItem(DependencyObject obj, bool value)
        {
            obj.SetValue(IsMovingItemProperty, value);
        }

        /// <summary>
        /// Moves the item in ItemsSource when it is a list, otherwise in Items, and keeps the
        /// selected item selected. A MaterialTabControl then slides its marker to finalSlotBounds.
        /// </summary>
        public static void MoveItem(ItemsControl itemsControl, int fromIndex, int toIndex, Rect finalSlotBounds)
        {
            SetIsMovingItem(itemsControl, true);
            var selector = itemsControl as Selector;
            var selectedItem = selector?.SelectedItem;

            IList items = itemsControl.ItemsSource as IList ?? itemsControl.Items;
            var item = items[fromIndex];
            items.RemoveAt(fromIndex);
            items.Insert(toIndex, item);

            if (selector != null)
                selector.SelectedItem = selectedItem;
            (itemsControl as MaterialTabControl)?.AnimateSelectionMarker(finalSlotBounds);
            SetIsMovingItem(itemsControl, false);
        }
    }
}
