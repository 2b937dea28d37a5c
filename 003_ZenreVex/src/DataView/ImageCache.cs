using System;
using System.Collections.Concurrent;
using System.Windows.Media.Imaging;

namespace ZenreVex.DataView
{
    /// <summary>Images read once per file path and shared (frozen) by all views.</summary>
    public class ImageCache
    {
        private readonly ConcurrentDictionary<string, BitmapImage> images = new ConcurrentDictionary<string, BitmapImage>();

        public BitmapImage GetImage(string path) => images.GetOrAdd(path, x =>
        {
            var image = new BitmapImage(new Uri(x));
            image.Freeze();
            return image;
        });
    }
}
