// Strongly-typed access to RangeResearch.resx, in the Visual Studio designer's form.
namespace ZenreVex.Properties
{
    using System.Globalization;
    using System.Resources;

    public class RangeResearch
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ?? (resourceManager = new ResourceManager("ZenreVex.src.Properties.RangeResearch", typeof(RangeResearch).Assembly));

        public static CultureInfo Culture { get; set; }

        public static string EmptyDatabaseMsg => ResourceManager.GetString("EmptyDatabaseMsg", Culture);

        public static string PlayersFound => ResourceManager.GetString("PlayersFound", Culture);

        public static string VerifyExpressoinMsg => ResourceManager.GetString("VerifyExpressoinMsg", Culture);
    }
}
