/*
 * Backs a WPF user control whose constructor only loads its markup-defined layout.
 */
using System.Windows;
using System.Windows.Controls;
using Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// Interaction logic for ConfigRoomsView.xaml
    /// </summary>
    public partial class ConfigRoomsView : UserControl
    {
        public ConfigRoomsView()
        {
            // Builds the XAML-defined content; without this call the control shows nothing.
            InitializeComponent();
        }
    }

}
