using System.Windows;

namespace ZenreVex.App
{
    /// <summary>Shows Loader's status and whether the licence server is being waited for.</summary>
    public partial class SplashWindow : Window, ILoadStatusObserver
    {
        public SplashWindow()
        {
            InitializeComponent();
        }

        public void OnStatusChanged(string status) => Dispatcher.Invoke(() => StatusText.Text = status);

        public void OnConnectionLost() => Dispatcher.Invoke(() => ConnectionText.Visibility = Visibility.Visible);

        public void OnReconnected() => Dispatcher.Invoke(() => ConnectionText.Visibility = Visibility.Collapsed);
    }
}
