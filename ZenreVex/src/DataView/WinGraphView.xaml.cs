/*
 * Forwards pointer movement over the graph to the view model as a fraction of the drawable width,
 * and notifies it when the pointer leaves.
 */
using System.Windows.Controls;
using System.Windows.Input;
using ZenreVex.Properties;

namespace ZenreVex.DataView
{
    public partial class WinGraphView : UserControl
    {
        private WinGraphViewModel ViewModel => (WinGraphViewModel) DataContext;

        public WinGraphView()
        {
            InitializeComponent();
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            // Width 500, right margin 20, pointer X 240 gives 0.5.
            ViewModel?.OnMouseMove(Mouse.GetPosition(this).X / (ActualWidth - WinGraphLines.Margin.Right));
        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            ViewModel?.OnMouseLeave();
        }
    }
}
