using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace MaterialDalronexDesign
{
    public partial class InkAdorner
    {
        /// <summary>
        /// The ink is an ellipse of inkSize, grown by animationScale inside a border clipped to the
        /// element (and masked by ellipsedBrush when given). It starts growing once the adorner is
        /// in the layer, because the pointer position is only known there.
        /// </summary>
        public InkAdorner(UIElement adorningElement, Brush inkBrush, int animationDurationMs, int inkSize, double animationScale, Brush ellipsedBrush, bool followMouseClick)
            : base(adorningElement)
        {
            _adorningElement = adorningElement;
            _backgroud = inkBrush;
            _INTERNALANIMATIONDURATIONMS = animationDurationMs;
            _to = animationScale;
            _ellipsedBrush = ellipsedBrush;
            _followMouseClick = followMouseClick;
            IsHitTestVisible = false;

            _scaleTransform = new ScaleTransform();
            _translateTransform = new TranslateTransform();
            var transforms = new TransformGroup();
            transforms.Children.Add(_scaleTransform);
            transforms.Children.Add(_translateTransform);

            InkEllipsoid = new Ellipse
            {
                Width = inkSize,
                Height = inkSize,
                Fill = _backgroud,
                RenderTransform = transforms,
                RenderTransformOrigin = new Point(0.5, 0.5),
                // Following the click, the translate holds the pointer position, so the margin
                // puts the ellipse's centre on it.
                HorizontalAlignment = followMouseClick ? HorizontalAlignment.Left : HorizontalAlignment.Center,
                VerticalAlignment = followMouseClick ? VerticalAlignment.Top : VerticalAlignment.Center,
                Margin = followMouseClick ? new Thickness(-inkSize / 2.0, -inkSize / 2.0, 0, 0) : new Thickness()
            };
            InkBorder = new Border
            {
                ClipToBounds = true,
                OpacityMask = _ellipsedBrush,
                Child = InkEllipsoid
            };
            AddVisualChild(InkBorder);
            Loaded += _adorningElement_MouseLeftButtonDown;
        }
    }
}
