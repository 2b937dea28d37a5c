/*
 * Quick-notes settings window with a bindable NoteGroupName. Closing through the close button
 * saves the view model held in DataContext before the window closes.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Common;
using MaterialDalronexDesign;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Interaction logic for QuickNotesSettingsWindow.xaml
    /// </summary>
    public partial class QuickNotesSettingsWindow : MaterialWindow
    {
        public static readonly DependencyProperty NoteGroupNameProperty = DependencyProperty.Register("NoteGroupName", typeof(string), typeof(QuickNotesSettingsWindow), new PropertyMetadata(null));

        public QuickNotesSettingsWindow()
        {
            InitializeComponent();
        }

        public string NoteGroupName
        {
            get => (string)GetValue(NoteGroupNameProperty);
            set => SetValue(NoteGroupNameProperty, value);
        }

        /// <summary>
        /// Save runs before Close, so settings are saved before the window goes away. DataContext
        /// must be a QuickNotesSettingsViewModel.
        /// </summary>
        private void cmdClose_OnClick(object sender, RoutedEventArgs e)
        {
            DataContext.Cast<QuickNotesSettingsViewModel>().Save();
            Close();
        }
    }
}
