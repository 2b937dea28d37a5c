using System.Windows;
using System.Windows.Controls;

namespace MaterialDalronexDesign.Controls
{
    /// <summary>
    /// Endless spinning arc shown while content loads; the spin is a storyboard in its template.
    /// </summary>
    public class MaterialProgressRing : Control
    {
        static MaterialProgressRing()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MaterialProgressRing), new FrameworkPropertyMetadata(typeof(MaterialProgressRing)));
        }
    }
}
