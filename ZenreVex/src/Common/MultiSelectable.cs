/*
 * Gives elements click selection with Ctrl-click toggling, tracked per named group. Setting
 * Enabled to true hooks the element's preview left-button-down. A plain click clears every element
 * selected in the same group and then selects the clicked one, while a click with Control alone
 * toggles only that element. Selection is shown through the IsSelected attached property and is
 * also recorded in a static dictionary keyed by group name, shared by all elements.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Attached Dependency Properties for Multi Selection
    /// </summary>
    public class MultiSelectable
    {
        public static readonly DependencyProperty EnabledProperty = DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(MultiSelectable), new PropertyMetadata(false, OnEnabledChanged));
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.RegisterAttached("IsSelected", typeof(bool), typeof(MultiSelectable), new PropertyMetadata(false));
        public static readonly DependencyProperty GroupProperty = DependencyProperty.RegisterAttached("Group", typeof(string), typeof(MultiSelectable), new PropertyMetadata(string.Empty));
        /// <summary>
        /// Maps each group name to the elements recorded as selected in it; elements with no Group
        /// set all fall under the default group value.
        /// </summary>
        private static Dictionary<string, List<FrameworkElement>> selectedElements = new Dictionary<string, List<FrameworkElement>>();
        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        public static bool GetIsSelected(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsSelectedProperty);
        }

        public static void SetIsSelected(DependencyObject obj, bool value)
        {
            obj.SetValue(IsSelectedProperty, value);
        }

        public static string GetGroup(DependencyObject obj)
        {
            return (string)obj.GetValue(GroupProperty);
        }

        public static void SetGroup(DependencyObject obj, string value)
        {
            obj.SetValue(GroupProperty, value);
        }

        private static void OnEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as FrameworkElement;
            // Only a change to true does anything; setting Enabled back to false leaves the
            // handler attached.
            if ((bool)e.NewValue) element.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
        }

        private static void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var element = sender as FrameworkElement;
            if (element == null) return;
            
            // The test is exact equality, so Ctrl+Shift counts as a plain click: the group is
            // cleared and only this element ends up selected.
            if (Keyboard.Modifiers != ModifierKeys.Control)
            {
                DeselectGroup(GetGroup(element));
                // Clearing before selecting means a plain click on an already selected element
                // leaves it as the only selected one in its group.
                Select(element);
            }
            else if (GetIsSelected(element))
                Deselect(element);
            else
                Select(element);
        }

        private static void Select(FrameworkElement element)
        {
            SetIsSelected(element, true);
            selectedElements.AddOrAddToList(GetGroup(element), element);
        }

        private static void Deselect(FrameworkElement element)
        {
            var group = GetGroup(element);
            // A null lookup result is treated as nothing selected in the group; the Contains check
            // limits the reset to elements recorded as selected here.
            var groupElements = selectedElements.GetValue(group);
            if (groupElements != null && groupElements.Contains(element))
            {
                SetIsSelected(element, false);
                groupElements.Remove(element);
            }
        }
        
        private static void DeselectGroup(string group)
        {
            var groupElements = selectedElements.GetValue(group);
            if (groupElements == null) return;
            
            // Flags are reset before the list is cleared, because the list is the only record of
            // which elements to reset.
            groupElements.ForEach(x => SetIsSelected(x, false));
            groupElements.Clear();
        }
    }
}
