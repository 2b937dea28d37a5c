using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ZenreVex.DataView.Controls
{
    /// <summary>
    /// Small star label a hand view shows while its hand is marked.
    /// </summary>
    public class MarkedHandLabelView : Border
    {
        public MarkedHandLabelView()
        {
            Background = new SolidColorBrush(Color.FromRgb(0xe5, 0x3e, 0x74));
            CornerRadius = new CornerRadius(2);
            Padding = new Thickness(4, 0, 4, 0);
            Child = new TextBlock { Text = "\u2605", Foreground = Brushes.White, FontSize = 10 };
        }
    }
}
