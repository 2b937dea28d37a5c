// Strongly-typed access to Common.resx, in the Visual Studio designer's form.
namespace ZenreVex.Properties
{
    using System.Globalization;
    using System.Resources;

    public class Common
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ?? (resourceManager = new ResourceManager("ZenreVex.src.Properties.Common", typeof(Common).Assembly));

        public static CultureInfo Culture { get; set; }

        public static string Active => ResourceManager.GetString("Active", Culture);

        public static string All => ResourceManager.GetString("All", Culture);

        public static string AllTime => ResourceManager.GetString("AllTime", Culture);

        public static string AreYouSure => ResourceManager.GetString("AreYouSure", Culture);

        public static string AtLeastOne => ResourceManager.GetString("AtLeastOne", Culture);

        public static string Dynamic => ResourceManager.GetString("Dynamic", Culture);

        public static string FolderWithSameNameExists => ResourceManager.GetString("FolderWithSameNameExists", Culture);

        public static string HandStrength => ResourceManager.GetString("HandStrength", Culture);

        public static string HoursAbbreviation => ResourceManager.GetString("HoursAbbreviation", Culture);

        public static string Initial => ResourceManager.GetString("Initial", Culture);

        public static string LastMonth => ResourceManager.GetString("LastMonth", Culture);

        public static string MinutesAbbreviation => ResourceManager.GetString("MinutesAbbreviation", Culture);

        public static string NoText => ResourceManager.GetString("NoText", Culture);

        public static string Not => ResourceManager.GetString("Not", Culture);

        public static string NotFound => ResourceManager.GetString("NotFound", Culture);

        public static string OrCaps => ResourceManager.GetString("OrCaps", Culture);

        public static string Reports => ResourceManager.GetString("Reports", Culture);

        public static string Search => ResourceManager.GetString("Search", Culture);

        public static string SearchDotted => ResourceManager.GetString("SearchDotted", Culture);

        public static string Sessions => ResourceManager.GetString("Sessions", Culture);

        public static string SettingsWraped => ResourceManager.GetString("SettingsWraped", Culture);

        public static string SixMonths => ResourceManager.GetString("SixMonths", Culture);

        public static string ThreeMonths => ResourceManager.GetString("ThreeMonths", Culture);

        public static string Undefined => ResourceManager.GetString("Undefined", Culture);
    }
}
