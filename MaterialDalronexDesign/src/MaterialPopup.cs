/*
 * Slides a popup's child in and out vertically. Opened, hooked in OnInitialized, calls Show, which
 * slides the child down from one child-height above into place over 300 ms. Setting IsOpen to
 * false calls Hide, which slides it back up and fades it over 150 ms. Show creates the translate
 * transform that Hide animates.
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
    public class MaterialPopup : Popup
    {
        private TranslateTransform _translate;

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            Opened += opened;

            if (Child != null)
                Child.RenderTransform = _translate;
        }

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // Runs before the base handling so the hide animation starts as the close is
            // processed.
            if (e.Property == IsOpenProperty && !(bool)e.NewValue)
                Hide();

            base.OnPropertyChanged(e);
        }

        private void Show()
        {
            // Hit testing stays off while the child moves and comes back when the slide completes.
            Child.IsHitTestVisible = false;
            _translate = new TranslateTransform();
            Child.RenderTransform = _translate;

            // Example: a child 200 tall starts at Y=-200. FillBehavior.Stop drops the animated
            // value at the end, which leaves the base Y of 0, equal to To, so there is no jump.
            var moveBorderFrom = new DoubleAnimation{
                From = -(Child as FrameworkElement).ActualHeight,
                To = 0,
                EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseOut }, Duration = new Duration(TimeSpan.FromMilliseconds(300)),
                FillBehavior = System.Windows.Media.Animation.FillBehavior.Stop
            };
            
            moveBorderFrom.Completed += (s, e) => Child.IsHitTestVisible = true;
            _translate.BeginAnimation(TranslateTransform.YProperty, moveBorderFrom);
        }

        private void Hide()
        {
            var moveBorderTo = new DoubleAnimation{
                From = 0,
                To = -(Child as FrameworkElement).ActualHeight,
                EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseIn }, Duration = new Duration(TimeSpan.FromMilliseconds(150))
            };

            moveBorderTo.Completed += (s, e) =>
            {
                // Removing the transform after the slide-up means the next Show starts with a
                // fresh one.
                if (Child != null)
                    Child.RenderTransform = null;
            };
            _translate.BeginAnimation(TranslateTransform.YProperty, moveBorderTo);

            Child.AnimateOpacity(150, 1, 0, new ExponentialEase { EasingMode = EasingMode.EaseIn }, System.Windows.Media.Animation.FillBehavior.Stop);
        }

        private void opened(object sender, EventArgs e)
        {
            Show();
        }
    }
}
