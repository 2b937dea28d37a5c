using System.Windows.Controls;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    /// <summary>
    /// Interaction logic for RoomOptionsView.xaml
    /// </summary>
    public partial class RoomOptionsView : UserControl
    {
        public RoomOptionsView()
        {
            InitializeComponent();
        }
    }
}
