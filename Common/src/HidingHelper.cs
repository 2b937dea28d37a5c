/*
 * Fades elements in and out by mirroring an attached Visibility value onto the element's real
 * Visibility with an opacity animation. A change of the attached value runs
 * handleVisibilityChange. Before the element is loaded, the value is copied straight across. Once
 * it is loaded, showing starts from opacity 0 and fades in after a delay worked out from
 * VisibilityGroup siblings and UnhideDelayMs, while hiding fades out and only then applies
 * Collapsed or Hidden. AnimationDurationMs, VisibilityGroup and UnhideDelayMs are read at the
 * moment of the change, so they must be set before the attached Visibility changes.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Common
{
   /// <summary>
   /// Used to easily perform opacity animation when an element gets hidden or unhidden.
   /// </summary>
   public class HidingHelper
   {
      /// <summary>
      /// Defaults to Visible, so setting Visible on an element that never held another value raises
      /// no change and runs no animation.
      /// </summary>
      public static readonly DependencyProperty VisibilityProperty =
         DependencyProperty.RegisterAttached(
            "Visibility",
            typeof(Visibility),
            typeof(HidingHelper),
            new PropertyMetadata(
               Visibility.Visible,
               handleVisibilityChange)
         );

      public static System.Windows.Visibility GetVisibility(DependencyObject obj) => (System.Windows.Visibility)obj.GetValue(VisibilityProperty);

      public static void SetVisibility(DependencyObject obj, Visibility value) => obj.SetValue(VisibilityProperty, value);


      // ##################################################################################################
      // ##################################################################################################


      /// <summary>
      /// Duration for fade in and fade out animations.
      /// </summary>
      public static readonly DependencyProperty AnimationDurationMsProperty =
         DependencyProperty.RegisterAttached(
            "AnimationDurationMs",
            typeof(int),
            typeof(HidingHelper),
            new PropertyMetadata(
               200
            )
         );

      /// <summary>
      /// Serves as this element's own fade length, and as the unhide delay of other elements in the
      /// same VisibilityGroup.
      /// </summary>
      public static int GetAnimationDurationMs(DependencyObject obj) => (int)obj.GetValue(AnimationDurationMsProperty);

      public static void SetAnimationDurationMs(DependencyObject obj, int value) => obj.SetValue(AnimationDurationMsProperty, value);


      // ##################################################################################################
      // ##################################################################################################


      /// <summary>
      /// GUIDELINE: don't use this if e.g. two items have their visibility toggled: then each of them will have a long delay.
      /// </summary>
      public static readonly DependencyProperty VisibilityGroupProperty =
         DependencyProperty.RegisterAttached(
            "VisibilityGroup",
            typeof(String),
            typeof(HidingHelper),
            new PropertyMetadata(null)
         );

      public static string GetVisibilityGroup(DependencyObject obj) => (string)obj.GetValue(VisibilityGroupProperty);

      public static void SetVisibilityGroup(DependencyObject obj, string value) => obj.SetValue(VisibilityGroupProperty, value);


      // ##################################################################################################
      // ##################################################################################################


      /// <summary>
      /// Unhide delay so that not all elements in a panel pop up imminently after enabling; otherwise it creates a child-ish effect on the user.
      /// </summary>
      public static readonly DependencyProperty UnhideDelayMsProperty =
         DependencyProperty.RegisterAttached(
            "UnhideDelayMs",
            typeof(int),
            typeof(HidingHelper),
            new PropertyMetadata(
               0
            )
         );

      public static int GetUnhideDelayMs(DependencyObject obj) => (int)obj.GetValue(UnhideDelayMsProperty);

      public static void SetUnhideDelayMs(DependencyObject obj, int value) => obj.SetValue(UnhideDelayMsProperty, value);


      // ##################################################################################################
      // ##################################################################################################


      private static void handleVisibilityChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
      {
         if (e.NewValue == e.OldValue)
            return;

         var el = (FrameworkElement)d;
         if ((Visibility)e.NewValue == Visibility.Visible)
         {
            // An element that is not loaded yet is shown at once without animation, and its
            // opacity is left untouched.
            if (!el.IsLoaded)
            {
               el.Visibility = Visibility.Visible;
               return;
            }

            // Unhide delay in case of a visibility group only
            {
               int unhideDelayMs = 0;
               // The group delay applies only when the element has a group and a Panel is found
               // above it. The first child of that panel with the same group string supplies its
               // AnimationDurationMs as the delay.
               if (GetVisibilityGroup(el) != null && el.FindParent<Panel>() != null)
               {
                  foreach (UIElement elSibling in el.FindParent<Panel>().Children)
                  {
                     if (GetVisibilityGroup(elSibling) == GetVisibilityGroup(el))
                     {
                        unhideDelayMs = GetAnimationDurationMs(elSibling);
                        break;
                     }
                  }
               } 

               // The larger delay wins. A group delay of 200 with UnhideDelayMs 300 starts the
               // fade after 300 ms, and no group with the default UnhideDelayMs gives 0.
               unhideDelayMs = Math.Max(unhideDelayMs, GetUnhideDelayMs(d));

               // Opacity goes to 0 before the element becomes visible, so it never shows at full
               // opacity before the fade starts.
               el.Opacity = 0;
               el.Visibility = Visibility.Visible;
               // The completion callback re-reads the attached value, so an element told to hide
               // during its fade-in is not forced back to Visible.
               el.AnimateOpacity(1, GetAnimationDurationMs(d), new ExponentialEase { EasingMode = EasingMode.EaseOut }, FillBehavior.HoldEnd,
                  OnCompleted: () =>
                  {
                     // Ensure the visibility is set properly afterwards
                     if (GetVisibility(el) == Visibility.Visible)
                        el.Visibility = Visibility.Visible;
                  }, 
                  delayMs: unhideDelayMs);

               return;
            }
         }
         else if ((Visibility)e.NewValue == Visibility.Collapsed || (Visibility)e.NewValue == Visibility.Hidden)
         {
            // Anything not loaded yet gets the visibility without animation
            if (!el.IsLoaded)
            {
               el.Visibility = (Visibility)e.NewValue;
               return;
            }

            // An element already at opacity 0 has nothing to fade and is hidden at once. Otherwise
            // the new value is applied only if the attached Visibility still equals it when the
            // fade ends, so an unhide requested mid-fade is not overridden.
            if (el.Opacity == 0)
               el.Visibility = (Visibility)e.NewValue;
            else
               el.AnimateOpacity(0, GetAnimationDurationMs(d), new ExponentialEase { EasingMode = EasingMode.EaseIn }, FillBehavior.HoldEnd,
                  OnCompleted: () =>
                  {
                     // Ensure the visibility is set properly afterwards
                     if (GetVisibility(el) == (Visibility)e.NewValue)
                        el.Visibility = (Visibility)e.NewValue;
                  }, 
                  delayMs: 0);
         }
      }
   }
}
