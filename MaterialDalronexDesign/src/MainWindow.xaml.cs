/*
 * Gives a borderless window its own title bar, caption buttons, drag area, resize edges and
 * navigation drawer, all taken from named parts of its control template. OnApplyTemplate looks up
 * these parts, wires their events and hooks the native window procedure. The resize rectangles
 * pass an edge code to DragResize, which sends it to the native window through the handle stored
 * at SourceInitialized. The hook catches one message, whose lParam points to a MinMaxInfo, and
 * fills it from the nearest monitor's work area. A maximized window therefore fills only that work
 * area.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using MaterialDalronexDesign.Controls;

namespace MaterialDalronexDesign
{
    /// <summary>
    /// CanMove and CanResize are read once, in OnApplyTemplate, so changing them later does not add
    /// or remove the drag and resize handlers.
    /// </summary>
    public class MaterialWindow: Window
    {
        #region Structs
        /// <summary>
        /// Marshal.PtrToStructure and StructureToPtr copy this struct to and from native memory in
        /// field order. The five points must stay in this order, and no field may be added.
        /// </summary>
        private struct MinMaxInfo
        {
            public NativePoint Reserved;
            public NativePoint MaxSize;
            public NativePoint MaxPosition;
            public NativePoint MinTrackSize;
            public NativePoint MaxTrackSize;
        }

        private struct NativePoint
        {
            public int X;
            public int Y;

            public NativePoint(int x, int y)
            {
                X = x;
                Y = y;
            }
        }


        /// <summary>
        /// Only ints are used, in Left, Top, Right, Bottom order, so the struct matches the
        /// rectangles that GetMonitorInfo fills inside MonitorInfo.
        /// </summary>
        private struct NativeRect
        {
            public int Left;           
            public int Top;
            public int Right;          
            public int Bottom;

            public NativeRect(int left, int top, int right, int bottom)
            {
                Left = left;
                Top = top;
                Right = right;
                Bottom = bottom;
            }
        }


        /// <summary>
        /// Size must hold the struct's byte size before GetMonitorInfo is called, and the field
        /// order must not change.
        /// </summary>
        private struct MonitorInfo
        {
            public int Size;

            public NativeRect MonitorRect;

            public NativeRect WorkRect;

            public uint Flags;
        }

        /// <summary>
        /// WmGetMinMaxInfo does not use these values. DragResize adds each one to 61440 to build
        /// the wParam it sends, so renumbering them changes which edge moves.
        /// </summary>
        private enum ResizeEdge
        {
            Left = 1,
            Right = 2,
            Top = 3,
            TopLeft = 4,
            TopRight = 5,
            Bottom = 6,
            BottomLeft = 7,
            BottomRight = 8
        }
        #endregion


        #region Dependency Properties

        public static double ShadowMarginShift = 10;
        public const double TitleMinHeightDefault = 30;

        /// <summary>
        /// When set, this action runs instead of Close, so the window closes only if the action
        /// closes it.
        /// </summary>
        public static readonly DependencyProperty OnCloseButtonClickProperty =
            DependencyProperty.Register("OnCloseButtonClick", typeof(Action), typeof(MaterialWindow), new PropertyMetadata(null));

        public static readonly DependencyProperty CanMoveProperty =
            DependencyProperty.Register("CanMove", typeof(bool), typeof(MaterialWindow), new PropertyMetadata(true));

        public static readonly DependencyProperty CanResizeProperty =
            DependencyProperty.Register("CanResize", typeof(bool), typeof(MaterialWindow), new PropertyMetadata(true));

        public static readonly DependencyProperty IsMaximizeAllowedProperty =
            DependencyProperty.Register("IsMaximizeAllowed", typeof(bool), typeof(MaterialWindow), new PropertyMetadata(true));

        public static readonly DependencyProperty IsMinimizeAllowedProperty =
            DependencyProperty.Register("IsMinimizeAllowed", typeof(bool), typeof(MaterialWindow), new PropertyMetadata(true));

        public static readonly DependencyProperty TitleBackgroundBrushProperty =
            DependencyProperty.Register("TitleBackgroundBrush", typeof(Brush), typeof(MaterialWindow), new PropertyMetadata(null));

        public static readonly DependencyProperty TitleHoveredElementsBackgroundBrushProperty =
            DependencyProperty.Register("TitleHoveredElementsBackgroundBrush", typeof(Brush), typeof(MaterialWindow), new PropertyMetadata(null));

        public static readonly DependencyProperty TitleMinHeightProperty =
            DependencyProperty.Register("TitleMinHeight", typeof(double), typeof(MaterialWindow), new PropertyMetadata(TitleMinHeightDefault));

        public static readonly DependencyProperty HeaderProperty =
            DependencyProperty.Register("Header", typeof(object), typeof(MaterialWindow), new PropertyMetadata(null));

        public static readonly DependencyProperty TitleContentProperty =
            DependencyProperty.Register("TitleContent", typeof(FrameworkElement), typeof(MaterialWindow), new PropertyMetadata(null));


        /// <summary>
        /// The default is uneven (9, 12, 12, 18), more on the right and bottom than on the left and
        /// top.
        /// </summary>
        public static readonly DependencyProperty ShadowMarginProperty =
            DependencyProperty.Register("ShadowMargin", typeof(Thickness), typeof(MaterialWindow), new PropertyMetadata(new Thickness(9, 12, 12, 18)));


        public static readonly DependencyProperty NavigationMenuContentProperty =
            DependencyProperty.Register("NavigationMenuContent", typeof(FrameworkElement), typeof(MaterialWindow), new PropertyMetadata(null));
        #endregion


        #region Variables
        /// <summary>
        /// Both of these fields stay null if the template lacks the part, and the cast throws if
        /// the part has another type.
        /// </summary>
        private Drawer mNavigationDrawerPart;
        private ToggleButton mNavigationToggleButton;

        /// <summary>
        /// Set in SourceInitialized, and DragResize uses it for the window handle, so resizing
        /// needs the source to exist first.
        /// </summary>
        private HwndSource mSource;

        private const int MonitorDefaultToNull = 0;
        private const int MonitorDefaultToPrimary = 1;
        private const int MonitorDefaultToNearest = 2;
        #endregion


        #region CLR Properties

        public Action OnCloseButtonClick
        {
            get { return (Action)GetValue(OnCloseButtonClickProperty); }
            set { SetValue(OnCloseButtonClickProperty, value); }
        }

        public bool CanMove
        {
            get { return (bool)GetValue(CanMoveProperty); }
            set { SetValue(CanMoveProperty, value); }
        }

        public bool CanResize
        {
            get { return (bool)GetValue(CanResizeProperty); }
            set { SetValue(CanResizeProperty, value); }
        }

        public bool IsMaximizeAllowed
        {
            get { return (bool)GetValue(IsMaximizeAllowedProperty); }
            set { SetValue(IsMaximizeAllowedProperty, value); }
        }

        public bool IsMinimizeAllowed
        {
            get { return (bool)GetValue(IsMinimizeAllowedProperty); }
            set { SetValue(IsMinimizeAllowedProperty, value); }
        }

        public Brush TitleBackgroundBrush
        {
            get { return (Brush)GetValue(TitleBackgroundBrushProperty); }
            set { SetValue(TitleBackgroundBrushProperty, value); }
        }

        public Brush TitleHoveredElementsBackgroundBrush
        {
            get { return (Brush)GetValue(TitleHoveredElementsBackgroundBrushProperty); }
            set { SetValue(TitleHoveredElementsBackgroundBrushProperty, value); }
        }

        public double TitleMinHeight
        {
            get { return (double)GetValue(TitleMinHeightProperty); }
            set { SetValue(TitleMinHeightProperty, value); }
        }

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public FrameworkElement TitleContent
        {
            get { return (FrameworkElement)GetValue(TitleContentProperty); }
            set { SetValue(TitleContentProperty, value); }
        }

        public Thickness ShadowMargin
        {
            get { return (Thickness)GetValue(ShadowMarginProperty); }
            set { SetValue(ShadowMarginProperty, value); }
        }

        public FrameworkElement NavigationMenuContent
        {
            get { return (FrameworkElement)GetValue(NavigationMenuContentProperty); }
            set { SetValue(NavigationMenuContentProperty, value); }
        }
        #endregion


        /// <summary>
        /// Without this override the window would use the plain Window style instead of a theme
        /// style keyed on MaterialWindow.
        /// </summary>
        static MaterialWindow()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MaterialWindow), new FrameworkPropertyMetadata(typeof(MaterialWindow)));
        }

        #region Functions - Private

        /// <summary>
        /// Each access calls GetTemplateChild again and gets null when the template has no such
        /// part. The Button casts throw if the part has another type, while PART_ResizeGrid uses as
        /// and yields null instead.
        /// </summary>
        private Button PART_CloseButton => (Button)GetTemplateChild("PART_CloseButton");
        private Button PART_MinimizeButton => (Button)GetTemplateChild("PART_MinimizeButton");
        private Button PART_MaximizeButton => (Button)GetTemplateChild("PART_MaximizeButton");
        private FrameworkElement PART_DraggingArea => (FrameworkElement)GetTemplateChild("PART_DraggingArea");
        private Grid PART_ResizeGrid => GetTemplateChild("PART_ResizeGrid") as Grid;


        protected override void OnInitialized(EventArgs e)
        {
            SourceInitialized += (sender, args) =>
            {
                // PresentationSource exists only after SourceInitialized fires, so the source is
                // captured here rather than in the constructor.
                mSource = (HwndSource)PresentationSource.FromVisual(this);
            };

            base.OnInitialized(e);
        }


        public override void OnApplyTemplate()
        {
            mNavigationDrawerPart = (Drawer)GetTemplateChild("PART_NavigationDrawer");
            mNavigationToggleButton = (ToggleButton)GetTemplateChild("PART_NavigationToggleButton");

            /* for fullscreen workaround */
            var windowHandle = new WindowInteropHelper(this).Handle;
            // The hook is added on each template application, and it runs ahead of WPF's own
            // handling of the message.
            HwndSource.FromHwnd(windowHandle).AddHook(WindowProc);


            base.OnApplyTemplate();


            if (PART_CloseButton != null)
                PART_CloseButton.Click += CloseButton_Click;

            if (PART_MaximizeButton != null)
                PART_MaximizeButton.Click += MaximizeButton_Click;

            if (PART_MinimizeButton != null)
                PART_MinimizeButton.Click += MinimizeButton_Click;

            // The handler reads both fields without a null check, so it is attached only when both
            // parts exist.
            if (mNavigationDrawerPart != null && mNavigationToggleButton != null)
                PreviewMouseLeftButtonUp += MaterialWindow_PreviewMouseLeftButtonUp;

            // This runs for every window, with or without resize parts, so a resize cursor is
            // reset once the mouse leaves a resize rectangle.
            PreviewMouseMove += OnPreviewMouseMove;

            if (PART_DraggingArea != null && CanMove)
            {
                PART_DraggingArea.PreviewMouseLeftButtonDown += delegate (object sender, MouseButtonEventArgs e)
                {
                    // A double click toggles Normal and Maximized. DragMove is still called right
                    // after, on the same press.
                    if (e.ClickCount == 2)
                    {
                        WindowState = WindowState == WindowState.Normal ? WindowState.Maximized : WindowState.Normal;
                    }

                    // Any exception from DragMove is discarded, so a click that cannot start a
                    // drag leaves the window as it is.
                    try
                    {
                        DragMove();
                    }
                    catch (Exception) { }
                };
            }

            // Only Rectangle children of the resize grid are wired. Their Name must be one of the
            // eight names matched in the two switch statements below, or the rectangle does
            // nothing.
            if (PART_ResizeGrid == null || !CanResize)
                return;

            foreach (UIElement child in PART_ResizeGrid.Children)
            {
                Rectangle rectangle = child as Rectangle;
                if (rectangle == null)
                    continue;

                rectangle.PreviewMouseDown += ResizeRectangle_PreviewMouseDown;
                rectangle.MouseMove += ResizeRectangle_MouseMove;
            }
        }

        private void MaterialWindow_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The drawer closes on any left-button release outside the toggle button, including a
            // release inside the drawer. A release over the toggle is left alone so the toggle's
            // own click decides the state.
            if (mNavigationDrawerPart.IsOpened &&
                VisualTreeHelper.HitTest(mNavigationToggleButton, Mouse.GetPosition(mNavigationToggleButton)) == null)
            {
                mNavigationDrawerPart.IsOpened = false;
            }
        }

        /// <summary>
        /// The window's preview handler runs before the rectangle's bubbling MouseMove for the same
        /// move. Over a resize rectangle the arrow set here is replaced at once, and elsewhere it
        /// stays.
        /// </summary>
        protected void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (Mouse.LeftButton != MouseButtonState.Pressed)
            {
                Cursor = Cursors.Arrow;
            }
        }

        /// <summary>
        /// The cursor is matched to the edge's direction. Corners use the diagonal cursors, with
        /// topLeft and bottomRight sharing one and topRight and bottomLeft the other.
        /// </summary>
        protected void ResizeRectangle_MouseMove(object sender, MouseEventArgs e)
        {
            string name = (sender as Rectangle).Name;
            switch (name)
            {
                case "left":
                case "right":
                    Cursor = Cursors.SizeWE;
                    break;
                case "top":
                case "bottom":
                    Cursor = Cursors.SizeNS;
                    break;
                case "topLeft":
                case "bottomRight":
                    Cursor = Cursors.SizeNWSE;
                    break;
                case "topRight":
                case "bottomLeft":
                    Cursor = Cursors.SizeNESW;
                    break;
            }
        }

        /// <summary>
        /// The cursor is set before DragResize so it matches the edge for the whole drag. Names not
        /// listed do nothing.
        /// </summary>
        protected void ResizeRectangle_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            string name = (sender as Rectangle).Name;
            switch (name)
            {
                case "top":
                    Cursor = Cursors.SizeNS;
                    DragResize(ResizeEdge.Top);
                    break;
                case "bottom":
                    Cursor = Cursors.SizeNS;
                    DragResize(ResizeEdge.Bottom);
                    break;
                case "left":
                    Cursor = Cursors.SizeWE;
                    DragResize(ResizeEdge.Left);
                    break;
                case "right":
                    Cursor = Cursors.SizeWE;
                    DragResize(ResizeEdge.Right);
                    break;
                case "topLeft":
                    Cursor = Cursors.SizeNWSE;
                    DragResize(ResizeEdge.TopLeft);
                    break;
                case "topRight":
                    Cursor = Cursors.SizeNESW;
                    DragResize(ResizeEdge.TopRight);
                    break;
                case "bottomLeft":
                    Cursor = Cursors.SizeNESW;
                    DragResize(ResizeEdge.BottomLeft);
                    break;
                case "bottomRight":
                    Cursor = Cursors.SizeNWSE;
                    DragResize(ResizeEdge.BottomRight);
                    break;
            }
        }

        private void DragResize(ResizeEdge type)
        {
            // A maximized window is not resized. The press then does nothing beyond setting the
            // cursor.
            if (WindowState != WindowState.Maximized)
            {
                // The wParam is 61440 plus the edge value. For example, TopLeft (4) sends 61444
                // and BottomRight (8) sends 61448.
                SendMessage(mSource.Handle, 274u, (IntPtr)(61440 + (int)type), IntPtr.Zero);
            }
        }

        #region Control Method Functions
        private void MinimizeButton_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void MaximizeButton_Click(object sender, RoutedEventArgs e)
        {
            if (WindowState == WindowState.Maximized)
            {
                WindowState = WindowState.Normal;
                return;
            }

            WindowState = WindowState.Maximized;
        }

        /// <summary>
        /// Without a custom action the window closes. With one, the action replaces closing.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            if (OnCloseButtonClick != null)
            {
                OnCloseButtonClick();
                return;
            }

            Close();
        }
        #endregion

        /* for fullscreen workaround */
        private IntPtr WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Only message 36 is taken, and its lParam is read as a MinMaxInfo pointer. handled is
            // set so WPF does not process it further. Every other message passes through with
            // handled left false.
            if (msg == 36)
            {
                WmGetMinMaxInfo(hwnd, lParam);
                handled = true;
            }

            return IntPtr.Zero;
        }

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        [DllImport("user32.dll")]
        private static extern IntPtr MonitorFromWindow(IntPtr handle, uint flags);

        [DllImport("user32.dll")]
        private static extern bool GetMonitorInfo(IntPtr hMonitor, ref MonitorInfo lpmi);

        /// <summary>
        /// The native MinMaxInfo is copied in, changed and written back to the same pointer. If no
        /// monitor is found, the struct goes back unchanged.
        /// </summary>
        private void WmGetMinMaxInfo(IntPtr hwnd, IntPtr lParam)
        {
            MinMaxInfo minMaxInfo = (MinMaxInfo)Marshal.PtrToStructure(lParam, typeof(MinMaxInfo));
            // The nearest monitor is used, so a window lying off every screen still gets one.
            IntPtr monitor = MonitorFromWindow(hwnd, MonitorDefaultToNearest);
            if (monitor != IntPtr.Zero)
            {
                MonitorInfo monitorInfo = default(MonitorInfo);
                // GetMonitorInfo reads Size to learn how much of the struct to fill, so it is set
                // first.
                monitorInfo.Size = Marshal.SizeOf(monitorInfo);
                GetMonitorInfo(monitor, ref monitorInfo);
                NativeRect workArea = monitorInfo.WorkRect;
                NativeRect monitorArea = monitorInfo.MonitorRect;
                // The position is relative to the monitor's own origin. For a monitor at
                // (1920,0)-(3840,1080) with a work area of (1920,40)-(3840,1080), MaxPosition is
                // (0,40) and MaxSize is (1920,1040), so the window stays clear of the strip
                // excluded from the work area.
                minMaxInfo.MaxPosition.X = Math.Abs(workArea.Left - monitorArea.Left);
                minMaxInfo.MaxPosition.Y = Math.Abs(workArea.Top - monitorArea.Top);
                minMaxInfo.MaxSize.X = Math.Abs(workArea.Right - workArea.Left);
                minMaxInfo.MaxSize.Y = Math.Abs(workArea.Bottom - workArea.Top);
                // The minimum track size is MinWidth and MinHeight cast to int, with fractions
                // dropped. A MinWidth of 300.7 becomes 300.
                minMaxInfo.MinTrackSize.X = (int)MinWidth;
                minMaxInfo.MinTrackSize.Y = (int)MinHeight;
            }

            // The changed struct is written back into the caller's buffer. Without this, the
            // maximized size and position set above would be ignored.
            Marshal.StructureToPtr(minMaxInfo, lParam, fDeleteOld: true);
        }
        #endregion
    }
}
