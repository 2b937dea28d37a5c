using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Config
{
    /// <summary>
    /// Логика взаимодействия для GameTypeView.xaml
    /// </summary>
    public partial class GameTypeView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GameTypeView"/> class.
        /// </summary>
        public GameTypeView()
        {
            // Loads the XAML for the game-type editor; the view has no code-behind logic beyond
            // this.
            this.InitializeComponent();
        }
    }
}
