/*
 * Constructs a WPF user control whose contents are built from its XAML markup.
 */
using System.Windows.Controls;

namespace ZenreVex.Common
{
    public partial class ThemeSwitcherView : UserControl
    {
        public ThemeSwitcherView()
        {
            InitializeComponent();
        }

      
    }
}
