/*
 * Draws an animated ink splash over an element in its adorner layer. ShowwithAnimation can first
 * move the ink to the mouse position, then grows it from scale 1 to _to while fading the ellipse
 * in. HideWithAnimationAndRemove fades the whole adorner out and then takes it off the layer.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace MaterialDalronexDesign
{
    public partial class InkAdorner : Adorner
    {
        private readonly UIElement _adorningElement;
        private readonly Brush _backgroud;
        /// <summary>
        /// When true, ShowwithAnimation moves the translate transform to the pointer before growing
        /// the ink.
        /// </summary>
        private readonly bool _followMouseClick;
        private readonly int _INTERNALANIMATIONDURATIONMS;
        private readonly double _to;
        private readonly Brush _ellipsedBrush;
        private readonly double _tolocation;
        private Border InkBorder;
        private Ellipse InkEllipsoid;
        private ScaleTransform _scaleTransform;
        private TranslateTransform _translateTransform;

        public void ShowwithAnimation()
        {
            if (_followMouseClick)
            {
                var currentLocation = Mouse.GetPosition(this);
                _translateTransform.X = currentLocation.X;
                _translateTransform.Y = currentLocation.Y;
            }

            // One animation drives both axes, so X and Y grow together from 1 to _to over
            // _INTERNALANIMATIONDURATIONMS.
            var animation = new DoubleAnimation(1, _to, new Duration(TimeSpan.FromMilliseconds(_INTERNALANIMATIONDURATIONMS)));
            _scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, animation);
            _scaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, animation);

            var ellipsoidAnimation = new DoubleAnimation(0, 1,
                new Duration(TimeSpan.FromMilliseconds(_INTERNALANIMATIONDURATIONMS)));
            InkEllipsoid.BeginAnimation(OpacityProperty, ellipsoidAnimation);
        }

        public DoubleAnimation HideWithAnimationAndRemove(int animDurationMs)
        {
            var animation = new DoubleAnimation(1, 0, TimeSpan.FromMilliseconds(animDurationMs));

            // Removal waits for Completed, so the adorner stays in the layer until the fade
            // reaches 0.
            animation.Completed += _adorningElement_MouseLeftButtonUp;

            BeginAnimation(OpacityProperty, animation);

            // Returned so callers can attach their own handlers to the same fade.
            return animation;
        }

        public void RemoveFromAdorderLayer()
        {
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(_adorningElement);

            // GetAdornerLayer returns null when the element has no adorner layer above it, and
            // then nothing is removed.
            if (layer != null)
            {
                layer.Remove(this);
            }
        }

        #region Overrides

        protected override int VisualChildrenCount => 1;

        /// <summary>
        /// Only index 0 is valid, matching a VisualChildrenCount of 1.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            if (index != 0)
                throw new ArgumentOutOfRangeException();

            return InkBorder;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            // Both shapes get the whole final size.
            InkBorder.Arrange(new Rect(new Point(0, 0), finalSize));
            InkEllipsoid.Arrange(new Rect(new Point(0, 0), finalSize));

            return new Size(InkBorder.ActualWidth, InkBorder.ActualHeight);
        }

        #endregion

        #region EventHandlers

        private void _adorningElement_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            ShowwithAnimation();
        }

        private void _adorningElement_MouseLeftButtonUp(object sender, EventArgs e)
        {
            RemoveFromAdorderLayer();
        }

        #endregion
    }
}
