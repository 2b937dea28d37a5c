/*
 * Draws a press ripple over content: at initialization the decorator replaces its child with a
 * clipped, transparent border holding a hidden ellipse, then hooks left-button preview events on a
 * named element, its templated parent or its parent. Each press moves the ellipse by the pointer
 * offset, sizes it, scales it up from 1 and fades it to half opacity; each release fades it to
 * zero. The hooks are attached once, so the provider name and AllowInkEffect must already hold
 * their values when initialization runs.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Input;

namespace MaterialDalronexDesign
{
    public class InkEffectControl : Decorator
    {
        /// <summary>
        /// Ellipse that is drawn as the ripple; it starts at opacity 0, so nothing shows until a
        /// press.
        /// </summary>
        Ellipse _Ink;
        TranslateTransform _InkTransform;
        ScaleTransform _InkTransformScale;
        Border border;

        public static readonly DependencyProperty EnableInkEffectProperty =
            DependencyProperty.Register("EnableInkEffect", typeof(bool),
            typeof(InkEffectControl), new PropertyMetadata(true));

        public static readonly DependencyProperty MouseEventsProviderNameProperty =
            DependencyProperty.Register("MouseEventsProviderName", typeof(string),
            typeof(InkEffectControl), new PropertyMetadata(null));

        /// <summary>
        /// Attached and inherited, so setting it false on any ancestor stops this control from
        /// hooking any events; it is read only once, in InitInkEffect.
        /// </summary>
        public static readonly DependencyProperty AllowInkEffectProperty =
            DependencyProperty.RegisterAttached("AllowInkEffect", typeof(bool), typeof(InkEffectControl),
            new FrameworkPropertyMetadata(true) { Inherits = true });

        public static readonly DependencyProperty InkBrushProperty =
            DependencyProperty.Register("InkBrush", typeof(Brush),
            typeof(InkEffectControl), new PropertyMetadata(Brushes.Black));

        /// <summary>
        /// Values below 0.01 count as unset, and the size is then computed on every press from the
        /// control's current size.
        /// </summary>
        public static readonly DependencyProperty InitialInkSizeProperty =
            DependencyProperty.Register("InitialInkSize", typeof(double),
            typeof(InkEffectControl), new PropertyMetadata(0d));

        /// <summary>
        /// Final scale factor the ellipse grows to; the computed initial sizes are divided by it,
        /// so the grown ripple keeps the intended size.
        /// </summary>
        public static readonly DependencyProperty AnimationScaleProperty =
            DependencyProperty.Register("AnimationScale", typeof(double),
            typeof(InkEffectControl), new PropertyMetadata(20d));

        public static readonly DependencyProperty AnimationDurationMsProperty =
            DependencyProperty.Register("AnimationDurationMs", typeof(int),
            typeof(InkEffectControl), new PropertyMetadata(300));

        /// <summary>
        /// Used only when InitialInkSize is unset and IsShownOnWholeControl is false.
        /// </summary>
        public static readonly DependencyProperty MaxInkSpaceRatioProperty =
            DependencyProperty.Register("MaxInkSpaceRatio", typeof(double),
            typeof(InkEffectControl), new PropertyMetadata(0.9));

        public static readonly DependencyProperty IsShownOnWholeControlProperty = DependencyProperty.Register(
            "IsShownOnWholeControl", typeof(bool), typeof(InkEffectControl), new PropertyMetadata(false));

        public bool EnableInkEffect
        {
            get { return (bool)GetValue(EnableInkEffectProperty); }
            set { SetValue(EnableInkEffectProperty, value); }
        }

        public string MouseEventsProviderName
        {
            get { return (string)GetValue(MouseEventsProviderNameProperty); }
            set { SetValue(MouseEventsProviderNameProperty, value); }
        }

        public static bool GetAllowInkEffect(DependencyObject obj)
        {
            return (bool)obj.GetValue(AllowInkEffectProperty);
        }

        public static void SetAllowInkEffect(DependencyObject obj, bool value)
        {
            obj.SetValue(AllowInkEffectProperty, value);
        }

        public Brush InkBrush
        {
            get { return (Brush)GetValue(InkBrushProperty); }
            set { SetValue(InkBrushProperty, value); }
        }

        public double InitialInkSize
        {
            get { return (double)GetValue(InitialInkSizeProperty); }

            set { SetValue(InitialInkSizeProperty, value); }
        }

        public double AnimationScale
        {
            get { return (double)GetValue(AnimationScaleProperty); }

            set { SetValue(AnimationScaleProperty, value); }
        }

        public int AnimationDurationMs
        {
            get { return (int)GetValue(AnimationDurationMsProperty); }

            set { SetValue(AnimationDurationMsProperty, value); }
        }

        public double MaxInkSpaceRatio
        {
            get { return (double)GetValue(MaxInkSpaceRatioProperty); }

            set { SetValue(MaxInkSpaceRatioProperty, value); }
        }

        public bool IsShownOnWholeControl
        {
            get { return (bool)GetValue(IsShownOnWholeControlProperty); }
            set { SetValue(IsShownOnWholeControlProperty, value); }
        }

        /// <summary>
        /// Setup runs here rather than in the constructor so that XAML-set properties, the name
        /// scope and the parents can be read.
        /// </summary>
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            InitInkEffect();
        }

        //initialing the ripple effect elements
        private void InitInkEffect()
        {
            // The overlay takes no hits, so clicks reach the content beneath and reach this
            // control only through the hooked element's events.
            this.IsHitTestVisible = false;
            _Ink = new Ellipse
            {
                Opacity = 0,
                Fill = InkBrush,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            _Ink.VerticalAlignment = VerticalAlignment.Top;
            _InkTransformScale = new ScaleTransform();
            _InkTransform = new TranslateTransform();
            // Scale is added before translate, so the ellipse grows around its own centre (origin
            // 0.5, 0.5) and is then moved by the pointer offset.
            var transformGroup = new TransformGroup();
            transformGroup.Children.Add(_InkTransformScale);
            transformGroup.Children.Add(_InkTransform);
            _Ink.RenderTransform = transformGroup;
            _Ink.RenderTransformOrigin = new Point(0.5, 0.5);

            // ClipToBounds keeps the grown ellipse inside the control's area.
            border = new Border
            {
                Background = Brushes.Transparent,
                ClipToBounds = true,
                Child = _Ink
            };
            Child = border;

            if (GetAllowInkEffect(this))
            {
                if (MouseEventsProviderName != null)
                {
                    // The name is resolved through this control's name scope; a name that is
                    // missing or not a UIElement throws at initialization.
                    if (!(this.FindName(MouseEventsProviderName) is UIElement element))
                        throw new ArgumentException($"Can't find element with name \"{MouseEventsProviderName}\"");
                    // Preview events tunnel before the normal ones, so the ripple still starts
                    // when the element handles its own click.
                    element.PreviewMouseLeftButtonDown += OnMouseLeftButtonDown;
                    element.PreviewMouseLeftButtonUp += OnMouseLeftButtonUp;
                }
                // MouseEventsProviderName is not set. Some ways to find container.
                else if (this.TemplatedParent == null)
                {
                    // With no provider or templated parent, presses are taken from the parent,
                    // through which the events of the content this overlay covers route.
                    if (this.Parent is UIElement parent)
                    {
                        parent.PreviewMouseLeftButtonDown += OnMouseLeftButtonDown;
                        parent.PreviewMouseLeftButtonUp += OnMouseLeftButtonUp;
                    }
                }
                else if (this.TemplatedParent is UIElement)
                {
                    ((UIElement)TemplatedParent).PreviewMouseLeftButtonDown += OnMouseLeftButtonDown;
                    ((UIElement)TemplatedParent).PreviewMouseLeftButtonUp += OnMouseLeftButtonUp;
                }
            }
        }

        // hook mouse events to start the ripple effect.
        private void OnMouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            // EnableInkEffect is checked on each press, unlike AllowInkEffect, so it can be
            // toggled at run time.
            if (e.OriginalSource is UIElement source && EnableInkEffect)
            {
                //verify the source is not the popup itself
                if (source.ContainsLogicalParentUntil(sender as UIElement, x => x is Popup) ||
                    source.ContainsParentUntil(sender as UIElement, x => x is Popup)) return;

                // The position is relative to this control, matching the space the ellipse is laid
                // out in.
                var relativeMouseDownPos = Mouse.GetPosition(this);
                _InkTransform.X = relativeMouseDownPos.X;
                _InkTransform.Y = relativeMouseDownPos.Y;

                var initialInkSize = InitialInkSize;
                if (initialInkSize < 0.01)
                {
                    // Initial ink size is NotSet.
                    if (!IsShownOnWholeControl)
                    {
                        // Example: 200 by 50 control, ratio 0.9, scale 20 gives round(200 * 0.9 /
                        // 20) = 9, so a 9-wide ellipse grows to 180.
                        var maxRatio = Math.Round(Math.Max(this.ActualHeight, this.ActualWidth) * MaxInkSpaceRatio / AnimationScale);
                        initialInkSize = maxRatio;
                    }
                    else
                    {
                        // Radius is half the larger side, plus the larger distance of the press
                        // from the centre lines, plus a 10% margin. Example: 200 by 100 control,
                        // press at (20, 50): 100 + max(0, 80) + 20 = 200, so the size is 400 / 20
                        // = 20, growing to 400.
                        var maxRadius = Math.Max(this.ActualHeight, this.ActualWidth) / 2 +
                                        Math.Max(Math.Abs(this.ActualHeight / 2 - relativeMouseDownPos.Y), Math.Abs(this.ActualWidth / 2 - relativeMouseDownPos.X)) +
                                        Math.Max(this.ActualHeight, this.ActualWidth) * 0.1d;
                        initialInkSize = (maxRadius * 2) / AnimationScale;
                    }
                }

                // Clamping to the control's size can make the ellipse non-circular on a small
                // control.
                _Ink.Width = Math.Min(this.ActualWidth, initialInkSize);
                _Ink.Height = Math.Min(this.ActualHeight, initialInkSize);

                // One animation drives both axes so they grow together; each press restarts it
                // from 1, replacing the running one.
                var da = new DoubleAnimation(1d, AnimationScale, TimeSpan.FromMilliseconds(AnimationDurationMs));
                _InkTransformScale.BeginAnimation(ScaleTransform.ScaleXProperty, da);
                _InkTransformScale.BeginAnimation(ScaleTransform.ScaleYProperty, da);
                var da2 = new DoubleAnimation(1d, 0.5, TimeSpan.FromMilliseconds(AnimationDurationMs));
                _Ink.BeginAnimation(OpacityProperty, da2);
            }
        }

        private void OnMouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            // With no From value the fade starts from the current opacity and lasts 1.5 times the
            // duration, e.g. 300 ms gives 450 ms; it also runs when the press started no ripple.
            var animation = new DoubleAnimation { To = 0, Duration = TimeSpan.FromMilliseconds(AnimationDurationMs * 1.5) };
            _Ink.BeginAnimation(OpacityProperty, animation);
        }
    }
}
