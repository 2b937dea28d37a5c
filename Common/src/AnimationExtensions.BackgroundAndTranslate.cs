/*
 * Extension methods that animate a UI element's background colour, and its position with an
 * optional opacity fade. The translate animation installs a new TranslateTransform, runs
 * exponential-ease X and Y animations, and hands the completion callback either to the X animation
 * or to the opacity fade.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Common
{
	public static partial class AnimationExtensions
	{
		public static void AnimateBackground(this UIElement el, Brush to, int durationMs = 300)
		{
			var animation = new ColorAnimation
			{
				To = to.ConvertToColor(),
				Duration = TimeSpan.FromMilliseconds(durationMs)
			};

			if (el is Control)
			{
				// Copying the current colour into a new brush lets the animation run even when the
				// existing brush is frozen or shared, such as one taken from resources.
				el.Cast<Control>().Background = new SolidColorBrush(el.Cast<Control>().Background.Cast<SolidColorBrush>().Color);
				el.Cast<Control>().Background.BeginAnimation(SolidColorBrush.ColorProperty, animation);
			}
			else if (el is Border)
			{
				el.Cast<Border>().Background = new SolidColorBrush(el.Cast<Border>().Background.Cast<SolidColorBrush>().Color);
				el.Cast<Border>().Background.BeginAnimation(SolidColorBrush.ColorProperty, animation);
			}
		}

		public static void AnimateTranslate(this UIElement view, double fromX, double fromY, double toX, double toY, EasingMode easeX, EasingMode easeY, double opacityTo, Action onCompleted, int durationMs = 200, bool keepOpacity = true, int delayMs = 0, int opacityAnimDelay = 0)
		{
			var translate = new TranslateTransform(fromX, fromY);
			view.RenderTransform = translate;

			var animX = new DoubleAnimation
			{
				To = toX,
				Duration = TimeSpan.FromMilliseconds(durationMs),
				EasingFunction = new ExponentialEase{ EasingMode = easeX},
				BeginTime = TimeSpan.FromMilliseconds(delayMs)
			};

			var animY = new DoubleAnimation
			{
				To = toY,
				Duration = TimeSpan.FromMilliseconds(durationMs),
				EasingFunction = new ExponentialEase { EasingMode = easeY },
				BeginTime = TimeSpan.FromMilliseconds(delayMs)
			};

			// A negative opacityTo means no fade, so the X animation signals completion; otherwise
			// the fade carries onCompleted.
			if (onCompleted != null && opacityTo < 0)
			{
				animX.Completed += (s, e) =>
				{
					onCompleted.Invoke();
				};
			}

			translate.BeginAnimation(TranslateTransform.XProperty, animX);
			translate.BeginAnimation(TranslateTransform.YProperty, animY);

			// Fading to about zero eases in and other targets ease out; the fade starts delayMs +
			// opacityAnimDelay after the call, so 100 + 50 gives 150 ms.
			if(opacityTo >= 0)
				view.AnimateOpacity(opacityTo, durationMs, new ExponentialEase { EasingMode = opacityTo.IsAlmostZero(1e-05) ? EasingMode.EaseIn : EasingMode.EaseOut }, keepOpacity ? FillBehavior.HoldEnd : FillBehavior.Stop , onCompleted, delayMs + opacityAnimDelay);
		}
	}
}
