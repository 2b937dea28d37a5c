/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Common
{
    /// <summary>
    /// Interaction logic for WorkerView.xaml
    /// </summary>
    public partial class WorkerView : UserControl
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public WorkerView()
        {
            InitializeComponent();
        }
    }
}
