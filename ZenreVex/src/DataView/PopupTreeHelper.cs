using System;
using System.Windows;
using System.Windows.Input;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Контроллер для popup деревьев. Закрывает окна при потере фокуса.
    /// </summary>
    public static class PopupTreeHelper
    {
        public const int BaseClosingPopupsDelaysMs = 300;

        /// <summary>
        /// Guid - общий для всех окон одного дерева popup-ов. Нужен для определения связи между деревьями popup-ов.
        /// Два popup-а принадлежат одному дереву, если один popup является предком второго или наоборот. И соответственно их Guid одинаковый.
        /// И, соответственно, наоборот, два popup-а принадлежат разным деревьям, если они не являются предком или потомком друг друга.
        /// И, соответственно, их Guid разные.
        /// </summary>
        /// <remarks>Требуется для более точного контроля.
        /// Например, чтобы при сдвигании мыши из одного дерева popup-ов в другое дерево их состояние не бросалось.</remarks>
        public static readonly DependencyProperty GuidProperty =
            DependencyProperty.RegisterAttached("Guid", typeof(Guid), typeof(PopupTreeHelper),
                new FrameworkPropertyMetadata(Guid.Empty)); // при хранении guid в строке будут нюансы: она может быть указана в скобках или без скобок - добавляя сложности.

        /// <summary>
        /// Parent element (usually PopupBox or Button).
        /// </summary>
        public static readonly DependencyProperty ParentElementProperty = DependencyProperty.RegisterAttached("ParentElement", typeof(UIElement), typeof(PopupTreeHelper), new PropertyMetadata(null));

        /// <summary>
        /// Link between the element from which the popup is opened (UIElement) and the popup itself (Window).
        /// </summary>
        public static readonly DependencyProperty ChildPopupWindowProperty = DependencyProperty.RegisterAttached("ChildPopupWindow", typeof(Window), typeof(PopupTreeHelper), new PropertyMetadata(null));

        public static readonly DependencyProperty CreatePopupFuncProperty = DependencyProperty.RegisterAttached("CreatePopupFunc", typeof(Func<Window>), typeof(PopupTreeHelper), new PropertyMetadata(null));
        public static readonly DependencyProperty ParentDrawnElementProperty = DependencyProperty.RegisterAttached("ParentDrawnElement", typeof(object), typeof(PopupTreeHelper), new PropertyMetadata(null));
        public static readonly DependencyProperty MouseLocationWhenOpenedProperty = DependencyProperty.RegisterAttached("MouseLocationWhenOpened", typeof(Point), typeof(PopupTreeHelper), new PropertyMetadata(default(Point)));

        public static Point GetMouseLocationWhenOpened(DependencyObject obj)
        {
            return (Point)obj.GetValue(MouseLocationWhenOpenedProperty);
        }

        public static void SetMouseLocationWhenOpened(DependencyObject obj, Point value)
        {
            obj.SetValue(MouseLocationWhenOpenedProperty, value);
        }

        public static object GetParentDrawnElement(DependencyObject obj)
        {
            return obj.GetValue(ParentDrawnElementProperty);
        }

        public static void SetParentDrawnElement(this DependencyObject obj, object value)
        {
            obj.SetValue(ParentDrawnElementProperty, value);
        }

        public static Func<Window> GetCreatePopupFunc(DependencyObject obj)
        {
            return (Func<Window>)obj.GetValue(CreatePopupFuncProperty);
        }

        public static void SetCreatePopupFunc(DependencyObject obj, Func<Window> value)
        {
            obj.SetValue(CreatePopupFuncProperty, value);
        }

        public static Guid GetGuid(DependencyObject obj)
        {
            return (Guid)obj.GetValue(GuidProperty);
        }

        public static void SetGuid(DependencyObject obj, Guid value)
        {
            obj.SetValue(GuidProperty, value);
        }

        public static UIElement GetParentElement(DependencyObject obj)
        {
            return (UIElement)obj.GetValue(ParentElementProperty);
        }

        public static void SetParentElement(this DependencyObject obj, UIElement value)
        {
            obj.SetValue(ParentElementProperty, value);
        }

        public static Window GetChildPopupWindow(DependencyObject obj)
        {
            return (Window)obj.GetValue(ChildPopupWindowProperty);
        }

        public static void SetChildPopupWindow(this DependencyObject obj, Window value)
        {
            obj.SetValue(ChildPopupWindowProperty, value);
        }

        /// <summary>
        /// Событие на родительских элементах UIElement, de-facto обработчик события MouseEvent.
        /// Открывает дочернее окно и добавляет на это окно обработчик ухода мыши.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public static void OnMouseHovered(object sender, RoutedEventArgs e)
        {
            try
            {
                var rootElement = (UIElement)sender;
                // A visible popup already opened from this element means the hover is repeated;
                // opening another would stack a second window for the same element.
                if (GetChildPopupWindow(rootElement)?.IsVisible == true)
                {
                    return;
                }

                // Throws if no CreatePopupFunc was attached; the catch below logs it as a warning
                // instead of letting the mouse event fail.
                var childPopup = GetCreatePopupFunc(rootElement).Invoke();

                if (childPopup != null)
                {
                    SetChildPopupWindow(rootElement, childPopup);
                    SetMouseLocationWhenOpened(childPopup, MouseHelper.GetMousePositionOnScreen());

                    // initialize child popup
                    var parentWindow = global::Common.UIElementExtensions.FindParentWindow(rootElement);
                    if (parentWindow != null)
                    {
                        // Records the new popup on the window that hosts the element as well, so
                        // CloseAllChildPopups can walk the chain from that window down.
                        PopupTreeHelper.SetChildPopupWindow(parentWindow, childPopup);
                    }
                    // The leave handler is attached before Show so that a popup opened directly
                    // under the cursor still receives its first MouseLeave.
                    childPopup.MouseLeave += OnMouseLeavePopup;
                    //Init guid - один и тот же для всех окон одного дерева
                    SetGuid(rootElement, childPopup);
                    PopupTreeHelper.SetParentElement(childPopup, rootElement);

                    childPopup.Show();
                }
            }
            catch (Exception ex)
            {
                LogSessions.Main.LogExceptionUnique("in PopupTreeHelper.OnMouseHovered", ex, null, Level.Warning);
            }
        }
        
        /// <summary>
        /// Мышь покинула popup. Закрываем popup-ы дерева в зависимости от того, куда переместилась мышь.
        /// </summary>
        /// <param name="sender">popup</param>
        /// <param name="e"></param>
        public static void OnMouseLeavePopup(object sender, MouseEventArgs e)
        {
            var childPopupWindow = (Window)sender;
            var childPopupGuid = GetGuid(childPopupWindow);

            //это проверка на случай, когда mouselive вызвался на открываемом окне.
            //Это возникло, когда я оставил ширину окна 100% - и тогда сначала открывалось окно под курсором мыши.
            var elementUnderMouse = HitTestHelper.GetElementUnderMouse();
            if (elementUnderMouse == null)
            {
                ClosePopupsTree(childPopupGuid);
                return;
            }
            // The mouse moved onto the element that opened this popup, so the popup stays open.
            if (Equals(GetChildPopupWindow(elementUnderMouse), childPopupWindow))
            {
                return;
            }

            var elUnderMouseParentWindow = global::Common.UIElementExtensions.FindParentWindow(elementUnderMouse);
            if (elUnderMouseParentWindow == null)
            {
                ClosePopupsTree(childPopupGuid);
                return;
            }
            var parentGuid = GetGuid(elUnderMouseParentWindow);

            // The mouse is still inside the same tree, in an ancestor window, so only the popups
            // below that window close and the ancestor chain stays.
            if (parentGuid.Equals(childPopupGuid))
            {
                CloseAllChildPopups(elUnderMouseParentWindow);
                return;
            }

            // The mouse moved into another tree or a window without a Guid; this whole tree
            // closes, leaving the other tree as it is.
            ClosePopupsTree(childPopupGuid);
        }

        /// <summary>
        /// Обработчик ухода мыши с корневого элемента.
        /// С задержкой закрывает дерево popup-ов или дочерние popup-ы, если мышь не перешла в дочерний popup.
        /// </summary>
#pragma warning disable VSTHRD100 // Avoid "async void" methods
        public static async void OnMousLeaveRootElement(object sender, MouseEventArgs e)
        {
            var elementUnderMouse = HitTestHelper.GetElementUnderMouse();
            var rootElement = (UIElement)sender;
            var guid = GetGuid(rootElement);

            if (elementUnderMouse == null)
            {
                // The second lambda is checked after the delay and decides whether the close still
                // happens; returning true means the mouse did not reach the root's own popup in
                // time.
                await ActionDelayHelper.ExecuteWithDelayAsync(() => ClosePopupsTree(guid), () =>
                {
                    var currentElementUnderMouse = HitTestHelper.GetElementUnderMouse();
                    if (currentElementUnderMouse == null)
                    {
                        return true;
                    }

                    var rootChildPopup = GetChildPopupWindow(rootElement);
                    if (rootChildPopup == null)
                    {
                        return true;
                    }

                    // Closing is cancelled only when the cursor is now over the popup this element
                    // opened, which covers moving from the element across a gap into its popup.
                    return !Equals(global::Common.UIElementExtensions.FindParentWindow(currentElementUnderMouse), rootChildPopup);
                }, GetDelayMs(null));
                return;
            }

            // ChildPopupWindow holds a Window, so this comparison with a UIElement is true only if
            // the element under the mouse is this same object.
            if (Equals(GetChildPopupWindow(elementUnderMouse), rootElement))
            {
                return;
            }

            var elUnderMouseParentWindow = global::Common.UIElementExtensions.FindParentWindow(elementUnderMouse);
            // The mouse went to another window of the same tree, for example the parent popup, so
            // only the descendants of that window close, not the whole tree.
            if (elUnderMouseParentWindow != null && GetGuid(elUnderMouseParentWindow).Equals(guid))
            {
                var childPopupWindow = GetChildPopupWindow(rootElement);
                if (childPopupWindow != null)
                {
                    // The close acts on the window under the mouse at leave time, but whether it
                    // runs depends on where the mouse is once the delay is over.
                    await ActionDelayHelper.ExecuteWithDelayAsync(() => CloseAllChildPopups(elUnderMouseParentWindow), () =>
                    {
                        var currentElementUnderMouse = HitTestHelper.GetElementUnderMouse();
                        Window parentWindow;

                        if (currentElementUnderMouse == null)
                        {
                            parentWindow = null;
                        }
                        else
                        {
                            parentWindow = global::Common.UIElementExtensions.FindParentWindow(currentElementUnderMouse);
                        }

                        // A null window, meaning nothing under the mouse, never equals the popup,
                        // so in that case the close goes ahead.
                        return !Equals(parentWindow, childPopupWindow);
                    }, GetDelayMs(childPopupWindow));
                }
                return;
            }

            // Neither the element's own popup nor the same tree is under the mouse; the whole tree
            // closes after the delay unless the mouse has reached this popup by then.
            var popupWindow = GetChildPopupWindow(rootElement);
            if (popupWindow != null)
            {
                await ActionDelayHelper.ExecuteWithDelayAsync(() => ClosePopupsTree(guid), () =>
                {
                    var currentElementUnderMouse = HitTestHelper.GetElementUnderMouse();
                    Window parentWindow;

                    if (currentElementUnderMouse == null)
                    {
                        parentWindow = null;
                    }
                    else
                    {
                        parentWindow = global::Common.UIElementExtensions.FindParentWindow(currentElementUnderMouse);
                    }

                    return !Equals(parentWindow, popupWindow);
                }, GetDelayMs(popupWindow));
            }
        }
#pragma warning restore VSTHRD100 // Avoid "async void" methods

        /// <summary>
        /// Определяет, находится ли мышь в данный момент над popup деревом, с данным Guid.
        /// </summary>
        public static bool IsMouseOverPopupTree(Guid popupTreeGuid)
        {
            var elementUnderMouse = HitTestHelper.GetElementUnderMouse();

            if (elementUnderMouse == null)
            {
                return false;
            }

            // The Guid set on the hit element itself is read, and otherwise the Guid of its window,
            // since ordinary content of a popup carries no Guid of its own.
            if (GetGuid(elementUnderMouse) == popupTreeGuid)
            {
                return true;
            }

            var elementWindow = global::Common.UIElementExtensions.FindParentWindow(elementUnderMouse);
            return elementWindow != null && GetGuid(elementWindow) == popupTreeGuid;
        }

        /// <summary>
        /// Берём Guid родительского окна элемента (или создаём новый, если его нет) и устанавливаем его элементу и popup-окну.
        /// </summary>
        public static void SetGuid(this UIElement rootElement, Window popupWindow)
        {
            var popupParentWindow = global::Common.UIElementExtensions.FindParentWindow(rootElement);

            Guid guid;
            // A window that already has a Guid passes it on, so every nested popup shares the
            // root's Guid; a top-level window with Guid.Empty starts a new tree.
            if (popupParentWindow != null && popupParentWindow.GetValue(GuidProperty) is Guid guidWnd && guidWnd != Guid.Empty)
            {
                guid = guidWnd;
            }
            else
            {
                guid = Guid.NewGuid();
            }

            SetGuid(rootElement, guid);
            SetGuid(popupWindow, guid);
        }

        /// <summary>
        /// Закрыть все незакреплённые popup-ы дерева с данным Guid.
        /// </summary>
        /// <param name="guid"></param>
        public static void ClosePopupsTree(Guid guid)
        {
            // Guid.Empty is the default for every element, so matching on it would close every
            // unpinned window that is not in any tree.
            if (guid == Guid.Empty)
            {
                return;
            }

            //close all popup with this guid
            AppWindowsHelper.CloseWindows(x => PopupTreeHelper.GetGuid(x) == guid && !PinableWindowHelper.GetIsPinned(x));
        }

        /// <summary>
        /// for closing root element popup
        /// </summary>
        /// <param name="el"></param>
        public static void CloseAllChildPopupsOfParentWindow(this UIElement el)
        {
            var elParentWindow = global::Common.UIElementExtensions.FindParentWindow(el);
            // FindParentWindow may return null; CloseAllChildPopups then does nothing.
            CloseAllChildPopups(elParentWindow);
        }

        /// <summary>
        /// Закрывает всю последовательность дочерних subwindow
        /// </summary>
        public static void CloseAllChildPopups(Window popup)
        {
            if (popup == null)
            {
                return;
            }

            var childPopupWindow = GetChildPopupWindow(popup);

            // Follows ChildPopupWindow links down the chain: a closed or pinned window's link is
            // still read, so popups below a pinned one are closed as well.
            while (childPopupWindow != null)
            {
                PinableWindowHelper.CloseIfNotPinned(childPopupWindow);
                childPopupWindow = GetChildPopupWindow(childPopupWindow);
            }
        }

        /// <summary>
        /// The window is not used; every caller gets baseDelayMs, by default 300 ms.
        /// </summary>
        public static int GetDelayMs(Window wnd, int baseDelayMs = BaseClosingPopupsDelaysMs)
        {
            return baseDelayMs;
        }

        /// <summary>
        /// Position and size arguments are ignored; the result is always baseDelayMs.
        /// </summary>
        public static int GetDelayMs(double popupX, double popupY, double popupWidth, double popupHeight, Point initialMousePosition, Point currentMousePosition, int baseDelayMs)
        {
            return baseDelayMs;
        }
    }
}
