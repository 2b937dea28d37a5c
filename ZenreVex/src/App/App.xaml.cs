using System.Windows;
using Common;
using ZenreVex.Common;

namespace ZenreVex.App
{
    /// <summary>The program's start: splash while Loader prepares everything, then the main window.</summary>
    public partial class App : Application
    {
        private async void OnStartup(object sender, StartupEventArgs e)
        {
            LanguageHelper.OnPreviewApplicatonLoading();

            var splash = new SplashWindow();
            splash.Show();
            await Loader.LoadAsync(splash);

            var window = new MainWindow { DataContext = new MainWindowViewModel() };
            MainWindow = window;
            window.Show();
            splash.Close();

            Workflow.EventAggregator.GetEvent<ApplicationLoaded>().Publish(null);
        }
    }
}
