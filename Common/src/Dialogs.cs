using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using Microsoft.Win32;

namespace Common
{
    public interface IMessageDialogService
    {
        void ShowOkDialog(string message);
        MessageBoxResult ShowYesNoCancelDialog(string message, bool withCancel = true);
    }

    public interface IFileDialogs
    {
        /// <summary>The chosen folder, or null when cancelled.</summary>
        string ChooseDirectory();

        /// <summary>The chosen files, or null when cancelled.</summary>
        string[] ChooseFiles(bool multiselect = true, string filter = null);
    }

    /// <summary>Message boxes, shown on the UI thread whatever thread asks.</summary>
    public class MessageDialogService : IMessageDialogService
    {
        public void ShowOkDialog(string message) =>
            Application.Current.Dispatcher.Invoke(() => MessageBox.Show(message, "", MessageBoxButton.OK));

        public MessageBoxResult ShowYesNoCancelDialog(string message, bool withCancel = true) =>
            Application.Current.Dispatcher.Invoke(() => MessageBox.Show(message, "", withCancel ? MessageBoxButton.YesNoCancel : MessageBoxButton.YesNo));
    }

    /// <summary>The system's folder and file pickers, shown on the UI thread whatever thread asks.</summary>
    public class FileDialogs : IFileDialogs
    {
        public string ChooseDirectory() => Application.Current.Dispatcher.Invoke(() =>
        {
            var dialog = new OpenFolderDialog();
            return dialog.ShowDialog() == true ? dialog.FolderName : null;
        });

        public string[] ChooseFiles(bool multiselect = true, string filter = null) => Application.Current.Dispatcher.Invoke(() =>
        {
            var dialog = new OpenFileDialog { Multiselect = multiselect };
            if (filter != null) dialog.Filter = filter;
            return dialog.ShowDialog() == true ? dialog.FileNames : null;
        });
    }

    /// <summary>A value converter usable straight from XAML markup, e.g. {local:MyConverter}.</summary>
    public abstract class MarkupConverter : MarkupExtension, IValueConverter
    {
        public override object ProvideValue(IServiceProvider serviceProvider) => this;

        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        /// <summary>One-way: leaves the source unchanged.</summary>
        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Binding.DoNothing;
    }
}
