/*
 * Hosts templated content with resize thumbs and forwards their drag gestures to a bound
 * IDragObserverViewModel. Once the template is applied, each Thumb directly inside the template's
 * RootGrid is wired up. Drag deltas are passed on with the thumb's horizontal and vertical
 * alignment, so the observer can tell which edge or corner moved. Drag start and end add and clear
 * a shadow effect and raise and reset the parent's Z-index around the observer's start and
 * completed calls, while hovering any thumb fades all thumbs in and leaving fades them out.
 */
using Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;

namespace ZenreVex.Common
{
    public class ResizingContainer : Control
    {
        public static readonly DependencyProperty DragObserverProperty =
            DependencyProperty.Register("DragObserver", typeof(IDragObserverViewModel),
                typeof(ResizingContainer), new PropertyMetadata(null));

        public IDragObserverViewModel DragObserver
        {
            get => (IDragObserverViewModel)GetValue(DragObserverProperty);
            set => SetValue(DragObserverProperty, value);
        }

        /// <summary>
        /// This is null until the template is applied, or when the template has no Grid named
        /// RootGrid.
        /// </summary>
        public Grid RootGrid => GetTemplateChild("RootGrid") as Grid;

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            foreach (var child in GetChildThumbs().NotNull())
            {
                child.DragDelta += (s, e) => DragObserver?.OnDragDelta(e.HorizontalChange, 
                    e.VerticalChange, (s as Thumb).HorizontalAlignment, (s as Thumb).VerticalAlignment);
                child.DragStarted += thumb_DragStarted;
                child.DragCompleted += thumb_DragCompleted;
                child.MouseEnter += thumb_MouseEnter;
                child.MouseLeave += thumb_MouseLeave;
                // This sits inside the loop, so it only runs when at least one thumb was found.
                this.SnapsToDevicePixels = false;
            }
        }

        public void thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            this.Effect = null;

            var element = VisualTreeHelper.GetParent(this) as UIElement;
            if (element != null)
            {
                Panel.SetZIndex(element, 0);
            }

            DragObserver?.OnDragCompleted();
        }

        public void thumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            // An effect already in place is kept here, but DragCompleted clears Effect regardless.
            if (this.Effect == null)
            {
                this.Effect = (Effect)(sender as Thumb)?.FindResource("DraggingShadow");
            }

            var element = VisualTreeHelper.GetParent(this) as UIElement;
            if (element != null)
            {
                // The direct visual parent's Z-index is raised to 1 while dragging, and
                // DragCompleted sets it back to 0.
                Panel.SetZIndex(element, 1);
            }

            DragObserver?.OnDragStarted(this.ActualWidth, this.ActualHeight);
        }

        public void thumb_MouseLeave(object sender, MouseEventArgs e)
        {
            // Exceptions from the fade-out are logged through LogSessions.Main and are not passed
            // on to the event source.
            try
            {
                foreach (var thumb in GetChildThumbs())
                {
                    thumb?.AnimateOpacity(0, 200, new ExponentialEase {EasingMode = EasingMode.EaseIn});
                }
            }
            catch (Exception except)
            {
                LogSessions.Main.LogException("in ResizingContainer.thumb_mouseLeave", except);
            }
        }

        public void thumb_MouseEnter(object sender, MouseEventArgs e)
        {
            foreach (var thumb in GetChildThumbs())
            {
                thumb?.AnimateOpacity(1, 200, new ExponentialEase {EasingMode = EasingMode.EaseOut});
            }
        }

        public IEnumerable<Thumb> GetChildThumbs()
        {
            // Returns a snapshot list, or an empty list when RootGrid or its children are missing.
            return RootGrid?.Children?.OfType<Thumb>().Select(child => child).ToList() ??
                   new List<Thumb>();
        }
    }
}
