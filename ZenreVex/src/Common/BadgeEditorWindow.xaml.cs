using System.Windows;
using Common;
using ZenreVex.Config;

namespace ZenreVex.Common
{
    public partial class BadgeEditorWindow
    {
        public BadgeEditorWindow()
        {
            InitializeComponent();
        }

        public bool IsSaved { get; private set; }

        private void OnSave(object sender, RoutedEventArgs e)
        {
            DataContext.Cast<BadgeViewModel>().GetModel().SaveEntity();
            IsSaved = true;
            Close();
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
