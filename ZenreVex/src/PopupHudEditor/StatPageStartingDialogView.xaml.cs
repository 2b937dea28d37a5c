/*
 * Hosts a popup menu whose contents are revealed by a chained animation: RootBorder_Initialized
 * widens the root grid and slides it up, then calls Popup_OnOpened, which fades in the header and
 * staggers the add buttons. The Disable flag is shared by these steps and AddButton_Click, so the
 * popup cannot be toggled until the sequence ends. Each step checks Popup.IsOpen before going on,
 * so closing midway stops the chain. Popup_OnClosed resets every element to opacity 0 for the next
 * opening.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Common;
using ZenreVex.Common;


namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Логика взаимодействия для StatPageStartingDialogView.xaml
    /// </summary>
    public partial class StatPageStartingDialogView : UserControl
    {
        private const int AddWidth = 150;
        private const int AddHeight = 100;


        /// <summary>
        /// Set true when the opening sequence starts and cleared only when it finishes or finds the
        /// popup already closed.
        /// </summary>
        private bool Disable;  // для предотвращения ложного срабатывания при закрытии поповера    

        public CreateTableCommandParameter CreateTableCommandParameter { get; set; }

        public StatPageStartingDialogView()
        {
            // The table button creates a table of the size added last, as the toolbar's table button does.
            var tableSize = ConfigPopupHudEditor.I.LastAddedTableSizes.FirstOrDefault() ?? new TableSize(16, 12);
            // Set before InitializeComponent so that bindings created there read it, since this
            // property raises no change notification.
            CreateTableCommandParameter = new CreateTableCommandParameter(0, 0, tableSize.Columns, tableSize.Rows);
            InitializeComponent();            
        }

        private void Popup_OnClosed(object sender, EventArgs e)
        {
            // Hides the contents so the next opening starts from invisible elements.
            SetOpacity(0);
        }

        void SetOpacity(int opacity)
        {
            // Every element the opening sequence reveals is listed here, so a new menu button must
            // be added too.
            Popup.Opacity = opacity;
            CreateTextBlock.Opacity = opacity;
            CloseButton.Opacity = opacity;

            ButtonAddTable.Opacity = opacity;
            ButtonAddHands.Opacity = opacity;
            ButtonAddTabs.Opacity = opacity;
            ButtonAddPreflopDiagram.Opacity = opacity;            
            ButtonAddHands.Opacity = opacity;
            ButtonAddNotes.Opacity = opacity;
        }

        private void RootBorder_Initialized(object sender, EventArgs e)
        {
            TranslateTransform tMove;
            Disable = true;
            // Everything but the popup shell starts hidden and is faded in later by
            // Popup_OnOpened.
            SetOpacity(0);
            Popup.Opacity = 1;
            // The grid starts shifted down by its border's height minus 20, e.g. 280 for a
            // 300-high border, and at half width around its centre.
            tMove = new TranslateTransform(0, RootBorder.ActualHeight - 20);
            TransformGroup group = new TransformGroup();
            group.Children.Add(tMove);
            
            ScaleTransform scaleTransform = new ScaleTransform(0.5, 1.0);
            scaleTransform.CenterX = RootGrid.ActualWidth/2.0;
            group.Children.Add(scaleTransform);
            
            RootGrid.RenderTransform = group;
            
            DoubleAnimation scaleAnimationX = new DoubleAnimation(1, TimeSpan.FromMilliseconds(75));
            scaleAnimationX.EasingFunction = new ExponentialEase {EasingMode = EasingMode.EaseInOut};
            scaleAnimationX.Completed += (s2,e2 ) =>
            {
                // If the popup closed during the 75 ms widening, the sequence stops here and
                // clicks are allowed again.
                if (!Popup.IsOpen)
                {
                    Disable = false;
                    return;
                }
                DoubleAnimation yAnimation = new DoubleAnimation(0, TimeSpan.FromMilliseconds(150));
                yAnimation.EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseInOut };
                // The slide's end continues the chain, so Popup_OnOpened runs with the animation
                // clock as sender.
                yAnimation.Completed += Popup_OnOpened;
                tMove.BeginAnimation(TranslateTransform.YProperty, yAnimation);
            };
            scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, scaleAnimationX);
        }
                

        private DoubleAnimation ApplyAnimation(UIElement element, int durationMs, int beginMS)
        {
            var tMove = new TranslateTransform();
            // Replaces any existing render transform on the element.
            element.RenderTransform = tMove;

            DoubleAnimation slideIn = new DoubleAnimation(0-60, 0, TimeSpan.FromMilliseconds(durationMs));            

            slideIn.BeginTime = TimeSpan.FromMilliseconds(beginMS);
            slideIn.EasingFunction = new ExponentialEase { EasingMode = EasingMode.EaseOut };
            tMove.BeginAnimation(TranslateTransform.XProperty, slideIn);

            // FillBehavior.Stop drops the animated value on completion, so the handler below fixes
            // the final opacity: 1 if the popup is still open, 0 otherwise.
            DoubleAnimation fadeIn = new DoubleAnimation(0, 1, TimeSpan.FromMilliseconds(durationMs), FillBehavior.Stop);
            fadeIn.Completed += (s, e) =>
                {                    
                    element.Opacity = Popup.IsOpen ? 1 : 0;                    
                };

            fadeIn.BeginTime = TimeSpan.FromMilliseconds(beginMS);
            slideIn.EasingFunction = new ExponentialEase {EasingMode = EasingMode.EaseOut};
            element.BeginAnimation(OpacityProperty, fadeIn);

            // Returned so the caller can react when the fade ends.
            return fadeIn;
        }

        private void AddButton_Click(object sender, RoutedEventArgs e)
        {
            if (!Disable)
            {
                // Clicks while Disable is set are ignored, so an opening in progress is not
                // interrupted.
                Popup.IsOpen = !Popup.IsOpen;
            }
        }

        private void Popup_OnOpened(object sender, EventArgs e)
        {
            if (!Popup.IsOpen)
            {
                Disable = false;
            } else
            {
                CloseButton.AnimateOpacity(1, 75, new ExponentialEase {EasingMode = EasingMode.EaseOut},
                    FillBehavior.Stop, () => { CloseButton.Opacity = Popup.IsOpen ? 1 : 0; });
                CreateTextBlock.AnimateOpacity(1, 75, new ExponentialEase {EasingMode = EasingMode.EaseOut},
                    FillBehavior.Stop, () => { CreateTextBlock.Opacity = Popup.IsOpen ? 1 : 0; });
                // Buttons start 100 ms apart and each takes 150 ms, so the last one finishes 625
                // ms after this handler runs.
                ApplyAnimation(ButtonAddTable, 150, 75);
                ApplyAnimation(ButtonAddTabs, 150, 175);
                ApplyAnimation(ButtonAddPreflopDiagram, 150, 275);
                ApplyAnimation(ButtonAddHands, 150, 375);
                var en = ApplyAnimation(ButtonAddNotes, 150, 475);
                en.Completed += (a, b) =>
                {
                    // Clicks are allowed again only after the last button's fade.
                    Disable = false;                        
                };                    
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Closing only clears IsOpen; pending animation steps see this and leave elements
            // hidden.
            Popup.IsOpen = false;
        }

        private void ClosePopupButton_Click(object sender, RoutedEventArgs e)
        {
            Popup.IsOpen = false;
        }
    }
}
