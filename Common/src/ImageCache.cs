using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Common
{
    /// <summary>Images read once per file path and then shared (frozen).</summary>
    public class ImageCache : KeyValueCache<string, ImageSource>
    {
        public override ImageSource LoadItem(string path)
        {
            var image = new BitmapImage();
            image.BeginInit();
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.UriSource = new Uri(path, UriKind.RelativeOrAbsolute);
            image.EndInit();
            image.Freeze();
            return image;
        }
    }
}
