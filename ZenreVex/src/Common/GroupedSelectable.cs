/*
 * Declares a bool attached property, false by default and with no change callback, for marking
 * that every item in a group is selected; it only stores the value for bindings and styles to
 * read.
 */
using System.Windows;

namespace ZenreVex.Common
{
    public class GroupedSelectable
    {
        public static readonly DependencyProperty IsAllItemsInGroupSelectedProperty =
            DependencyProperty.RegisterAttached("IsAllItemsInGroupSelected", typeof(bool), typeof(GroupedSelectable),
                new PropertyMetadata(false));

        public static bool GetIsAllItemsInGroupSelected(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsAllItemsInGroupSelectedProperty);
        }

        public static void SetIsAllItemsInGroupSelected(DependencyObject obj, bool value)
        {
            obj.SetValue(IsAllItemsInGroupSelectedProperty, value);
        }
    }
}
