/*
 * Code-behind for the notes configuration control; the constructor only loads the XAML-defined
 * content through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.Config
{
    /// <summary>
    /// Interaction logic for ConfigNotesView.xaml
    /// </summary>
    public partial class ConfigNotesView : UserControl
    {
        #region public members

        public ConfigNotesView()
        {
            InitializeComponent();
        }

        #endregion
    }
}
