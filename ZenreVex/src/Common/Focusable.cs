/*
 * Keeps at most one focused element per named focus group through three attached properties.
 * Setting Enabled to true hooks the element's PreviewMouseDown. A click then takes the element
 * recorded for the same FocusGroup out of focus and records the clicked one. Setting IsFocused
 * from code or a binding goes through the same add and remove functions. The group-to-element map
 * is static, so every element in the application shares it.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using Common;

namespace ZenreVex.Common
{
    public class Focusable
    {
        /// <summary>
        /// Holds the last focused element for each group name. Elements that never set FocusGroup
        /// keep its empty-string default, so they all compete for the same slot.
        /// </summary>
        private static Dictionary<string, FrameworkElement> groupPairs = new Dictionary<string, FrameworkElement>();

        #region Свойство Enabled

        /// <summary>
        /// Only turning this on has an effect: the callback subscribes to PreviewMouseDown. Because
        /// that event tunnels, it fires even when a child control handles the click.
        /// </summary>
        public static readonly DependencyProperty EnabledProperty =
            DependencyProperty.RegisterAttached("Enabled", typeof(bool), typeof(Focusable),
                new PropertyMetadata(false, OnEnableSetCallback));

        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool)obj.GetValue(EnabledProperty);
        }

        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        #endregion

        #region Свойство FocusGroup

        /// <summary>
        /// This property has no callback of its own. It is read each time focus moves, so the group
        /// in effect is whatever the value is at that moment.
        /// </summary>
        public static readonly DependencyProperty FocusGroupProperty =
            DependencyProperty.RegisterAttached("FocusGroup", typeof(string), typeof(Focusable),
                new PropertyMetadata(string.Empty, null));

        public static string GetFocusGroup(DependencyObject obj)
        {
            return (string)obj.GetValue(FocusGroupProperty);
        }

        public static void SetFocusGroup(DependencyObject obj, string value)
        {
            obj.SetValue(FocusGroupProperty, value);
        }

        #endregion

        #region Свойство IsFocused

        /// <summary>
        /// This property works both ways. A click sets it through SetFocusElement, and setting it
        /// externally runs OnFocusedSetCallback, which records the group entry or removes it.
        /// </summary>
        public static readonly DependencyProperty IsFocusedProperty =
            DependencyProperty.RegisterAttached("IsFocused", typeof(bool), typeof(Focusable),
                new PropertyMetadata(false, OnFocusedSetCallback));

        public static bool GetIsFocused(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsFocusedProperty);
        }

        public static void SetIsFocused(DependencyObject obj, bool value)
        {
            obj.SetValue(IsFocusedProperty, value);
        }

        #endregion

        private static void OnEnableSetCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var element = (FrameworkElement)sender;
            if ((bool)e.NewValue)
                element.PreviewMouseDown += OnElementMouseDown;
        }

        #region Обработчики состояния фокуса

        private static void OnFocusedSetCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var element = sender as FrameworkElement;

            if ((bool)e.NewValue)
                SetFocusElement(element);
            else
                RemoveFocusElement(element);
        }

        /// <summary>
        /// Example: A and B share group "g", and A is focused. Clicking B finds A and sets
        /// A.IsFocused to false, which drops "g". It then records B under "g" and sets B.IsFocused
        /// to true. Clicking B again returns early.
        /// </summary>
        private static void OnElementMouseDown(object sender, MouseButtonEventArgs e)
        {
            var element = sender as FrameworkElement;
            var group = GetFocusGroup(element);

            // Вытаскиваем старый элемент с заданной группой
            var oldElement = groupPairs.GetValue(group);

            // Если кликнули по тому же элементу
            if (Equals(oldElement, element))
                return;

            // Если старый элемент существует
            if (!Equals(oldElement, element) && oldElement != null)
                RemoveFocusElement(oldElement);

            // Устанавливаем в фокус нашу группу
            SetFocusElement(element);
        }

        #endregion

        #region Функции добавления/удаления элементов

        /// <summary>
        /// SetIsFocused(true) re-enters OnFocusedSetCallback only if the value actually changed.
        /// That call runs this method once more with the same data, and then it stops, because the
        /// second set is no change.
        /// </summary>
        private static void SetFocusElement(FrameworkElement element)
        {
            // Устанавливаем в фокус
            var group = GetFocusGroup(element);
            groupPairs.AddOrSet(group, element);
            SetIsFocused(element, true);
        }

        private static void RemoveFocusElement(FrameworkElement element)
        {
            // Убираем фокус
            var group = GetFocusGroup(element);
            groupPairs.RemoveIfExists(group);
            SetIsFocused(element, false);
        }

        #endregion
    }
}
