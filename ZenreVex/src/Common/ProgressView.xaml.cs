/*
 * Code-behind for a user control that only loads its XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    /// Interaction logic for ProgressView.xaml
    /// </summary>
    public partial class ProgressView : System.Windows.Controls.UserControl
    {
        public ProgressView()
        {
            // Without this call the XAML content is never built.
            InitializeComponent();
        }

    }
}
