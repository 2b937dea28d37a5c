// Strongly-typed access to Config.resx, in the Visual Studio designer's form.
namespace ZenreVex.Properties
{
    using System.Globalization;
    using System.Resources;

    public class Config
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ?? (resourceManager = new ResourceManager("ZenreVex.src.Properties.Config", typeof(Config).Assembly));

        public static CultureInfo Culture { get; set; }

        public static string AreYouSureRemoveDatabase => ResourceManager.GetString("AreYouSureRemoveDatabase", Culture);

        public static string BetSizingsNotMore31 => ResourceManager.GetString("BetSizingsNotMore31", Culture);

        public static string CloseEditorWindows => ResourceManager.GetString("CloseEditorWindows", Culture);

        public static string ExpressionResultShouldBeBool => ResourceManager.GetString("ExpressionResultShouldBeBool", Culture);

        public static string ExpressionResultShouldBeNumeric => ResourceManager.GetString("ExpressionResultShouldBeNumeric", Culture);
    }
}
