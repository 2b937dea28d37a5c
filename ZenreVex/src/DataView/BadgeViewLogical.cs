/*
 * Renders a badge as a WPF element in one of two styles. A text badge becomes a bordered TextBlock
 * with the badge's font and background. An image badge becomes a square border sized from the data
 * view config, showing the badge name as a tooltip.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Extensions;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    public class BadgeViewLogical : FrameworkElementLogical
    {
        private readonly Badge badge;
        public static ImageCache ImageCache = Workflow.Get<ImageCache>();

        public BadgeViewLogical(Badge badge)
        {
            this.badge = badge;
        }

        public override FrameworkElement GetRootView()
        {
            if (badge.IsText)
            {
                return new Border
                {
                    Child = new TextBlock
                    {
                        Text = badge.Text
                    }.WithFontOptions(badge.FontOptions),
                    Background = badge.Background.ToBrush()
                }.WithBorderOptions(badge.Border);
            }
            else
            {
                var border = new Border().WithBorderOptions(badge.Border).SetProperties(x =>
                {
                    x.Height = ConfigDataViewGeneral.I.BadgesSize;
                    x.Width = ConfigDataViewGeneral.I.BadgesSize;
                });
                // The image is loaded only when a file name is set and the file exists on disk.
                // Otherwise the child is null and only the coloured square with its border
                // remains.
                Image image = (badge.ImageFileName != null && File.Exists(badge.ImageFilePath)) ? new Image().SetProperties(x => x.Source = new BitmapImage(new System.Uri(badge.ImageFilePath))) : null;
                border.Child = image;
                border.Background = badge.Background.ToBrush();
                border.ToolTip = badge.Name;
                return border;
            }
        }

        public override string ToString()
        {
            return $"[B: {badge?.Name}]";
        }
    }
}
