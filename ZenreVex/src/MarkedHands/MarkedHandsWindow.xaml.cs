/*
 * Code-behind for the marked-hands window; it only loads its XAML.
 */
using MaterialDalronexDesign;

namespace ZenreVex.MarkedHands
{
    public partial class MarkedHandsWindow : MaterialWindow
    {
        public MarkedHandsWindow()
        {
            InitializeComponent();
        }
    }
}
