/*
 * Adds animated expand and collapse behaviour to an Expander. The Expanded and Collapsed events,
 * hooked in the constructor, drive paired animations over a shared 250 ms duration: the content
 * part slides in or out and fades, the clipping border's height grows or shrinks, and the arrow
 * rotates. OnApplyTemplate must find the named template parts before any of this can run. The
 * arrow's rotation is built only once that arrow has loaded, because it pivots on the arrow's
 * measured centre. Both handlers return early until the control is loaded, so the Loaded handler
 * sets the starting visibility instead.
 */
using MaterialDalronexDesign;
using Common;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace MaterialDalronexDesign
{
    public class MaterialExpander : Expander
    {
        /// <summary>
        /// Each name string equals its own field name through nameof, so the template parts must
        /// carry exactly these names, for example "_expanderClockwiseArrow".
        /// </summary>
        private string _expanderClockwiseArrow = nameof(_expanderClockwiseArrow);
        private string _expanderCounterclockwiseArrow = nameof(_expanderCounterclockwiseArrow);
        private string _clippingBorderString = nameof(_clippingBorderString);
        private string _borderString = nameof(_borderString);
        
        private RotateTransform _arrowTransform;
        private FrameworkElement _expanderClockwiseArrowFramework;
        private FrameworkElement _expanderCounterclockwiseArrowFramework;
        private RowDefinition _rowDefinition;
        private Border _clippingBorder;
        /// <summary>
        /// Duration in milliseconds shared by every expand and collapse animation.
        /// </summary>
        private int _exapanderTogleTime = 250;

        public static readonly DependencyProperty ExpanderArrowBrushProperty =
            DependencyProperty.Register(nameof(ExpanderArrowBrush), typeof(Brush), typeof(MaterialExpander),
            new PropertyMetadata(Brushes.Black));

        public static readonly DependencyProperty ClippingBorderPaddingProperty =
            DependencyProperty.Register(nameof(ClippingBorderPadding), typeof(Thickness), typeof(MaterialExpander),
            new PropertyMetadata(default(Thickness)));

        public static readonly DependencyProperty ArrowDockProperty =
            DependencyProperty.Register(nameof(ArrowDock), typeof(Dock), typeof(MaterialExpander),
            new PropertyMetadata(Dock.Right));

        static MaterialExpander()
        {
            // Makes the theme style keyed on this type apply instead of the base Expander style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MaterialExpander), new FrameworkPropertyMetadata(typeof(MaterialExpander)));
        }

        public MaterialExpander()
        {
            // Both events fire after IsExpanded changes, so each handler animates toward the new
            // state.
            Expanded += ExpanderClockwiseOnClick;
            Collapsed += ExpanderCounterClockwiseOnClick;
            Loaded += loaded;
        }

        public Brush ExpanderArrowBrush
        {
            get => (Brush)GetValue(ExpanderArrowBrushProperty);
            set => SetValue(ExpanderArrowBrushProperty, value);
        }

        public Thickness ClippingBorderPadding
        {
            get => (Thickness)GetValue(ClippingBorderPaddingProperty);
            set => SetValue(ClippingBorderPaddingProperty, value);
        }
 
        public Dock ArrowDock
        {
            get => (Dock)GetValue(ArrowDockProperty);
            set => SetValue(ArrowDockProperty, value);
        }
 
        private void ExpanderCounterClockwiseOnClick(object sender, RoutedEventArgs e)
        {
            if (IsLoaded == false)//hack: Crash might happen while loading so this fixes that
                return;

            // A fresh transform at Y=0 replaces whatever the last expand left, so the slide-out
            // starts from the resting position.
            var transform = new TranslateTransform(0, 0);
            _expanderClockwiseArrowFramework.RenderTransform = transform;

            var moveCounterclockwiseArrow = new DoubleAnimation(-_expanderClockwiseArrowFramework.ActualHeight, 
                TimeSpan.FromMilliseconds(_exapanderTogleTime))
                { EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseIn } };

            transform.BeginAnimation(TranslateTransform.YProperty, moveCounterclockwiseArrow);
            _expanderClockwiseArrowFramework.AnimateOpacity(_exapanderTogleTime, 1, 0, new ExponentialEase { EasingMode = EasingMode.EaseIn });

            var rotateArrow = new DoubleAnimation(0, TimeSpan.FromMilliseconds(_exapanderTogleTime))
            {
                EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut }
            };

            // Default HoldEnd keeps Height pinned at 0 after the animation ends, and the border is
            // then collapsed as well.
            var shrinkHeight = new DoubleAnimation(_clippingBorder.ActualHeight, 0, TimeSpan.FromMilliseconds(_exapanderTogleTime))
            {
                EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseIn }
            };
            shrinkHeight.Completed += (s, z) => _clippingBorder.Visibility = Visibility.Collapsed;
            _clippingBorder.BeginAnimation(HeightProperty, shrinkHeight);
            _arrowTransform.BeginAnimation(RotateTransform.AngleProperty, rotateArrow);
            // Expanded and Collapsed bubble, so marking them handled stops an enclosing
            // MaterialExpander's handler from also animating.
            e.Handled = true;
        }
        private void ExpanderClockwiseOnClick(object sender, RoutedEventArgs e)
        {
            if (IsLoaded == false)//hack: Crash might happen while loading so this fixes that
                return;

            _clippingBorder.Visibility = Visibility.Visible;
            // Measuring with unlimited space yields the content's natural height even while it is
            // unarranged, which ActualHeight would not. Example: content that wants 120 slides
            // from Y=-120 to 0 while the border grows from 0 to 120.
            _expanderClockwiseArrowFramework.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            
            var transform = new TranslateTransform(); 
            _expanderClockwiseArrowFramework.RenderTransform = transform;
            var moveClockwiseArrow = new DoubleAnimation(-_expanderClockwiseArrowFramework.DesiredSize.Height, 0, TimeSpan.FromMilliseconds(_exapanderTogleTime))
            {
                EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseOut }
            };
            transform.BeginAnimation(TranslateTransform.YProperty, moveClockwiseArrow);

            _expanderClockwiseArrowFramework.AnimateOpacity(_exapanderTogleTime, 0, 1, new ExponentialEase { EasingMode = EasingMode.EaseOut });

            // This BeginAnimation replaces the HoldEnd animation left by collapsing.
            // FillBehavior.Stop removes the animated value once it ends.
            var animBorder = new DoubleAnimation(0, _expanderClockwiseArrowFramework.DesiredSize.Height, TimeSpan.FromMilliseconds(_exapanderTogleTime))
            {
                FillBehavior = System.Windows.Media.Animation.FillBehavior.Stop
            };

            // Setting NaN restores auto height, so the border follows later content size changes
            // instead of staying at the measured height.
            animBorder.Completed += (s, z) => _clippingBorder.Height = Double.NaN;
            _clippingBorder.BeginAnimation(HeightProperty, animBorder);
           
            // Only To is given, so the rotation starts from the arrow's current angle, even
            // mid-collapse.
            var animArrow = new DoubleAnimation(-180, TimeSpan.FromMilliseconds(_exapanderTogleTime))
            {
                EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut }
            };
            _arrowTransform.BeginAnimation(RotateTransform.AngleProperty, animArrow);
            e.Handled = true;
        }
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // The as casts give null when a part is missing or has the wrong type.
            _expanderClockwiseArrowFramework = GetTemplateChild(_expanderClockwiseArrow) as FrameworkElement;
            _expanderCounterclockwiseArrowFramework = GetTemplateChild(_expanderCounterclockwiseArrow) as FrameworkElement;
            _clippingBorder = GetTemplateChild(_clippingBorderString) as Border;
            if (_expanderCounterclockwiseArrowFramework != null)
                _expanderCounterclockwiseArrowFramework.Loaded += loadedArrow;
        }

        /// <summary>
        /// The base implementation is not called, so left-button presses on the control itself get
        /// no base handling.
        /// </summary>
        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        protected override void OnPreviewMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Syncs the border with the initial IsExpanded, since the Expanded and Collapsed handlers
        /// ignore changes made before load.
        /// </summary>
        private void loaded(object sender, RoutedEventArgs e)
        {
            if (_clippingBorder == null)
                return;
            _clippingBorder.Visibility = IsExpanded ? Visibility.Visible : Visibility.Collapsed;
        }
        private void loadedArrow(object sender, RoutedEventArgs e)
        { 
            // The pivot is the arrow's centre; for example, a 16×16 arrow turns about (8, 8). The
            // start angle depends on IsExpanded, so the arrow matches the initial state.
            _arrowTransform = new RotateTransform(IsExpanded ? (int)ExpanderArrowParameters.Expanded : (int)ExpanderArrowParameters.Collapsed,
                _expanderCounterclockwiseArrowFramework.ActualWidth / 2, _expanderCounterclockwiseArrowFramework.ActualHeight / 2);
            _expanderCounterclockwiseArrowFramework.RenderTransform = _arrowTransform;
        }
    }
}
