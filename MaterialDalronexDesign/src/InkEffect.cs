/*
 * Adds an ink effect to any FrameworkElement through attached properties. Setting Enabled to true
 * hooks preview press and release handlers once per element. Each press reads the other attached
 * values at that moment, sizes the ink and adds a new InkAdorner to the element's adorner layer.
 * Each release asks the adorner found by GetAdorner to fade out and remove itself. Because the
 * handlers read every value on each press, changing a property later affects the next press
 * without hooking the handlers again.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Common;

namespace MaterialDalronexDesign
{
    public class InkEffect
    {
        public static readonly DependencyProperty EnabledProperty;

        public static readonly DependencyProperty InkBrushProperty;

        public static readonly DependencyProperty InialInkSizeProperty;

        public static readonly DependencyProperty AnimationScaleProperty;

        public static readonly DependencyProperty AnimationDurationMsProperty;

        public static readonly DependencyProperty MaxInkSpaceRatioProperty;

        public static readonly DependencyProperty EllipsoidOpacityProperty;

        public static readonly DependencyProperty FollowMouseClickProperty;

        /// <summary>
        /// Marks elements whose handlers are already hooked; the weak keys let an element be
        /// collected without this table holding it.
        /// </summary>
        private static readonly ConditionalWeakTable<DependencyObject, object> HandlersAttached =
            new ConditionalWeakTable<DependencyObject, object>();

        public static bool GetEnabled(DependencyObject obj)
        {
            return (bool) obj.GetValue(EnabledProperty);
        }

        public static void SetEnabled(DependencyObject obj, bool value)
        {
            obj.SetValue(EnabledProperty, value);
        }

        public static Brush GetInkBrush(DependencyObject obj)
        {
            return (Brush) obj.GetValue(InkBrushProperty);
        }

        public static void SetInkBrush(DependencyObject obj, Brush value)
        {
            obj.SetValue(InkBrushProperty, value);
        }

        public static int GetInialInkSize(DependencyObject obj)
        {
            return (int) obj.GetValue(InialInkSizeProperty);
        }

        public static void SetInialInkSize(DependencyObject obj, int value)
        {
            obj.SetValue(InialInkSizeProperty, value);
        }

        public static double GetAnimationScale(DependencyObject obj)
        {
            return (double) obj.GetValue(AnimationScaleProperty);
        }

        public static void SetAnimationScale(DependencyObject obj, double value)
        {
            obj.SetValue(AnimationScaleProperty, value);
        }

        public static int GetAnimationDurationMs(DependencyObject obj)
        {
            return (int) obj.GetValue(AnimationDurationMsProperty);
        }

        public static void SetAnimationDurationMs(DependencyObject obj, int value)
        {
            obj.SetValue(AnimationDurationMsProperty, value);
        }

        public static double GetMaxInkSpaceRatio(DependencyObject obj)
        {
            return (double) obj.GetValue(MaxInkSpaceRatioProperty);
        }

        public static void SetMaxInkSpaceRatio(DependencyObject obj, double value)
        {
            obj.SetValue(MaxInkSpaceRatioProperty, value);
        }

        public static bool GetEllipsoidOpacity(DependencyObject obj)
        {
            return (bool) obj.GetValue(EllipsoidOpacityProperty);
        }

        public static void SetEllipsoidOpacity(DependencyObject obj, bool value)
        {
            obj.SetValue(EllipsoidOpacityProperty, value);
        }

        public static bool GetFollowMouseClick(DependencyObject obj)
        {
            return (bool) obj.GetValue(FollowMouseClickProperty);
        }

        public static void SetFollowMouseClick(DependencyObject obj, bool value)
        {
            obj.SetValue(FollowMouseClickProperty, value);
        }

        /// <summary>
        /// Hooks handlers only when Enabled becomes true and the element is not yet in
        /// HandlersAttached, so toggling Enabled off and on never adds a second pair. Turning it
        /// off leaves the handlers in place, and they return early.
        /// </summary>
        private static void Enable(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            FrameworkElement el = d as FrameworkElement;
            object attached;
            if (!(bool) e.NewValue || HandlersAttached.TryGetValue(d, out attached))
            {
                return;
            }

            HandlersAttached.Add(d, new object());
            // Preview events tunnel down from the root, so this runs before the element or its
            // children see the bubbling press.
            el.PreviewMouseLeftButtonDown += delegate(object s, MouseButtonEventArgs e1)
            {
                // Handlers stay attached after Enabled is set to false, so this check is what
                // switches the effect off.
                if (!InkEffect.GetEnabled(d))
                {
                    return;
                }

                int _inkSize = InkEffect.GetInialInkSize(d);
                double _animationscale = InkEffect.GetAnimationScale(d);
                // An InialInkSize of 0 means auto size: the start size is chosen so that growing
                // by AnimationScale reaches about MaxInkSpaceRatio of the larger side. For a 100
                // by 40 element with ratio 0.9 and scale 20, 100 * 0.9 / 20 = 4.5, which
                // Math.Round turns into 4 because it rounds halves to even.
                if (_inkSize == 0)
                {
                    _inkSize = (int) Math.Round(Math.Max(el.ActualHeight, el.ActualWidth) * InkEffect.GetMaxInkSpaceRatio(d) / _animationscale);
                }

                Brush _ellipsedBrush;
                // With EllipsoidOpacity set, builds a black ellipse brush whose radii are half the
                // element's width and height; otherwise passes null.
                if (InkEffect.GetEllipsoidOpacity(d))
                {
                    _ellipsedBrush = new DrawingBrush
                    {
                        Drawing = new GeometryDrawing
                        {
                            Brush = (Brushes.Black),
                            Geometry = new EllipseGeometry(new Point(), el.ActualWidth / 2, el.ActualHeight / 2)
                        }
                    };
                }
                else
                {
                    _ellipsedBrush = null;
                }

                AdornerLayer layer = AdornerLayer.GetAdornerLayer(el);
                // No adorner layer means nothing to draw on, so the press is ignored.
                if (layer == null)
                {
                    return;
                }

                // A new adorner is added on every press, with the values read now rather than at
                // enable time.
                layer
                    .Add(new InkAdorner(
                        el,
                        InkEffect.GetInkBrush(d),
                        InkEffect.GetAnimationDurationMs(d),
                        _inkSize,
                        _animationscale,
                        _ellipsedBrush, 
                        InkEffect.GetFollowMouseClick(d)));
            };

            el.PreviewMouseLeftButtonUp += delegate(object s, MouseButtonEventArgs e1)
            {
                // Without a layer no adorner could have been added, so there is nothing to hide.
                if (AdornerLayer.GetAdornerLayer(el) == null)
                {
                    return;
                }

                // GetAdorner comes from the Common namespace; only a non-null result is faded.
                InkAdorner adorner = el.GetAdorner<InkAdorner>();

                if (adorner != null)
                {
                    // The fade lasts AnimationDurationMs, and the adorner removes itself when it
                    // ends.
                    adorner.HideWithAnimationAndRemove(InkEffect.GetAnimationDurationMs(d));
                }
            };
        }

        /// <summary>
        /// Enable is the change callback for Enabled, so it attaches the press and release handlers
        /// the first time Enabled becomes true. The other defaults are an InialInkSize of 0 (auto
        /// size), a scale of 20, 200 ms, a ratio of 0.9, and following the click.
        /// </summary>
        static InkEffect()
        {
            // PropertyMetadata calls Enable only when the value actually changes, so setting true
            // on an element that is already true does not run it again.
            EnabledProperty =
                DependencyProperty.RegisterAttached("Enabled", typeof (bool), typeof (InkEffect),
                    new PropertyMetadata(false, Enable));
            InkBrushProperty = DependencyProperty.RegisterAttached("InkBrush", typeof (Brush), typeof (InkEffect),
                new PropertyMetadata(Brushes.Black));
            InialInkSizeProperty = DependencyProperty.RegisterAttached("InialInkSize", typeof (int), typeof (InkEffect),
                new PropertyMetadata(0));

            AnimationScaleProperty = DependencyProperty.RegisterAttached("AnimationScale", typeof (double),
                typeof (InkEffect), new PropertyMetadata(20d));

            AnimationDurationMsProperty = DependencyProperty.RegisterAttached("AnimationDurationMs", typeof (int),
                typeof (InkEffect), new PropertyMetadata(200));
            MaxInkSpaceRatioProperty = DependencyProperty.RegisterAttached("MaxInkSpaceRatio", typeof (double),
                typeof (InkEffect), new PropertyMetadata(0.9d));
            EllipsoidOpacityProperty = DependencyProperty.RegisterAttached("EllipsoidOpacity", typeof (bool),
                typeof (InkEffect), new PropertyMetadata(false));
            FollowMouseClickProperty = DependencyProperty.RegisterAttached("FollowMouseClick", typeof (bool),
                typeof (InkEffect), new PropertyMetadata(true));
        }
    }
}
