/*
 * A WPF tab control that draws a marker rectangle along the selected tab and animates tab
 * switches. OnApplyTemplate finds the marker part and sets its alignment. After Loaded, a
 * selection handler slides and resizes the marker to the selected tab's layout slot, while
 * OnSelectionChanged slides and fades the content host out and back in. A tab container that is
 * not yet loaded when selected first gets a grow-in animation, unless an item move is in progress.
 * The selectionMarker and previousSelectedIndex fields carry state between these steps, and the
 * marker code does nothing until a template supplying the marker has been applied.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Common;

namespace MaterialDalronexDesign
{
    public class MaterialTabControl : TabControl, IMaterialItemsControl
    {
        #region Necessary
        public static readonly DependencyProperty SelectionMarkerSizeProperty = DependencyProperty.Register ("SelectionMarkerSize", typeof (double), typeof (MaterialTabControl), new PropertyMetadata (4.0));

        public static readonly DependencyProperty EnableTabCreationAnimationProperty = DependencyProperty.Register ("EnableTabCreationAnimation", typeof (bool), typeof (MaterialTabControl), new PropertyMetadata (true));

        /// <summary>
        /// Duration used by AnimateSelectionMarker for both the position animation and the size
        /// animation of the marker.
        /// </summary>
        public static readonly DependencyProperty SelectionSwitchAnimDurationMsProperty = DependencyProperty.Register ("SelectionSwitchAnimDurationMs", typeof (int), typeof (MaterialTabControl), new PropertyMetadata (300));
        public static readonly DependencyProperty SelectionMarkerBrushProperty = DependencyProperty.Register ("SelectionMarkerBrush", typeof (Brush), typeof (MaterialTabControl), new PropertyMetadata (Brushes.LightGray));
        public static readonly DependencyProperty IsContentSwitchAnimatedProperty = DependencyProperty.Register ("IsContentSwitchAnimated", typeof (bool), typeof (MaterialTabControl), new PropertyMetadata (true));

        public static readonly DependencyProperty HeaderBackgroundBrushProperty = DependencyProperty.Register ("HeaderBackgroundBrush", typeof (Brush), typeof (MaterialTabControl), new PropertyMetadata (null));
        public static readonly DependencyProperty ContentBackgroundBrushProperty = DependencyProperty.Register ("ContentBackgroundBrush", typeof (Brush), typeof (MaterialTabControl), new PropertyMetadata (null));
        public static readonly DependencyProperty HeaderSeparatorBrushProperty = DependencyProperty.Register ("HeaderSeparatorBrush", typeof (Brush), typeof (MaterialTabControl), new PropertyMetadata (null));

        public static readonly DependencyProperty HeaderCornerRadiusProperty = DependencyProperty.Register ("HeaderCornerRadius", typeof (Thickness), typeof (MaterialTabControl), new PropertyMetadata (new Thickness ()));

        /// <summary>
        /// Marker rectangle found in OnApplyTemplate. It stays null before that, or when the
        /// template has no such part, and then UpdateSelectionMarker and HandleSelectionChanged
        /// return without doing anything.
        /// </summary>
        private Rectangle selectionMarker;
        /// <summary>
        /// Fallback duration for AnimateTranslateX when it is given 0, and the duration of the
        /// incoming content slide.
        /// </summary>
        private const int DefaultSlideDurationMs = 150;

        public bool EnableTabCreationAnimation
        {
            get { return (bool)GetValue (EnableTabCreationAnimationProperty); }
            set { SetValue (EnableTabCreationAnimationProperty, value); }
        }

        public double SelectionMarkerSize
        {
            get { return (double)GetValue (SelectionMarkerSizeProperty); }
            set { SetValue (SelectionMarkerSizeProperty, value); }
        }

        public int SelectionSwitchAnimDurationMs
        {
            get { return (int)GetValue (SelectionSwitchAnimDurationMsProperty); }
            set { SetValue (SelectionSwitchAnimDurationMsProperty, value); }
        }

        public Brush SelectionMarkerBrush
        {
            get { return (Brush)GetValue (SelectionMarkerBrushProperty); }
            set { SetValue (SelectionMarkerBrushProperty, value); }
        }

        public bool IsContentSwitchAnimated
        {
            get { return (bool)GetValue (IsContentSwitchAnimatedProperty); }
            set { SetValue (IsContentSwitchAnimatedProperty, value); }
        }

        public Brush HeaderBackgroundBrush
        {
            get { return (Brush)GetValue (HeaderBackgroundBrushProperty); }
            set { SetValue (HeaderBackgroundBrushProperty, value); }
        }

        public Brush ContentBackgroundBrush
        {
            get { return (Brush)GetValue (ContentBackgroundBrushProperty); }
            set { SetValue (ContentBackgroundBrushProperty, value); }
        }

        public Brush HeaderSeparatorBrush
        {
            get { return (Brush)GetValue (HeaderSeparatorBrushProperty); }
            set { SetValue (HeaderSeparatorBrushProperty, value); }
        }

        public Thickness HeaderCornerRadius
        {
            get { return (Thickness)GetValue (HeaderCornerRadiusProperty); }
            set { SetValue (HeaderCornerRadiusProperty, value); }
        }
        #endregion

        #region Init
        static MaterialTabControl()
        {
            // Points the default style key at this type, so the theme style keyed on
            // MaterialTabControl is used instead of TabControl's.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MaterialTabControl), new FrameworkPropertyMetadata(typeof(MaterialTabControl)));
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized (e);
            // Selection wiring is deferred to Loaded, because the marker needs measured tab
            // containers.
            Loaded += new RoutedEventHandler (this.OnLoaded);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The marker handler is attached only after load, so selection changes before then do
            // not animate the marker. The direct UpdateSelectionMarker call places the marker for
            // the current selection without animation.
            SelectionChanged += new SelectionChangedEventHandler (this.HandleSelectionChanged);
            UpdateSelectionMarker ();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate ();
            selectionMarker = GetTemplateChild ("PART_SelectionMarker") as Rectangle;
            if (selectionMarker != null)
            {
                // The marker is positioned purely through its Margin. Top and Bottom strips align
                // it left so Margin.Left is its x offset, and Left strips align it top so
                // Margin.Top is its y offset; other placements keep the template's alignment.
                switch (TabStripPlacement)
                {
                    case Dock.Top:
                    case Dock.Bottom:
                        selectionMarker.HorizontalAlignment = HorizontalAlignment.Left;
                        break;
                    case Dock.Left:
                        selectionMarker.VerticalAlignment = VerticalAlignment.Top;
                        break;
                }
            }
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride (element, item);
            // When the container being prepared belongs to the selected item, its layout slot is
            // not known yet, so placing the marker waits for that container's Loaded event.
            if (object.Equals (item, SelectedItem))
            {
                GetSelectedTabItem ().Loaded += new RoutedEventHandler (this.OnSelectedContainerLoaded);
            }
        }

        private void OnSelectedContainerLoaded(object sender, RoutedEventArgs e)
        {
            // Places the marker and then unsubscribes, so only the first load of the selected
            // container moves it.
            UpdateSelectionMarker ();
            (sender as FrameworkElement).Loaded -= new RoutedEventHandler (this.OnSelectedContainerLoaded);
        }
        #endregion

        #region Selection logic
        /// <summary>
        /// Stays -1 until the first selection change is recorded; that change and any change made
        /// while -1 switch content without animation.
        /// </summary>
        private int previousSelectedIndex = -1;
        protected override void OnSelectionChanged(SelectionChangedEventArgs e) {
            // Unloaded controls, disabled content animation, and the first recorded selection all
            // take the plain path of an immediate switch.
            if (!this.IsLoaded || !IsContentSwitchAnimated || this.previousSelectedIndex == -1) {
                base.OnSelectionChanged(e);
                this.previousSelectedIndex = this.SelectedIndex;
                return;
            }
            if (this.SelectedIndex != -1) {
                // Direction of the slide. If the selection goes from index 1 to 3, 1-3 < 0 gives
                // shiftX 50: old content moves 0 to -50 while fading out over 75 ms, then new
                // content enters from 100 to 0 and fades in over 150 ms. Going from 3 to 1 mirrors
                // this with -50 and -100.
                int shiftX = ((this.previousSelectedIndex - this.SelectedIndex < 0)? 50 : -50);
                this.SelectedContentHost.AnimateOpacity(75, 1.0, 0.0, new ExponentialEase {
                    EasingMode = EasingMode.EaseIn
                }, FillBehavior.HoldEnd);
                this.AnimateTranslateX(this.SelectedContentHost, 0.0, -shiftX, delegate () {
                    // The base call, which swaps the displayed content, runs only after the
                    // outgoing slide completes, so the old content is off and faded before the new
                    // content appears.
                    base.OnSelectionChanged(e);
                    // This call installs a new TranslateTransform starting at 2*shiftX, so the
                    // content jumps from -shiftX to the far side and then slides back to 0.
                    this.AnimateTranslateX(this.SelectedContentHost, 2 * shiftX, 0.0, null, DefaultSlideDurationMs, EasingMode.EaseOut);
                    this.SelectedContentHost.AnimateOpacity(150, 0.0, 1.0, new ExponentialEase {
                        EasingMode = EasingMode.EaseOut
                    }, FillBehavior.HoldEnd);
                }, 75, EasingMode.EaseOut);
                // Recorded right away rather than in the completion callback, so a second change
                // during the 75 ms slide compares against the new index.
                this.previousSelectedIndex = this.SelectedIndex;
            } else {
                // A cleared selection, with SelectedIndex -1, is shown without animation and
                // resets the stored index to -1, so the next change is also unanimated.
                base.OnSelectionChanged(e);
                this.previousSelectedIndex = this.SelectedIndex;
            }
        }
        #endregion

        #region Helpers
        private ContentPresenter SelectedContentHost
        {
            // Looked up from the template on each access rather than cached.
            get { return GetTemplateChild ("PART_SelectedContentHost") as ContentPresenter; }
        }
        #endregion

        #region Selection marker
        private void UpdateSelectionMarker()
        {
            if (SelectedItem != null && this.selectionMarker != null)
            {
                TabItem selectedTabItem = GetSelectedTabItem ();
                if (selectedTabItem != null)
                {
                    // The layout slot is the rectangle the tab panel gave the container. If two
                    // tabs are 80 and 100 wide, selecting the second gives a slot left of 80 and a
                    // width of 100, so the marker gets margin (80,0,0,0) and width 100.
                    Rect layoutSlot = LayoutInformation.GetLayoutSlot (selectedTabItem);
                    switch (TabStripPlacement)
                    {
                    case Dock.Top:
                    case Dock.Bottom:
                        this.selectionMarker.Margin = new Thickness (layoutSlot.Left, 0.0, 0.0, 0.0);
                        this.selectionMarker.Width = layoutSlot.Width;
                        break;

                    case Dock.Left:
                        this.selectionMarker.Margin = new Thickness (0.0, layoutSlot.Top, 0.0, 0.0);
                        this.selectionMarker.Height = layoutSlot.Height;
                        break;
                    }
                }
            }
        }

        private void HandleSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (this.selectionMarker == null || this.SelectedItem == null)
            {
                return;
            }

            TabItem selectedTabItem = GetSelectedTabItem ();
            if (selectedTabItem != null)
            {
                // An already loaded container has a valid slot, so the marker can move at once.
                if (selectedTabItem.IsLoaded)
                {
                    this.AnimateSelectionMarker (default(Rect));
                }
                else
                {
                    // A container that is not loaded when selected is treated as newly added.
                    selectedTabItem.LayoutTransform = new TranslateTransform (-150.0, 0.0);
                    // During an item move the container is not new, so it skips the grow-in and
                    // only moves the marker after loading. Both Loaded handlers stay attached
                    // after they run.
                    if (!ItemsControlExentensions.GetIsMovingItem (this))
                    {

                        selectedTabItem.Loaded += delegate(object s, RoutedEventArgs e1)
                        {
                            this.AnimateTabCreation (selectedTabItem, delegate
                            {
                                AnimateSelectionMarker (default (Rect));
                            });
                        };
                    }
                    else
                    {
                        selectedTabItem.Loaded += delegate
                        {
                            AnimateSelectionMarker(default(Rect));
                        };
                    }
                }
            }
        }

        /// <summary>
        /// With default bounds, the target is the selected container's current layout slot; a
        /// caller can pass a precomputed slot instead. Any exception, for example from
        /// GetLayoutSlot when there is no selected container, is swallowed and the marker stays
        /// where it was.
        /// </summary>
        public void AnimateSelectionMarker(Rect bounds = default(Rect))
        {
            try
            {
                Rect curBounds = ((bounds != default(Rect))? bounds : LayoutInformation.GetLayoutSlot(this.GetSelectedTabItem()));

                // Only Top and Bottom use Left and Width; every other placement takes the branch
                // that uses Top and Height.
                bool isTopPlacement = TabStripPlacement == Dock.Top;
                bool isBottomPlacement = TabStripPlacement == Dock.Bottom;
                if (isTopPlacement || isBottomPlacement) {
                    // FillBehavior.Stop releases the animated Margin when the animation ends, and
                    // the Completed handler then writes the final value locally. Later direct
                    // assignments, such as ShiftSelectionMarker and SetSelectionMarkerMargin,
                    // therefore remain visible instead of being masked by a held animation value.
                    var animation = new ThicknessAnimation {
                        To = new Thickness(curBounds.Left, 0.0, 0.0, 0.0),
                        Duration = TimeSpan.FromMilliseconds((double)SelectionSwitchAnimDurationMs),
                        EasingFunction = new ExponentialEase {
                            EasingMode = EasingMode.EaseInOut
                        },
                        FillBehavior = FillBehavior.Stop
                    };
                    animation.Completed += delegate (object s, EventArgs e) {
                        selectionMarker.Margin = new Thickness(curBounds.Left, 0.0, 0.0, 0.0);
                    };
                    // The width animation keeps the default HoldEnd, so the animated width stays
                    // in effect after it finishes.
                    DoubleAnimation doubleAnimation = new DoubleAnimation {
                        To = curBounds.Width,
                        Duration = TimeSpan.FromMilliseconds((double)SelectionSwitchAnimDurationMs),
                        EasingFunction = new ExponentialEase {
                            EasingMode = EasingMode.EaseInOut
                        }
                    };
                    if (double.IsNaN(this.selectionMarker.Width)) {
                        doubleAnimation.From = 0.0;
                    }
                    this.selectionMarker.BeginAnimation(FrameworkElement.MarginProperty, animation);
                    // The width animation starts only when both the target width and the marker's
                    // current Width are real numbers.
                    if (!double.IsNaN(curBounds.Width) && !double.IsNaN(this.selectionMarker.Width)) {
                        this.selectionMarker.BeginAnimation(FrameworkElement.WidthProperty, doubleAnimation);
                    }
                }
                else
                {
                    var animation = new ThicknessAnimation
                    {
                        To = new Thickness(0.0, curBounds.Top, 0.0, 0.0),
                        Duration = TimeSpan.FromMilliseconds((double)SelectionSwitchAnimDurationMs),
                        EasingFunction = new ExponentialEase
                        {
                            EasingMode = EasingMode.EaseInOut
                        },
                        FillBehavior = FillBehavior.Stop
                    };
                    animation.Completed += delegate (object s, EventArgs e)
                    {
                        selectionMarker.Margin = new Thickness(0.0, curBounds.Top, 0.0, 0.0);
                    };
                    DoubleAnimation doubleAnimation = new DoubleAnimation
                    {
                        To = curBounds.Height,
                        Duration = TimeSpan.FromMilliseconds((double)SelectionSwitchAnimDurationMs),
                        EasingFunction = new ExponentialEase
                        {
                            EasingMode = EasingMode.EaseInOut
                        }
                    };
                    if (double.IsNaN(selectionMarker.Height))
                    {
                        doubleAnimation.From = 0.0;
                    }

                    selectionMarker.BeginAnimation(FrameworkElement.MarginProperty, animation);

                    if (!double.IsNaN(curBounds.Height) && !double.IsNaN(selectionMarker.Height))
                    {
                        selectionMarker.BeginAnimation(FrameworkElement.HeightProperty, doubleAnimation);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Grows a new tab from zero to its measured size by animating MaxWidth, or MaxHeight for
        /// Left placement, over 300 ms, and then runs onCompletedAction. For a placement other than
        /// Top, Bottom or Left, neither branch runs: the method returns null and onCompletedAction
        /// is not called.
        /// </summary>
        private AnimationTimeline AnimateTabCreation(TabItem tabItem, Action onCompletedAction = null)
        {
            // When disabled, this invokes onCompletedAction directly and returns null.
            if (!EnableTabCreationAnimation)
            {
                if (onCompletedAction != null)
                {
                    onCompletedAction();
                }
                return null;
            }

            TranslateTransform translateTransform = new TranslateTransform();
            // Resets the item's render transform to an identity translation before the grow-in.
            tabItem.RenderTransform = translateTransform;
            AnimationTimeline result = null;
            if (TabStripPlacement == Dock.Top || TabStripPlacement == Dock.Bottom)
            {
                // Runs from 0 to ActualWidth, so the tab must already be measured. A tab 120 wide
                // grows its size limit from 0 to 120 with an ease-out curve.
                result = new DoubleAnimation(0.0, tabItem.ActualWidth, TimeSpan.FromMilliseconds(300.0))
                {
                    EasingFunction = new ExponentialEase
                    {
                        EasingMode = EasingMode.EaseOut
                    },
                    FillBehavior = FillBehavior.Stop
                };
                result.Completed += delegate (object s, EventArgs e) {
                    // Stop fill returns MaxWidth to its base value at the end, and setting it to
                    // infinity leaves the tab unconstrained.
                    tabItem.MaxWidth = double.PositiveInfinity;
                    if (onCompletedAction != null)
                    {
                        onCompletedAction();
                    }
                };
                tabItem.BeginAnimation(FrameworkElement.MaxWidthProperty, result);
            }
            else if (TabStripPlacement == Dock.Left)
            {
                result = new DoubleAnimation(0.0, tabItem.ActualHeight, TimeSpan.FromMilliseconds(300.0))
                {
                    EasingFunction = new ExponentialEase
                    {
                        EasingMode = EasingMode.EaseOut
                    },
                    FillBehavior = FillBehavior.Stop
                };
                result.Completed += delegate (object s, EventArgs e) {
                    // Same release as the horizontal case, applied to the height limit.
                    tabItem.MaxHeight = double.PositiveInfinity;
                    if (onCompletedAction != null) {
                        onCompletedAction();
                    }
                };
                tabItem.BeginAnimation(FrameworkElement.MaxHeightProperty, result);
            }
            return result;
        }

        public TabItem GetSelectedTabItem()
        {
            // Null when nothing is selected or the selected item's container has not been
            // generated.
            return this.ItemContainerGenerator.ContainerFromItem(this.SelectedItem) as TabItem;
        }
        #endregion

        #region MaterialItemsControl Implementation

        private bool isMovingItem = false;
        /// <summary>
        /// The flag is true only while the extension performs the move.
        /// </summary>
        public void MoveItem(int fromIndex, int toIndex, Rect finalSlotBounds)
        {
            isMovingItem = true;
            ItemsControlExentensions.MoveItem(this, fromIndex, toIndex, finalSlotBounds);
            isMovingItem = false;
        }
        #endregion

        #region MarterialTabControlHelper

        public void ShiftSelectionMarker(double dx, double dy)
        {
            // Offsets the marker by (dx, dy) and zeroes the right and bottom margins. A margin of
            // (80,0) shifted by (10,0) becomes (90,0). This works only because the margin
            // animation does not hold its end value.
            this.selectionMarker.Margin = new Thickness(this.selectionMarker.Margin.Left + dx, this.selectionMarker.Margin.Top + dy, 0.0, 0.0);
        }

        public void SetSelectionMarkerMargin(double left, double top)
        {
            this.selectionMarker.Margin = new Thickness (left, top, 0.0, 0.0);
        }

        /// <summary>
        /// Installs a new TranslateTransform at the from value, replacing any previous render
        /// transform, and animates X to the to value. A durationMs of 0 selects the 150 ms default,
        /// and the default HoldEnd fill keeps the element at the to value.
        /// </summary>
        private void AnimateTranslateX(UIElement element, double from, double to, Action onCompleted = null, int durationMs = 0, EasingMode easingMode = EasingMode.EaseInOut)
        {
            TranslateTransform translateTransform = new TranslateTransform(from, 0.0);
            element.RenderTransform = translateTransform;
            DoubleAnimation doubleAnimation = new DoubleAnimation(to, TimeSpan.FromMilliseconds((double)((durationMs != 0) ? durationMs : DefaultSlideDurationMs)))
            {
                EasingFunction = new ExponentialEase {
                    EasingMode = easingMode
                }
            };
            if (onCompleted != null)
            {
                // The callback runs when the animation completes. OnSelectionChanged relies on
                // this to defer the content swap until the outgoing slide ends.
                doubleAnimation.Completed += delegate (object s, EventArgs e) {
                    onCompleted();
                };
            }

            translateTransform.BeginAnimation(TranslateTransform.XProperty, doubleAnimation);
        }
        #endregion
    }
}
