// Strongly-typed access to Language.resx, in the Visual Studio designer's form.
namespace ZenreVex.Properties
{
    using System.Globalization;
    using System.Resources;

    public class Language
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ?? (resourceManager = new ResourceManager("ZenreVex.src.Properties.Language", typeof(Language).Assembly));

        public static CultureInfo Culture { get; set; }

        public static string AllTime => ResourceManager.GetString("AllTime", Culture);
    }
}
