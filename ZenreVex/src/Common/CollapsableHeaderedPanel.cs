/*
 * A WPF headered control that folds its content away sideways. Setting IsCollapsed narrows the
 * control's Width down to a template arrow's width, fades the content out and then rotates the
 * arrow; clearing it reverses those steps. OnApplyTemplate finds the arrow and content elements by
 * name. OnLoaded then builds the arrow's RotateTransform and applies the starting state without
 * animation. Later changes go through OnIsCollapsedChanged to AnimateCollapsing, which starts the
 * width and opacity animations together and leaves the arrow rotation and final sizing to the
 * width animation's completion callback.
 */
using Common;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace ZenreVex.Common
{
    public class CollapsableHeaderedPanel : HeaderedContentControl
    {
        #region dependency properties


        /// <summary>
        /// Default false. Its change callback animates only once the control is loaded; before
        /// that, OnLoaded applies the value directly.
        /// </summary>
        public static readonly DependencyProperty IsCollapsedProperty =
        DependencyProperty.Register("IsCollapsed", typeof(Boolean), typeof(CollapsableHeaderedPanel), new PropertyMetadata(false, OnIsCollapsedChanged));

        public Boolean IsCollapsed
        {
            get { return (Boolean)GetValue(IsCollapsedProperty); }
            set { SetValue(IsCollapsedProperty, value); }
        }

        /// <summary>
        /// Default RightToLeft. Only LeftToRight and RightToLeft are handled. GetRotationAngle
        /// throws for any other value, and with any other value AnimateCollapsing at most makes the
        /// content visible and sets its width.
        /// </summary>
        public static readonly DependencyProperty CollapsingDirectionProperty =
            DependencyProperty.Register("CollapsingDirection", typeof(CollapsingDirections), typeof(CollapsableHeaderedPanel), new PropertyMetadata(CollapsingDirections.RightToLeft));

        /// <summary>
        /// Gets or sets the CollapsingDirection.
        /// </summary>
        /// <value>The CollapsingDirection.</value>
        public CollapsingDirections CollapsingDirection
        {
            get { return (CollapsingDirections)GetValue(CollapsingDirectionProperty); }
            set { SetValue(CollapsingDirectionProperty, value); }
        }

        /// <summary>
        /// Default 300. The width, opacity and arrow rotation animations all use this one duration,
        /// and the rotation runs after the width animation rather than alongside it.
        /// </summary>
        public static readonly DependencyProperty AnimationDurationMsProperty =
            DependencyProperty.Register("AnimationDurationMs", typeof(Int32), typeof(CollapsableHeaderedPanel), new PropertyMetadata(300));

        /// <summary>
        /// Gets or sets the animate duration ms.
        /// </summary>
        /// <value>The animate duration ms.</value>
        public Int32 AnimationDurationMs
        {
            get { return (Int32)GetValue(AnimationDurationMsProperty); }
            set { SetValue(AnimationDurationMsProperty, value); }
        }

        public static readonly DependencyProperty SwitchIsCollapsedCommandProperty =
            DependencyProperty.Register("SwitchIsCollapsedCommand", typeof(ICommand), typeof(CollapsableHeaderedPanel), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the SwitchIsCollapsedCommand.
        /// </summary>
        /// <value>The SwitchIsCollapsedCommand.</value>
        public ICommand SwitchIsCollapsedCommand
        {
            get { return (ICommand)GetValue(SwitchIsCollapsedCommandProperty); }
            set { SetValue(SwitchIsCollapsedCommandProperty, value); }
        }

        public static readonly DependencyProperty HeaderBackgroundProperty =
            DependencyProperty.Register("HeaderBackground", typeof(Brush), typeof(CollapsableHeaderedPanel), new PropertyMetadata(null));

        /// <summary>
        /// Gets or sets the HeaderBackground.
        /// </summary>
        /// <value>The HeaderBackground.</value>
        public Brush HeaderBackground
        {
            get { return (Brush)GetValue(HeaderBackgroundProperty); }
            set { SetValue(HeaderBackgroundProperty, value); }
        }

        public static readonly DependencyProperty HeaderHeightProperty =
            DependencyProperty.Register("HeaderHeight", typeof(Double), typeof(CollapsableHeaderedPanel), new PropertyMetadata(Double.NaN));

        public Double HeaderHeight
        {
            get { return (Double)GetValue(HeaderHeightProperty); }
            set { SetValue(HeaderHeightProperty, value); }
        }

        public static readonly DependencyProperty IsCollapseDialogVisibleProperty =
            DependencyProperty.Register("IsCollapseDialogVisible", typeof(Boolean), typeof(CollapsableHeaderedPanel), new PropertyMetadata(true));

        public Boolean IsCollapseDialogVisible
        {
            get { return (Boolean)GetValue(IsCollapseDialogVisibleProperty); }
            set { SetValue(IsCollapseDialogVisibleProperty, value); }
        }
        #endregion

        /// <summary>
        /// The template must name its elements with these names; OnLoaded and AnimateCollapsing
        /// both work on the elements found under them.
        /// </summary>
        private const String DOWN_ARROW_PART = "PART_DownArrow";
        private const String CONTENT_PART = "PART_Content";

        private FrameworkElement _content;
        private FrameworkElement _downArrow;

        /// <summary>
        /// Created in OnLoaded, so AnimateRotateTransformAngle needs the control to have loaded
        /// first.
        /// </summary>
        private RotateTransform _rotateTransform;

        /// <summary>
        /// Before Loaded the arrow and content have no measured size, so the change is left for
        /// OnLoaded, which reads IsCollapsed itself.
        /// </summary>
        private static void OnIsCollapsedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            CollapsableHeaderedPanel panel = d as CollapsableHeaderedPanel;
            if (panel.IsLoaded)
            {
                panel.AnimateCollapsing((Boolean)e.NewValue);
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Read again on each template application, so the fields follow a replaced template;
            // GetTemplateChild returns null when no element carries the name.
            _content = GetTemplateChild(CONTENT_PART) as FrameworkElement;
            _downArrow = GetTemplateChild(DOWN_ARROW_PART) as FrameworkElement;
            this.Loaded += this.OnLoaded;
        }

        public void AnimateCollapsing(Boolean shouldBecomeCollapsed)
        {
            Action animateActionForDirectionTopOrLeft;

            if (shouldBecomeCollapsed)
            {
                switch (CollapsingDirection)
                {
                    case CollapsingDirections.LeftToRight:
                    case CollapsingDirections.RightToLeft:
                        // Pins the content to its current width so it keeps its layout while the
                        // panel around it narrows, instead of reflowing at each animation step.
                        _content.Width = _content.ActualWidth;
                        animateActionForDirectionTopOrLeft = this.OnCollapseAnimationCompleted;
                        // Width runs from the current rendered width to the arrow's width plus 2,
                        // so a 16-pixel arrow leaves an 18-pixel strip. HoldEnd keeps that end
                        // value in place, and the completion callback then rotates the arrow and
                        // hides the content.
                        this.AnimateDouble(WidthProperty, this.ActualWidth, _downArrow.ActualWidth + 2, AnimationDurationMs, animateActionForDirectionTopOrLeft, new ExponentialEase { EasingMode = EasingMode.EaseInOut }, FillBehavior.HoldEnd, 0);
                        // The content fades to transparent at the same time, accelerating with
                        // EaseIn.
                        _content.AnimateOpacity(0, AnimationDurationMs, new ExponentialEase { EasingMode = EasingMode.EaseIn }, FillBehavior.HoldEnd, null, 0);
                        break;
                }
            }
            else
            {
                Double maxWidthBuf;

                // Made visible first so the content can be seen while it fades back in, since the
                // collapse completion set it to Hidden.
                _content.Visibility = Visibility.Visible;
                // The content gets the expanded width up front, or auto width when MaxWidth is
                // unbounded, so it lays out at full size while the panel grows.
                _content.Width = Double.IsInfinity(MaxWidth) ? Double.NaN : MaxWidth;

                switch (CollapsingDirection)
                {
                    case CollapsingDirections.LeftToRight:
                    case CollapsingDirections.RightToLeft:
                        // The completion delegate writes back the MaxWidth seen when expansion
                        // began. It then sets Width to that value, or to auto when unbounded, and
                        // returns the content to auto width.
                        maxWidthBuf = MaxWidth;
                        animateActionForDirectionTopOrLeft = delegate ()
                        {
                            AnimateRotateTransformAngle(false);
                            MaxWidth = maxWidthBuf;
                            Width = Double.IsInfinity(maxWidthBuf) ? Double.NaN : maxWidthBuf;
                            _content.Width = Double.NaN;
                        };
                        break;
                    default:
                        return;
                }

                // With no finite MaxWidth there is no target to animate to. Clearing the Width
                // animation drops the value held by the collapse animation, and the delegate runs
                // at once, setting Width to NaN so the panel sizes to its content. Otherwise Width
                // animates up to MaxWidth with FillBehavior.Stop, so afterwards the Width set in
                // the delegate stands.
                if (Double.IsInfinity(MaxWidth))
                {
                    this.BeginAnimation(WidthProperty, null);
                    animateActionForDirectionTopOrLeft();
                }
                else
                    this.AnimateDouble(WidthProperty, this.ActualWidth, MaxWidth, AnimationDurationMs,
                        animateActionForDirectionTopOrLeft,
                        new ExponentialEase { EasingMode = EasingMode.EaseInOut }, FillBehavior.Stop, 0);

                // Fades the content back in, decelerating with EaseOut, alongside the width
                // animation; the arrow turns only after the width animation ends.
                _content.AnimateOpacity(1, AnimationDurationMs, new ExponentialEase { EasingMode = EasingMode.EaseOut }, FillBehavior.HoldEnd, null, 0);

            }
        }

        /// <summary>
        /// Argument a is true for the collapsed state. LeftToRight gives 90 collapsed and 270
        /// expanded, and RightToLeft gives the reverse, so the arrow turns 180 degrees between
        /// states.
        /// </summary>
        private Double GetRotationAngle(Boolean a)
        {
            switch (CollapsingDirection)
            {
                case CollapsingDirections.LeftToRight:
                    return a ? 90 : 270;
                case CollapsingDirections.RightToLeft:
                    return a ? 270 : 90;
                default:
                    throw new NotImplementedException();
            }
        }

        private void AnimateRotateTransformAngle(Boolean a)
        {
            // Only a target angle is given, so the animation starts from the angle currently shown
            // and can take over from a rotation still running.
            DoubleAnimation angleAnimation = new DoubleAnimation(this.GetRotationAngle(a), TimeSpan.FromMilliseconds(this.AnimationDurationMs));
            angleAnimation.EasingFunction = new ExponentialEase
            {
                EasingMode = System.Windows.Media.Animation.EasingMode.EaseInOut
            };
            _rotateTransform.BeginAnimation(RotateTransform.AngleProperty, angleAnimation);
        }

        private void OnLoaded(Object a, RoutedEventArgs b)
        {
            // Built here rather than in OnApplyTemplate because it centres the rotation on the
            // arrow's measured size, which is known only once loaded; a 16 by 16 arrow turns about
            // (8, 8). It starts at the angle for the current state.
            _rotateTransform = new RotateTransform(GetRotationAngle(IsCollapsed), _downArrow.ActualWidth / 2, _downArrow.ActualHeight / 2);

            _downArrow.RenderTransform = _rotateTransform;
            if (IsCollapsed)
            {
                // The starting collapsed state is set without animation: the content is
                // transparent and the panel is as wide as the arrow.
                _content.Opacity = 0;
                this.Width = _downArrow.ActualWidth;
            }
            else
            {
                // An expanded panel starts at MaxWidth when MaxWidth has a finite value; otherwise
                // it keeps its own width.
                if (!Double.IsInfinity(this.MaxWidth))
                    this.Width = this.MaxWidth;
            }
        }

        private void OnCollapseAnimationCompleted()
        {
            AnimateRotateTransformAngle(true);
            // Takes the current rendered width as the local Width value.
            this.Width = this.ActualWidth;
            // Hidden keeps the content's layout slot but stops it from being drawn or receiving
            // input.
            _content.Visibility = Visibility.Hidden;
        }
    }
}
