using MaterialDalronexDesign;

namespace ZenreVex.App
{
    public partial class MainWindow : MaterialWindow
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
