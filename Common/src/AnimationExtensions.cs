/*
 * Helpers that start WPF animations on an element's dependency property, with an optional callback
 * when the animation completes. AnimateDouble and both AnimateOpacity overloads build a
 * DoubleAnimation and pass it to Animate, which attaches the callback and then calls
 * BeginAnimation.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Common
{
  public static partial class AnimationExtensions
  {
    public static void Animate(this UIElement el, DependencyProperty dp, AnimationTimeline anim, Action onCompleted = null)
    {
      // The handler is added before BeginAnimation starts the clock, and a timeline object reused
      // across calls gains one more handler on each call.
      if(onCompleted != null)
        anim.Completed += (s, e) => onCompleted();
      el.BeginAnimation(dp, anim);
    }

    public static void AnimateDouble(this UIElement el, DependencyProperty dp,
      double from, double to,
      int DurationMs,
      Action onCompleted = null,
      IEasingFunction easingFunction = null,
      FillBehavior fillBehavior = FillBehavior.HoldEnd,
      int delayMs = 0)
    {
      Animate(el, dp,
        new DoubleAnimation
        {
          From = from,
          To = to,
          Duration = TimeSpan.FromMilliseconds(DurationMs),
          EasingFunction = easingFunction,
          FillBehavior = fillBehavior,
          BeginTime = TimeSpan.FromMilliseconds(delayMs)
        },
        onCompleted);
    }
    
    public static void AnimateOpacity(this UIElement el, double to, int durationMs,
      IEasingFunction EaseMode = null,
      FillBehavior fillBehavior = FillBehavior.HoldEnd,
      Action OnCompleted = null,
      int delayMs = 0)
    {
      // No From is set, so the fade starts at the current opacity: an element at 0.3 with to = 1
      // animates from 0.3 to 1 over durationMs, after waiting delayMs.
      Animate(el, UIElement.OpacityProperty,
        new DoubleAnimation(to, TimeSpan.FromMilliseconds(durationMs), fillBehavior)
        {
          EasingFunction = EaseMode,
          BeginTime = TimeSpan.FromMilliseconds(delayMs)
        },
        OnCompleted);
    }

    /// <summary>Fades from one opacity to another and returns the element, so it can be assigned at once.</summary>
    public static T AnimateOpacity<T>(this T el, int durationMs, double from, double to,
      IEasingFunction easingFunction = null,
      FillBehavior fillBehavior = FillBehavior.HoldEnd) where T : UIElement
    {
      // Null is passed as the completion callback, so this overload has no completion
      // notification.
      el.AnimateDouble(UIElement.OpacityProperty, from, to, durationMs, null, easingFunction, fillBehavior);
      return el;
    }
  }
}
