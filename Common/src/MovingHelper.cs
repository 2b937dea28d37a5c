using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Common
{
    /// <summary>
    ///     Класс методов-расширений для <see cref="FrameworkElement" />, предоставляющий перемещение элемента.
    ///     Свойства, определяющие перемещение, задаются прямо на элементе.
    /// </summary>
    public static class MovingHelper
    {
        #region EventArgs, EventHandlers

        /// <summary>
        ///     Класс, описывающий событие перемещения.
        /// </summary>
        public class MovedEventArgs : RoutedEventArgs
        {
            public Point Delta;
        }

        /// <summary>
        ///     Делегат обработчика события перемещения.
        /// </summary>
        /// <param name="sender">Элемент, который отправил событие.</param>
        /// <param name="args">Параметры события.</param>
        public delegate void MovedEventHandler(object sender, MovedEventArgs args);

        #endregion EventArgs, EventHandlers

        #region public Routed Events

        /// <summary>
        ///     Событие перемещения.
        /// </summary>
        public static readonly RoutedEvent MovedEvent;

        #endregion public Routed Events

        #region public static void Add/Remove MoveHandler(DependencyObject d, MovedEventHandler handler)

        /// <summary>
        ///     Присоединяет обработчик события перемещения.
        /// </summary>
        /// <param name="d">Элемент, к которому присоединяем обработчик перемещения.</param>
        /// <param name="handler">Обработчик, который хотим присоединить.</param>
        public static void AddMovedHandler(DependencyObject d, MovedEventHandler handler)
        {
            var uie = d as UIElement;
            uie?.AddHandler(MovedEvent, handler);
        }

        /// <summary>
        ///     Отсоединяет обработчик события перемещения.
        /// </summary>
        /// <param name="d">Элемент, от которого отсоединяем обработчик перемещения.</param>
        /// <param name="handler">Обработчик, который хотим отсоединить.</param>
        public static void RemoveMovedHandler(DependencyObject d, MovedEventHandler handler)
        {
            var uie = d as UIElement;
            uie?.RemoveHandler(MovedEvent, handler);
        }

        #endregion public static void Add/Remove MoveHandler(DependencyObject d, MovedEventHandler handler)

        #region public static Attached's Properties routines

        #region public static Enabled Property

        /// <summary>
        ///     Свойство, определяющее, можно ли перемещать элемент.
        /// </summary>
        public static readonly DependencyProperty EnabledProperty;

        /// <summary>
        ///     Получает значение свойства <see cref="EnabledProperty" />.
        /// </summary>
        /// <param name="obj">
        ///     Объект,
        ///     у которого спрашиваем значение <see cref="EnabledProperty" />
        /// </param>
        /// <returns>
        ///     Значение свойства <see cref="EnabledProperty" />
        ///     наследника <see cref="DependencyObject" />
        /// </returns>
        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool) obj.GetValue(EnabledProperty);
        }

        /// <summary>
        ///     Задает значение свойства <see cref="EnabledProperty" />.
        /// </summary>
        /// <param name="obj">Устанавливаемый объект.</param>
        /// <param name="value">Значение свойства <see cref="EnabledProperty" />.</param>
        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        #endregion public static Enabled Property

        #region public static MoveByLeftMouse Property

        public static readonly DependencyProperty MoveByLeftMouseProperty;

        /// <summary>
        ///     Получает значение свойства <see cref="MoveByLeftMouseProperty" />.
        /// </summary>
        /// <param name="obj">
        ///     Объект,
        ///     у которого спрашиваем значение <see cref="MoveByLeftMouseProperty" />
        /// </param>
        /// <returns>
        ///     Значение свойства <see cref="MoveByLeftMouseProperty" />
        ///     наследника <see cref="DependencyObject" />
        /// </returns>
        public static bool GetMoveByLeftMouse(DependencyObject obj)
        {
            return (bool) obj.GetValue(MoveByLeftMouseProperty);
        }

        /// <summary>
        ///     Задает значение свойства <see cref="MoveByLeftMouseProperty" />.
        /// </summary>
        /// <param name="obj">Устанавливаемый объект.</param>
        /// <param name="value">Значение свойства <see cref="MoveByLeftMouseProperty" />.</param>
        public static void SetMoveByLeftMouse(DependencyObject obj, bool value)
        {
            obj.SetValue(MoveByLeftMouseProperty, value);
        }

        #endregion public static MoveByLeftMouse Property

        #region public static MoveByRightMouse Property

        public static readonly DependencyProperty MoveByRightMouseProperty;

        /// <summary>
        ///     Получает значение свойства <see cref="MoveByRightMouseProperty" />.
        /// </summary>
        /// <param name="obj">
        ///     Объект,
        ///     у которого спрашиваем значение <see cref="MoveByRightMouseProperty" />
        /// </param>
        /// <returns>
        ///     Значение свойства <see cref="MoveByRightMouseProperty" />
        ///     наследника <see cref="DependencyObject" />
        /// </returns>
        public static bool GetMoveByRightMouse(DependencyObject obj)
        {
            return (bool) obj.GetValue(MoveByRightMouseProperty);
        }

        /// <summary>
        ///     Задает значение свойства <see cref="MoveByRightMouseProperty" />.
        /// </summary>
        /// <param name="obj">Устанавливаемый объект.</param>
        /// <param name="value">Значение свойства <see cref="MoveByRightMouseProperty" />.</param>
        public static void SetMoveByRightMouse(DependencyObject obj, bool value)
        {
            obj.SetValue(MoveByRightMouseProperty, value);
        }

        #endregion public static MoveByRightMouse Property

        #region public static ContainerType Property

        /// <summary>
        ///     Перечисление контейнеров, в которых происходит перемещение.
        /// </summary>
        public enum ContainerTypes
        {
            Grid,
            Canvas,
            Desktop,
            Popup,
            Regular
        }

        public enum MarginRestrictionTypes
        {
            None,
            LeftTop
        }

        /// <summary>
        ///     Свойство, отвечающее за тип контейнера, в котором размещается элемент.
        /// </summary>
        public static readonly DependencyProperty ContainerTypeProperty;

        /// <summary>
        ///     Получает значение свойства <see cref="ContainerTypeProperty" />.
        /// </summary>
        /// <param name="obj">
        ///     Объект,
        ///     у которого спрашиваем значение <see cref="ContainerTypeProperty" />
        /// </param>
        /// <returns>
        ///     Значение свойства <see cref="ContainerTypeProperty" />
        ///     наследника <see cref="DependencyObject" />
        /// </returns>
        public static ContainerTypes GetContainerType(DependencyObject obj)
        {
            return (ContainerTypes) obj.GetValue(ContainerTypeProperty);
        }

        /// <summary>
        ///     Задает значение свойства <see cref="ContainerTypeProperty" />.
        /// </summary>
        /// <param name="obj">Устанавливаемый объект.</param>
        /// <param name="value">Значение свойства <see cref="ContainerTypeProperty" />.</param>
        public static void SetContainerType(DependencyObject obj, ContainerTypes value)
        {
            obj.SetValue(ContainerTypeProperty, value);
        }

        #endregion public static ContainerType Property

        #region public static AllowCaptureMouse Property

        public static readonly DependencyProperty AllowCaptureMouseProperty;

        /// <summary>
        ///     Получает значение свойства <see cref="AllowCaptureMouseProperty" />.
        /// </summary>
        /// <param name="obj">
        ///     Объект,
        ///     у которого спрашиваем значение <see cref="AllowCaptureMouseProperty" />
        /// </param>
        /// <returns>
        ///     Значение свойства <see cref="AllowCaptureMouseProperty" />
        ///     наследника <see cref="DependencyObject" />
        /// </returns>
        public static bool GetAllowCaptureMouse(DependencyObject obj)
        {
            return (bool) obj.GetValue(AllowCaptureMouseProperty);
        }

        /// <summary>
        ///     Задает значение свойства <see cref="AllowCaptureMouseProperty" />.
        /// </summary>
        /// <param name="obj">Устанавливаемый объект.</param>
        /// <param name="value">Значение свойства <see cref="AllowCaptureMouseProperty" />.</param>
        public static void SetAllowCaptureMouse(DependencyObject obj, bool value)
        {
            obj.SetValue(AllowCaptureMouseProperty, value);
        }

        #endregion public static AllowCaptureMouse Property

        #region public static MarginRestriction Property

        public static readonly DependencyProperty MarginRestrictionProperty;

        /// <summary>
        ///     Получает значение свойства <see cref="MarginRestrictionProperty" />.
        /// </summary>
        /// <param name="obj">
        ///     Объект,
        ///     у которого спрашиваем значение <see cref="MarginRestrictionProperty" />
        /// </param>
        /// <returns>
        ///     Значение свойства <see cref="MarginRestrictionProperty" />
        ///     наследника <see cref="DependencyObject" />
        /// </returns>
        public static MarginRestrictionTypes GetMarginRestriction(DependencyObject obj)
        {
            return (MarginRestrictionTypes) obj.GetValue(MarginRestrictionProperty);
        }

        /// <summary>
        ///     Задает значение свойства <see cref="MarginRestrictionProperty" />.
        /// </summary>
        /// <param name="obj">Устанавливаемый объект.</param>
        /// <param name="value">Значение свойства <see cref="MarginRestrictionProperty" />.</param>
        public static void SetMarginRestriction(DependencyObject obj, MarginRestrictionTypes value)
        {
            obj.SetValue(MarginRestrictionProperty, value);
        }

        #endregion public static MarginRestriction Property

        #region public static SubsribeOnPreviewEvents Property

        public static readonly DependencyProperty SubsribeOnPreviewEventsProperty;

        /// <summary>
        ///     Получает значение свойства <see cref="SubsribeOnPreviewEventsProperty" />.
        /// </summary>
        /// <param name="obj">
        ///     Объект,
        ///     у которого спрашиваем значение <see cref="SubsribeOnPreviewEventsProperty" />
        /// </param>
        /// <returns>
        ///     Значение свойства <see cref="SubsribeOnPreviewEventsProperty" />
        ///     наследника <see cref="DependencyObject" />
        /// </returns>
        public static bool GetSubsribeOnPreviewEvents(DependencyObject obj)
        {
            return (bool) obj.GetValue(SubsribeOnPreviewEventsProperty);
        }

        /// <summary>
        ///     Задает значение свойства <see cref="SubsribeOnPreviewEventsProperty" />.
        /// </summary>
        /// <param name="obj">Устанавливаемый объект.</param>
        /// <param name="value">Значение свойства <see cref="SubsribeOnPreviewEventsProperty" />.</param>
        public static void SetSubsribeOnPreviewEvents(DependencyObject obj, bool value)
        {
            obj.SetValue(SubsribeOnPreviewEventsProperty, value);
        }

        #endregion public static SubsribeOnPreviewEvents Property

        #region public static PublishBoolEventContinuosly Property

        public static readonly DependencyProperty PublishBoolEventContinuoslyProperty;

        /// <summary>
        ///     Получает значение свойства <see cref="PublishBoolEventContinuoslyProperty" />.
        /// </summary>
        /// <param name="obj">
        ///     Объект,
        ///     у которого спрашиваем значение <see cref="PublishBoolEventContinuoslyProperty" />
        /// </param>
        /// <returns>
        ///     Значение свойства <see cref="PublishBoolEventContinuoslyProperty" />
        ///     наследника <see cref="DependencyObject" />
        /// </returns>
        public static bool GetPublishBoolEventContinuosly(DependencyObject obj)
        {
            return (bool) obj.GetValue(PublishBoolEventContinuoslyProperty);
        }

        /// <summary>
        ///     Задает значение свойства <see cref="PublishBoolEventContinuoslyProperty" />.
        /// </summary>
        /// <param name="obj">Устанавливаемый объект.</param>
        /// <param name="value">Значение свойства <see cref="PublishBoolEventContinuoslyProperty" />.</param>
        public static void SetPublishBoolEventContinuosly(DependencyObject obj, bool value)
        {
            obj.SetValue(PublishBoolEventContinuoslyProperty, value);
        }

        #endregion public static PublishBoolEventContinuosly Property

        #region public static Condition Property

        public static readonly DependencyProperty ConditionProperty;

        /// <summary>
        ///     Получает значение свойства <see cref="ConditionProperty" />.
        /// </summary>
        /// <param name="obj">
        ///     Объект,
        ///     у которого спрашиваем значение <see cref="ConditionProperty" />
        /// </param>
        /// <returns>
        ///     Значение свойства <see cref="ConditionProperty" />
        ///     наследника <see cref="DependencyObject" />
        /// </returns>
        public static Func<bool> GetCondition(DependencyObject obj)
        {
            return (Func<bool>) obj.GetValue(ConditionProperty);
        }

        /// <summary>
        ///     Задает значение свойства <see cref="ConditionProperty" />.
        /// </summary>
        /// <param name="obj">Устанавливаемый объект.</param>
        /// <param name="value">Значение свойства <see cref="ConditionProperty" />.</param>
        public static void SetCondition(DependencyObject obj, Func<bool> value)
        {
            obj.SetValue(ConditionProperty, value);
        }

        #endregion public static Condition Property

        #endregion public static Attached's Properties routines

        #region static constructor

        static MovingHelper()
        {
            MovedEvent = EventManager.RegisterRoutedEvent(
                "Moved",
                RoutingStrategy.Direct,
                typeof(MovedEventHandler),
                typeof(MovingHelper));

            EnabledProperty = DependencyProperty.RegisterAttached(
                "Enabled",
                typeof(bool),
                typeof(MovingHelper),
                new UIPropertyMetadata(false, OnEnabledChanged));

            MoveByLeftMouseProperty = DependencyProperty.RegisterAttached(
                "MoveByLeftMouse",
                typeof(bool),
                typeof(MovingHelper),
                new PropertyMetadata(false));

            MoveByRightMouseProperty = DependencyProperty.RegisterAttached(
                "MoveByRightMouse",
                typeof(bool),
                typeof(MovingHelper),
                new PropertyMetadata(false));

            ContainerTypeProperty = DependencyProperty.RegisterAttached(
                "ContainerType",
                typeof(ContainerTypes),
                typeof(MovingHelper),
                new UIPropertyMetadata(ContainerTypes.Grid));

            AllowCaptureMouseProperty = DependencyProperty.RegisterAttached(
                "AllowCaptureMouse",
                typeof(bool),
                typeof(MovingHelper),
                new UIPropertyMetadata(true));

            MarginRestrictionProperty = DependencyProperty
                .RegisterAttached("MarginRestriction", typeof(MarginRestrictionTypes), typeof(MovingHelper),
                    new PropertyMetadata(MarginRestrictionTypes.None));

            SubsribeOnPreviewEventsProperty = DependencyProperty
                .RegisterAttached("SubsribeOnPreviewEvents", typeof(bool),
                    typeof(MovingHelper), new PropertyMetadata(false));

            PublishBoolEventContinuoslyProperty = DependencyProperty.RegisterAttached(
                "PublishBoolEventContinuosly",
                typeof(bool),
                typeof(MovingHelper),
                new PropertyMetadata(false));

            ConditionProperty = DependencyProperty.RegisterAttached(
                "Condition",
                typeof(Func<bool>),
                typeof(MovingHelper),
                new PropertyMetadata(null));
        }

        #endregion static constructor

        #region private static methods

        /// <summary>
        /// Subscribes only when Enabled turns true and only once the element raises Loaded, so the
        /// button flags and SubsribeOnPreviewEvents must already be set by then. Setting Enabled
        /// back to false attaches nothing new and detaches nothing; OnMouseButtonDown rejects the
        /// press instead. Each true transition adds another Loaded handler, so toggling Enabled
        /// repeatedly, or a Loaded that fires again, stacks duplicate subscriptions.
        /// </summary>
        private static void OnEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs eventArgs)
        {
            // The cast throws for any DependencyObject that is not a FrameworkElement.
            FrameworkElement el = (FrameworkElement) d;

            if ((bool) eventArgs.NewValue)
            {
                el.Loaded += (s, e1) =>
                {
                    // Preview subscriptions take precedence: with both buttons flagged, only the
                    // right button is wired through the preview events here. The left button then
                    // also gets the bubbling handlers below, so a left press still works, but
                    // MouseMove is skipped for it because PreviewMouseMove already covers moves.
                    if (GetSubsribeOnPreviewEvents(el))
                    {
                        if (GetMoveByRightMouse(el))
                        {
                            el.PreviewMouseRightButtonDown += OnMouseButtonDown;
                            el.PreviewMouseRightButtonUp += OnMouseButtonUp;
                            el.PreviewMouseMove += OnMouseMove;
                        }
                        else if (GetMoveByLeftMouse(el))
                        {
                            el.PreviewMouseLeftButtonDown += OnMouseButtonDown;
                            el.PreviewMouseLeftButtonUp += OnMouseButtonUp;
                            el.PreviewMouseMove += OnMouseMove;
                        }
                    }
                    else
                    {
                        if (GetMoveByRightMouse(el))
                        {
                            el.MouseRightButtonDown += OnMouseButtonDown;
                            el.MouseRightButtonUp += OnMouseButtonUp;
                            el.MouseMove += OnMouseMove;
                        }
                    }
                    // Runs whatever the preview setting is. With preview and left-only, the left
                    // button ends up on both preview and bubbling events, so OnMouseButtonDown and
                    // OnMouseButtonUp run twice per click, and OnMouseMove is hooked only through
                    // PreviewMouseMove.
                    if (GetMoveByLeftMouse(el))
                    {
                        el.MouseLeftButtonDown += OnMouseButtonDown;
                        el.MouseLeftButtonUp += OnMouseButtonUp;

                        // MouseMove is added only when the right-button branch has not already
                        // hooked a move handler. This keeps OnMouseMove from running twice per
                        // move, which would double-count the delta.
                        if (!GetMoveByRightMouse(el))
                        {
                            el.MouseMove += OnMouseMove;
                        }
                    }
                };
            }
        }

        /// <summary>
        /// Drag state is static and shared by every element using this helper. It assumes only one
        /// drag at a time across the whole application.
        /// </summary>
        private static Point _totalDelta;

        private static Point _lastPosition;

        private static bool _isMouseDown;

        private static bool _isMoved;

        /// <summary>
        /// Starts a drag only when Enabled is true and Condition is either unset or returns true. A
        /// null Condition means there is no restriction. The position is read in screen coordinates
        /// so that moving a window does not shift the reference point under the cursor.
        /// </summary>
        private static void OnMouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            var uie = sender as UIElement;

            if (!GetEnabled(uie))
                return;

            if (GetCondition(uie) != null)
            {
                if (!GetCondition(uie)())
                {
                    return;
                }
            }
            // Capture keeps MouseMove and the button-up arriving at this element after the cursor
            // leaves it. Without capture, a fast drag can lose the release, and _isMouseDown stays
            // true.
            if (GetAllowCaptureMouse(uie))
                uie.CaptureMouse();
            _lastPosition = MousePositionProvider.GetMousePositionOnScreen();

            // The accumulated delta restarts with each press, so the single Moved event raised on
            // release reports only this drag.
            _totalDelta = new Point();
            _isMouseDown = true;
        }

        /// <summary>
        /// Fires for every move over the element, including when no button is held. Movement
        /// happens only if the flagged button is physically pressed and a press passed
        /// OnMouseButtonDown. For example, _lastPosition (100,50) and p (112,47) give dx 12 and dy
        /// -3.
        /// </summary>
        private static void OnMouseMove(object sender, MouseEventArgs e)
        {
            var p = MousePositionProvider.GetMousePositionOnScreen();
            var asDo = (DependencyObject) sender;

            // Mouse.LeftButton and Mouse.RightButton are read live rather than taken from the
            // event, so a button released outside the window stops the move even if the up event
            // was missed.
            if (((GetMoveByLeftMouse(asDo) && Mouse.LeftButton == MouseButtonState.Pressed)
                 || (GetMoveByRightMouse(asDo) && Mouse.RightButton == MouseButtonState.Pressed))
                && _isMouseDown)
            {
                _isMoved = true;

                double dx = p.X - _lastPosition.X;
                double dy = p.Y - _lastPosition.Y;

                var el = (FrameworkElement) sender;

                var contType = GetContainerType(el);

                switch (contType)
                {
                    // For Grid, the element is shifted through its Margin, so alignment decides
                    // the visual effect; a Right or Bottom alignment would not follow Left/Top in
                    // the same way.
                    case ContainerTypes.Grid:
                        el.Margin = el.Margin.Shift(dx, dy, 0, 0);
                        break;

                    // Canvas.GetLeft returns NaN when Left was never set, and NaN plus dx stays
                    // NaN. The element therefore needs explicit Canvas.Left and Canvas.Top for
                    // this to move it.
                    case ContainerTypes.Canvas:
                        Canvas.SetLeft(el, Canvas.GetLeft(el) + dx);
                        Canvas.SetTop(el, Canvas.GetTop(el) + dy);
                        break;
                    // Desktop assumes the element is a Window; for any other element the as-cast
                    // yields null and the assignment throws.
                    case ContainerTypes.Desktop:
                        (el as Window).Left += dx;
                        (el as Window).Top += dy;
                        break;
                }

                _totalDelta = _totalDelta.Shift(dx, dy);

                // The restriction is applied after the move, so the element can only cross the
                // left or top edge between moves. _totalDelta still holds the unclamped dx and dy,
                // so the reported delta can exceed the actual shift.
                CorrectMargin(el);

                // In continuous mode, each move raises Moved with only this step's delta, and the
                // release raises nothing.
                if (GetPublishBoolEventContinuosly(asDo))
                {
                    el.RaiseEvent(new MovedEventArgs()
                    {
                        RoutedEvent = MovedEvent,
                        Delta = new Point(dx, dy)
                    });
                }
            }
            // Updated on every move, pressed or not, so the first step of a drag is measured from
            // the latest known position rather than from a stale one.
            _lastPosition = p;
        }

        /// <summary>
        /// Capture is released and the press flag cleared even when nothing moved. A click with no
        /// movement raises no event and leaves the event unhandled, so ordinary click handling
        /// still works.
        /// </summary>
        private static void OnMouseButtonUp(object sender, MouseButtonEventArgs e)
        {
            var el = sender as FrameworkElement;

            if (GetAllowCaptureMouse(el))
                el.ReleaseMouseCapture();
            _isMouseDown = false;
            if (!_isMoved)
                return;
            _isMoved = false;
            // When continuous publishing is off, one Moved event carries the sum of all steps in
            // the drag. For example, steps (12,-3) and (5,4) report (17,1).
            if (!GetPublishBoolEventContinuosly(el))
                el.RaiseEvent(new MovedEventArgs()
                {
                    RoutedEvent = MovedEvent,
                    Delta = _totalDelta
                });
            // A completed drag is marked handled so that a drag release is not also processed as a
            // click by later handlers.
            e.Handled = true;
        }

        /// <summary>
        /// Only LeftTop clamps anything. It pushes a negative left or top margin back to 0. It acts
        /// on Margin only, so it has no effect for Canvas or Desktop positioning.
        /// </summary>
        private static void CorrectMargin(FrameworkElement element)
        {
            var mrt = GetMarginRestriction(element);

            switch (mrt)
            {
                case MarginRestrictionTypes.None:
                    return;
                case MarginRestrictionTypes.LeftTop:
                    if (element.Margin.Left < 0)
                        element.ShiftMargin(-element.Margin.Left, 0);
                    if (element.Margin.Top < 0)
                        element.ShiftMargin(0, -element.Margin.Top);
                    break;
            }
        }

        #region methods MovingHelperExtensions

        /// <summary>
        /// Turns on left-button dragging of the whole window and returns the window, so calls can
        /// be chained. With false it clears only the left-button flag; Enabled and the container
        /// type stay as they were. The flag is read at Loaded time, so the call must come before
        /// the window loads to take effect.
        /// </summary>
        public static T ToMoveWindowByLeftMouse<T>(this T wnd, bool value = true) where T : Window
        {
            if (value)
            {
                SetEnabled(wnd, true);
                SetMoveByLeftMouse(wnd, true);
                SetContainerType(wnd, ContainerTypes.Desktop);
            }
            else
                SetMoveByLeftMouse(wnd, false);

            return wnd;
        }

        /// <summary>
        /// Like the left-button variant, but with false it changes nothing at all. Enabled is set
        /// only when it is off, which avoids a second true transition that would stack another
        /// Loaded subscription.
        /// </summary>
        public static T ToMoveByRightMouse<T>(this T wnd, bool condition = true) where T : Window
        {
            if (condition)
            {
                if (!GetEnabled(wnd))
                    SetEnabled(wnd, true);
                SetMoveByRightMouse(wnd, true);
                SetContainerType(wnd, ContainerTypes.Desktop);
            }
            return wnd;
        }

        #endregion methods MovingHelperExtensions

        #endregion private static methods
    }
}
