/*
 * Code-behind for the game-type option editor, whose constructor only loads the markup through
 * InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Config
{
    /// <summary>
    /// Логика взаимодействия для GameTypeOptionView.xaml
    /// </summary>
    public partial class GameTypeOptionView : UserControl
    {
        public GameTypeOptionView()
        {
            this.InitializeComponent();
        }
    }
}
