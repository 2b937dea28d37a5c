/*
 * Sends mouse presses on marked elements to selection scopes found among the data contexts of the
 * element's ancestors. Setting Enabled hooks tunneling handlers and setting EnableByBubble hooks
 * bubbling ones, and both lead to OnSelectionMouseDown. Right presses go on only when
 * ToSelectOnRightClick is true on the element that received them. Scopes are asked in list order
 * until one marks the request handled, and the handled event args are kept in a shared static
 * field so that later handlers for the same args object do nothing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;

namespace ZenreVex.Common
{
    using System.Runtime.CompilerServices;
    using System.Windows.Input;

    public class Selectable
    {
    }

    public class SelectableController
    {
        public static readonly DependencyProperty EnabledProperty =
        DependencyProperty.RegisterAttached(
            "Enabled", typeof(bool), typeof(SelectableController),
            new PropertyMetadata(false, OnEnabledChanged));

        public static readonly DependencyProperty IsSelectedProperty =
        DependencyProperty.RegisterAttached(
            "IsSelected", typeof(bool), typeof(SelectableController),
            new PropertyMetadata(false));

        /// <summary>
        /// Read from the element the handler is attached to (the sender), not from the element
        /// actually clicked.
        /// </summary>
        public static readonly DependencyProperty ToSelectOnRightClickProperty =
        DependencyProperty.RegisterAttached(
            "ToSelectOnRightClick", typeof(bool), typeof(SelectableController),
            new PropertyMetadata(false));

        public static readonly DependencyProperty EnableByBubbleProperty =
        DependencyProperty.RegisterAttached(
            "EnableByBubble", typeof(bool), typeof(SelectableController),
            new PropertyMetadata(false, OnEnableByBubbleChanged));

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetIsSelected(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsSelectedProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetIsSelected(DependencyObject obj, bool value)
        {
            obj.SetValue(IsSelectedProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetToSelectOnRightClick(DependencyObject obj)
        {
            return (bool)obj.GetValue(ToSelectOnRightClickProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetToSelectOnRightClick(DependencyObject obj, bool value)
        {
            obj.SetValue(ToSelectOnRightClickProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool GetEnableByBubble(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnableByBubbleProperty);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetEnableByBubble(DependencyObject obj, bool value)
        {
            obj.SetValue(EnableByBubbleProperty, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnEnableByBubbleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Bubbling handlers: a nested element with this set handles the press on the way up,
            // before an outer element with Enabled set sees it. The right-click flag is checked
            // against right presses here.
            d.Cast<UIElement>().MouseLeftButtonDown += OnSelectionMouseDown;
            d.Cast<UIElement>().MouseRightButtonDown += OnSelectOnRightClickMouseDown;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Preview handlers run on the way down from the root, so this element sees the press
            // even if a nested control later handles it in the bubbling phase.
            d.Cast<UIElement>().PreviewMouseLeftButtonDown += OnSelectionMouseDown;
            d.Cast<UIElement>().PreviewMouseRightButtonDown += OnSelectOnRightClickMouseDown;

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnSelectOnRightClickMouseDown(object sender, MouseButtonEventArgs e)
        {
            // When the flag is false on the sender, the right press is dropped without touching
            // any scope.
            if (GetToSelectOnRightClick(sender as DependencyObject))
            {
                OnSelectionMouseDown(sender, e);
            }
        }

        /// <summary>
        /// Shared by every element across all scopes; it holds only the last args object that some
        /// scope handled.
        /// </summary>
        private static MouseButtonEventArgs lastHandledMouseArgs;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void OnSelectionMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Reference check: a later handler on the route that gets the same args object stops
            // here, so one press starts selection at most once after it is handled.
            if (lastHandledMouseArgs == e) return;

            // Falls back to the sender when the clicked element is not a FrameworkElement, so the
            // ancestor walk still has a start point.
            List<ISelectionScope> scopes = (e.OriginalSource as FrameworkElement ?? sender as FrameworkElement).FindAllParentsDataContexts<ISelectionScope>();
            // Puts the clicked element's own data context first when it is itself a scope.
            if ((e.OriginalSource as FrameworkElement)?.DataContext is ISelectionScope)
            {
                scopes.Insert(0, e.OriginalSource.Cast<FrameworkElement>().DataContext as ISelectionScope);
            }

            foreach (var scope in scopes)
            {
                var source = e.OriginalSource is UIElement ? e.OriginalSource : sender;
                ISelectable selectable;
                // The clicked element may itself be the item; otherwise the nearest ancestor data
                // context that is ISelectable is used.
                if (source is ISelectable)
                    selectable = source as ISelectable;
                else
                    selectable = source.Cast<UIElement>().FindParentsDataContext<ISelectable>();

                // Reference comparison with the sender's DataContext, so a handler only acts for
                // its own item; for example, a handler on a list ignores a press whose item is a
                // row's data context inside it.
                if (selectable == null || selectable != sender.Cast<FrameworkElement>().DataContext)
                    continue;

                // Exact equality with Keyboard.Modifiers: Ctrl+Shift sets both flags false, and
                // only Ctrl alone or Shift alone sets its flag.
                var selectionArgs =
                    new SelectionInitiatedArgs(selectable, Keyboard.Modifiers == ModifierKeys.Control, Keyboard.Modifiers == ModifierKeys.Shift, Mouse.RightButton == MouseButtonState.Pressed);

                scope.OnSelectionInitiated(selectionArgs);

                // The first scope that sets Handled ends the loop, and later scopes in the list
                // are not asked.
                if (selectionArgs.Handled)
                {
                    lastHandledMouseArgs = e;
                    return;
                }
            }
        }
    }
}
