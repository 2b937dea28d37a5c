using MaterialDalronexDesign;

namespace ZenreVex.DataView
{
    public partial class ReportsWindow : MaterialWindow
    {
        public ReportsWindow()
        {
            InitializeComponent();
        }
    }
}
