// Strongly-typed access to PopupHudEditor.resx, in the Visual Studio designer's form.
namespace ZenreVex.Properties
{
    using System.Globalization;
    using System.Resources;

    public class PopupHudEditor
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ?? (resourceManager = new ResourceManager("ZenreVex.src.Properties.PopupHudEditor", typeof(PopupHudEditor).Assembly));

        public static CultureInfo Culture { get; set; }

        public static string DisplayConditionsCaps => ResourceManager.GetString("DisplayConditionsCaps", Culture);

        public static string DoNotShow => ResourceManager.GetString("DoNotShow", Culture);

        public static string DontShowWhenPlayerHits => ResourceManager.GetString("DontShowWhenPlayerHits", Culture);

        public static string HerosPosition => ResourceManager.GetString("HerosPosition", Culture);

        public static string InitialStacksize => ResourceManager.GetString("InitialStacksize", Culture);

        public static string OfTheFollowingFilters => ResourceManager.GetString("OfTheFollowingFilters", Culture);

        public static string PlayerPosition => ResourceManager.GetString("PlayerPosition", Culture);

        public static string SelectFilterTemplate => ResourceManager.GetString("SelectFilterTemplate", Culture);

        public static string ShowOn => ResourceManager.GetString("ShowOn", Culture);

        public static string ShowWhenPlayerHits => ResourceManager.GetString("ShowWhenPlayerHits", Culture);

        public static string WrongNamingRules => ResourceManager.GetString("WrongNamingRules", Culture);
    }
}
