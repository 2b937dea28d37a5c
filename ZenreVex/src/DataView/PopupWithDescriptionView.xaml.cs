/*
 * Window that shows a popup view with an optional description panel. IsDescriptionVisible is a
 * dependency property so the XAML can bind to it. The panel starts visible only if a description
 * view was given and ConfigPopupsOnStats allows it. The show and hide buttons set the flag, save
 * it to config for later popups, and pin the window through PinableWindowHelper.
 */
using System.Windows;
using ZenreVex.Common;
using ZenreVex.Config;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Interaction logic for PopupWithDescriptionWindow.xaml
    /// </summary>
    public partial class PopupWithDescriptionWindow : Window
    {
        /// <summary>
        /// The default of true is replaced in the constructor.
        /// </summary>
        public static readonly DependencyProperty IsDescriptionVisibleProperty = DependencyProperty.Register("IsDescriptionVisible", typeof(bool), typeof(PopupWithDescriptionWindow), new PropertyMetadata(true));

        public PopupWithDescriptionWindow(FrameworkElement popupView, FrameworkElement descriptionView)
        {
            InitializeComponent();
            PopupViewContent.Content = popupView;
            DescriptionViewContent.Content = descriptionView;
            // A null description view keeps the panel hidden regardless of the config setting.
            IsDescriptionVisible = descriptionView != null && ConfigPopupsOnStats.I.IsDescriptionVisible;
        }

        public bool IsDescriptionVisible
        {
            get { return (bool)GetValue(IsDescriptionVisibleProperty); }
            set { SetValue(IsDescriptionVisibleProperty, value); }
        }

        private void ShowDescriptionOptionsButton_Click(object sender, RoutedEventArgs e)
        {
            IsDescriptionVisible = true;
            ConfigPopupsOnStats.I.IsDescriptionVisible = true;
            ConfigPopupsOnStats.I.Save();

            PinableWindowHelper.SetIsPinned(this, true);
        }

        private void HideDescriptionButton_Click(object sender, RoutedEventArgs e)
        {
            IsDescriptionVisible = false;
            ConfigPopupsOnStats.I.IsDescriptionVisible = false;
            ConfigPopupsOnStats.I.Save();

            PinableWindowHelper.SetIsPinned(this, true);
        }
    }
}
