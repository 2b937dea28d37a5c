using System.Windows;
using System.Windows.Controls;

namespace MaterialDalronexDesign.Controls
{
    /// <summary>
    /// Side panel of MaterialWindow holding the navigation menu; its template shows the content
    /// only while IsOpened.
    /// </summary>
    public class Drawer : ContentControl
    {
        public static readonly DependencyProperty IsOpenedProperty =
            DependencyProperty.Register("IsOpened", typeof(bool), typeof(Drawer), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        static Drawer()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(Drawer), new FrameworkPropertyMetadata(typeof(Drawer)));
        }

        public bool IsOpened
        {
            get { return (bool)GetValue(IsOpenedProperty); }
            set { SetValue(IsOpenedProperty, value); }
        }
    }
}
