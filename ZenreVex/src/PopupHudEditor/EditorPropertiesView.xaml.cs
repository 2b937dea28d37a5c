using System.Windows.Controls;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Interaction logic for EditorPropertiesView.xaml
    /// </summary>
    public partial class EditorPropertiesView : UserControl
    {
        /// <summary>
        /// Builds the visual tree declared in EditorPropertiesView.xaml; the named elements exist
        /// only after InitializeComponent returns.
        /// </summary>
        public EditorPropertiesView()
        {
            this.InitializeComponent();
        }
    }
}
