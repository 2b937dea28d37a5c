using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Config
{
    /// <summary>
    /// Логика взаимодействия для FishRegOptionView.xaml
    /// </summary>
    public partial class FishRegOptionView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FishRegOptionView"/> class.
        /// </summary>
        public FishRegOptionView()
        {
            // Loads the XAML that lays out the weak/regular ranges and hand-count limits; no other
            // logic lives in this view.
            this.InitializeComponent();
        }
    }
}
