using System.Windows;
using Common;

namespace ZenreVex.Common
{
    public partial class ExpressionStatEditorWindow
    {
        public ExpressionStatEditorWindow()
        {
            InitializeComponent();
        }

        public bool IsSaved { get; private set; }

        private void OnSave(object sender, RoutedEventArgs e)
        {
            DataContext.Cast<ExpressionStatViewModel>().GetModel().SaveEntity();
            IsSaved = true;
            Close();
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
