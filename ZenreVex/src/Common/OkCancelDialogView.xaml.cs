using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// Ok cancel dialog view interaction logic
    /// </summary>
    public partial class OkCancelDialogView : DialogView
    {
        public OkCancelDialogView()
        {
            InitializeComponent();
        }

        public OkCancelDialogView(FrameworkElement content) : this()
        {
            Content = content;
        }
    }
}
