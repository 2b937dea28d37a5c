/*
 * Attached properties make WPF elements drag sources and drop targets, and static fields
 * coordinate a single drag at a time. Setting IsDragSource hooks StartDragEvent's initiated
 * events, and RoutingStrategy picks which of them calls StartDrag. StartDrag gets a DragInfo from
 * DragDropCastHelper for the element's DataContext, runs the blocking DoDragDrop, and afterwards
 * restores the window's state. Setting IsDropTarget hooks DragOver and Drop, which move a preview
 * adorner built from AdornerTemplate and leave acceptance and the drop itself to
 * DragDropCastHelper on the target's DataContext. Because all state is static, it is shared by
 * every element and window in the application.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Documents;
using System.Windows.Controls;
using Common;

namespace ZenreVex.Common
{
    public class DragDropController
    {
        #region Members

        /// <summary>
        /// These fields describe the drag in progress; StartDrag sets them and the drag and drop
        /// handlers read them.
        /// </summary>
        static Window sourceWindow;
        static Point startPoint;
        /// <summary>
        /// Mouse position relative to the source element, so the preview keeps the point where the
        /// element was grabbed.
        /// </summary>
        static Point startPointOffset;

        static DragInfo dragInfo;

        /// <summary>
        /// The window's own AllowDrop value, saved so StartDrag can put it back after forcing it to
        /// true.
        /// </summary>
        static bool allowDragOutOfWindow;
        static DraggedAdorner draggedAdorner;
        static FrameworkElement sourceElement;
        static Point sourceElementPosition;
        /// <summary>
        /// Guards StartDrag against starting a second drag while one is running.
        /// </summary>
        static bool isDraggingStarted = false;
        #endregion


        #region Properties

        /// <summary>
        /// Any change to this property calls IsDragSourceChanged.
        /// </summary>
        public static readonly DependencyProperty IsDragSourceProperty =
            DependencyProperty.RegisterAttached("IsDragSource", typeof(bool), typeof(DragDropController),
                new PropertyMetadata(false, IsDragSourceChanged));

        public static bool GetIsDragSource(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsDragSourceProperty);
        }

        public static void SetIsDragSource(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDragSourceProperty, value);
        }

        //-------------------------------------------------------

        public static readonly DependencyProperty AdornerTemplateProperty =
            DependencyProperty.RegisterAttached("AdornerTemplate", typeof(DataTemplate), typeof(DragDropController),
                new PropertyMetadata(null));

        /// <summary>
        /// Template for the drag preview; when the source element has none,
        /// UpdateDragAdornerLocation shows no preview at all.
        /// </summary>
        public static DataTemplate GetAdornerTemplate(DependencyObject obj)
        {
            return (DataTemplate)obj.GetValue(AdornerTemplateProperty);
        }

        public static void SetAdornerTemplate(DependencyObject obj, DataTemplate value)
        {
            obj.SetValue(AdornerTemplateProperty, value);
        }

        //-------------------------------------------------------

        public static readonly DependencyProperty IsDropTargetProperty =
            DependencyProperty.RegisterAttached("IsDropTarget", typeof(bool), typeof(DragDropController),
                new PropertyMetadata(false, IsDropTargetChanged));

        public static bool GetIsDropTarget(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsDropTargetProperty);
        }

        public static void SetIsDropTarget(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDropTargetProperty, value);
        }
        //-------------------------------------

        public static readonly DependencyProperty IsDraggingProperty =
            DependencyProperty.RegisterAttached("IsDragging", typeof(bool), typeof(DragDropController),
                new PropertyMetadata(false));

        /// <summary>
        /// StartDrag sets this to true on the source element for the length of the drag and back to
        /// false afterwards.
        /// </summary>
        public static bool GetIsDragging(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsDraggingProperty);
        }

        public static void SetIsDragging(DependencyObject obj, bool value)
        {
            obj.SetValue(IsDraggingProperty, value);
        }

        //--------------------------------------

        public static readonly DependencyProperty AdornerTemplateConverterProperty =
            DependencyProperty.RegisterAttached("AdornerTemplateConverter", typeof(AdornerTemplateConverter), typeof(DragDropController),
                new PropertyMetadata(null));


        /// <summary>
        /// When set, the two-argument GetAdornerTemplate overload returns this converter's result
        /// for the DragInfo instead of AdornerTemplate.
        /// </summary>
        public static AdornerTemplateConverter GetAdornerTemplateConverter(DependencyObject obj)
        {
            return (AdornerTemplateConverter)obj.GetValue(AdornerTemplateConverterProperty);
        }

        public static void SetAdornerTemplateConverter(DependencyObject obj, AdornerTemplateConverter value)
        {
            obj.SetValue(AdornerTemplateConverterProperty, value);
        }
        //---------------------------------------

        public static readonly DependencyProperty RoutingStrategyProperty =
            DependencyProperty.RegisterAttached("RoutingStrategy", typeof(RoutingStrategy), typeof(DragDropController),
                                                new PropertyMetadata(RoutingStrategy.Bubble));


        /// <summary>
        /// Defaults to Bubble. Bubble starts the drag on DragInitiated and Tunnel on
        /// PreviewDragInitiated; any other value starts it on neither.
        /// </summary>
        public static RoutingStrategy GetRoutingStrategy(DependencyObject obj)
        {
            return (RoutingStrategy)obj.GetValue(RoutingStrategyProperty);
        }

        public static void SetRoutingStrategy(DependencyObject obj, RoutingStrategy value)
        {
            obj.SetValue(RoutingStrategyProperty, value);
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Set the drop target event handlers on the given element.
        /// </summary>
        private static void IsDropTargetChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var element = obj as FrameworkElement;

            // Only a change to true wires up the element; a value of false does nothing here.
            if (element != null && e.NewValue.Equals(true))
            {
                element.AllowDrop = true;
                element.Drop += element_Drop;
                element.DragOver += element_DragOver;
            }
        }

        private static void element_DragOver(object sender, DragEventArgs e)
        {
            var target = sender as FrameworkElement;
            // Only drags started by this controller set dragInfo, so a drag from another program
            // moves no preview.
            if (dragInfo != null)
            {
                UpdateDragAdornerLocation(e.GetPosition(sourceWindow));

                // Each payload that depends on the drop target is told the current target before
                // CanDrop runs.
                dragInfo.GetDatasDependantOnDropTarget().ForEach(x => x.OnDragOver(target));
                if (!DragDropCastHelper.CanDrop(target.DataContext, dragInfo))
                {
                    // A refusal leaves the event unhandled, so it keeps bubbling to ancestors and
                    // to the window's HandleDragOver.
                    e.Effects = DragDropEffects.None;
                    return; // Do not accept drop
                }
                // Marking the event handled stops it from bubbling, so the window's
                // HandleDragOver, which sets None, cannot override Move.
                e.Effects = DragDropEffects.Move;
                e.Handled = true;
            }
        }

        private static void element_Drop(object sender, DragEventArgs e)
        {
            // sourceElement is set only by StartDrag and is never cleared, so this returns only
            // before the first drag.
            if (sourceElement == null)
            {
                return;
            }

            // The preview is removed before the drop is checked, whether or not the drop is
            // accepted.
            RemoveDraggedAdorner();

            var target = sender as FrameworkElement;

            if (dragInfo != null)
            {
                dragInfo.DropPoint = e.GetPosition(target);
                if (target is ScrollViewer)
                {
                    // For a ScrollViewer target, the drop point is shifted by the content's
                    // horizontal and vertical offsets.
                    dragInfo.DropPoint = dragInfo.DropPoint.Shift(target.Cast<ScrollViewer>().ContentHorizontalOffset,
                                                                           target.Cast<ScrollViewer>().
                                                                               ContentVerticalOffset);
                }

                // CanDrop is asked again at drop time; a refusal leaves the event unhandled.
                if (DragDropCastHelper.CanDrop(target.DataContext, dragInfo))
                {
                    DragDropCastHelper.Drop(target.DataContext, dragInfo);
                    e.Handled = true; // Mark event handled
                }
            }
        }

        /// <summary>
        /// Set the drag source event handlers on the given element.
        /// </summary>
        private static void IsDragSourceChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            // This runs on every change of the property, whatever the new value, and it enables
            // the event and adds both handlers each time.
            StartDragEvent.SetEnabled(obj, true);

            StartDragEvent.AddDragInitiatedHandler(obj, AddStartDragEvent);
            StartDragEvent.AddPreviewDragInitiatedHandler(obj, AddPreviewDragEvent);
        }

        private static void AddStartDragEvent(object sender, RoutedEventArgs e)
        {
            // Marking the event handled keeps ancestor drag sources with ordinary handlers from
            // starting their own drag.
            if (GetRoutingStrategy(sender as DependencyObject) == RoutingStrategy.Bubble)
            {
                StartDrag(sender.Cast<FrameworkElement>());
                e.Handled = true;
            }
        }

        private static void AddPreviewDragEvent(object sender, RoutedEventArgs e)
        {
            // The tunnelling event reaches the outermost drag source first, so with Tunnel an
            // ancestor starts the drag ahead of nested sources.
            if (GetRoutingStrategy(sender as DependencyObject) == RoutingStrategy.Tunnel)
            {
                StartDrag(sender.Cast<FrameworkElement>());
                e.Handled = true;
            }
        }

        private static void StartDrag(FrameworkElement sender)
        {
            // DoDragDrop pumps messages while it runs, so another initiated event can arrive
            // during a drag; this keeps it to one drag.
            if (isDraggingStarted)
            {
                return;
            }
            isDraggingStarted = true;

            sourceElement = sender;
            sourceWindow = Window.GetWindow(sourceElement);

            // AllowDrop is forced on so the window's handlers receive drag events and the preview
            // can follow the mouse anywhere in the window.
            allowDragOutOfWindow = sourceWindow.AllowDrop;
            sourceWindow.AllowDrop = true;
            startPoint = Mouse.GetPosition(sourceWindow);
            // The window-relative point measures how far the mouse has moved; the element-relative
            // point is the grab offset.
            startPointOffset = Mouse.GetPosition(sourceElement);

            // A null result means the DataContext offers nothing to drag, so no drag runs, but the
            // window and IsDragging are still reset below.
            dragInfo = DragDropCastHelper.GetDragData(sourceElement.DataContext);
            if (dragInfo != null)
            {
                SetIsDragging(sourceElement, true);

                // The window handlers live only for this drag and are removed once DoDragDrop
                // returns.
                sourceWindow.DragEnter += HandleDragEnter;
                sourceWindow.DragOver += HandleDragOver;
                sourceWindow.DragLeave += HandleDragLeave;

                try
                {
                    // This blocks until the drag ends by a drop or a cancel, and element_Drop can
                    // run inside this call.
                    DragDrop.DoDragDrop(
                            sourceElement,
                            dragInfo,
                            DragDropEffects.All);
                    // Removes the preview in cases where element_Drop did not run, such as a
                    // cancelled drag or a drop on a target that is not wired up.
                    RemoveDraggedAdorner();
                }
                catch (Exception ex)
                {
                    // The exception is logged and not rethrown, so the cleanup below still runs.
                    LogSessions.Main.LogException("in DrapDropController.StartDrag", ex);
                }

                sourceWindow.DragEnter -= HandleDragEnter;
                sourceWindow.DragOver -= HandleDragOver;
                sourceWindow.DragLeave -= HandleDragLeave;
                // Clearing dragInfo makes element_DragOver ignore any later drags from other
                // programs.
                dragInfo = null;
            }

            sourceWindow.AllowDrop = allowDragOutOfWindow;
            SetIsDragging(sourceElement, false);
            isDraggingStarted = false;
        }

        private static void HandleDragEnter(object sender, DragEventArgs e)
        {
            UpdateDragAdornerLocation(e.GetPosition(sourceWindow));

            // Entering the window offers every effect and updates the preview position.
            e.Effects = DragDropEffects.All;
            e.Handled = true;
        }

        private static void HandleDragOver(object sender, DragEventArgs e)
        {
            UpdateDragAdornerLocation(e.GetPosition(sourceWindow));

            // This runs only when no accepting target handled DragOver first, so over the rest of
            // the window the cursor shows that a drop is not allowed.
            e.Effects = DragDropEffects.None;
            e.Handled = true;
        }

        private static void UpdateDragAdornerLocation(Point currentPosition)
        {
            // The adorner is created on the first drag event in the adorner layer of the window's
            // content.
            if (draggedAdorner == null)
            {
                if (GetAdornerTemplate(sourceElement) == null)
                {
                    return;
                }

                var adornerLayer = AdornerLayer.GetAdornerLayer(sourceWindow.Content as FrameworkElement);
                draggedAdorner = new DraggedAdorner(sourceElement.DataContext, GetAdornerTemplate(sourceElement),
                    sourceElement, adornerLayer);
            }

            // x is the mouse's movement plus the grab offset, minus half the preview width. For
            // example, with start (100,50), offset 30, mouse at (160,80) and width 40:
            // 160−100+30−20 = 70.
            var x = currentPosition.X - startPoint.X + startPointOffset.X - draggedAdorner.ActualWidth / 2;
            // y is the vertical movement plus sourceElementPosition.Y plus 15 pixels. With the
            // same points and that Y at 0: 80−50+0+15 = 45.
            var y = currentPosition.Y - startPoint.Y + sourceElementPosition.Y + 15;

            draggedAdorner.SetPosition(x, y);
        }

        private static void HandleDragLeave(object sender, DragEventArgs e)
        {
            // Handling DragLeave keeps it from routing further; the preview is left in place.
            e.Handled = true;
        }

        private static void RemoveDraggedAdorner()
        {
            if (draggedAdorner != null)
            {
                draggedAdorner.Detach();
                // Clearing the field makes the next drag build a new adorner for its own source
                // element.
                draggedAdorner = null;
            }
        }

        private static DataTemplate GetAdornerTemplate(DependencyObject d, DragInfo dragInfo)
        {
            // A converter, when one is set, takes precedence over the plain template.
            if (GetAdornerTemplateConverter(d) != null)
            {
                return GetAdornerTemplateConverter(d).Convert(dragInfo);
            }

            return GetAdornerTemplate(d);
        }
        #endregion
    }
}
