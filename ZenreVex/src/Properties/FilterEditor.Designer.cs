// Strongly-typed access to FilterEditor.resx, in the Visual Studio designer's form.
namespace ZenreVex.Properties
{
    using System.Globalization;
    using System.Resources;

    public class FilterEditor
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ?? (resourceManager = new ResourceManager("ZenreVex.src.Properties.FilterEditor", typeof(FilterEditor).Assembly));

        public static CultureInfo Culture { get; set; }

        public static string HandDetails => ResourceManager.GetString("HandDetails", Culture);

        public static string InitialPlayersCount => ResourceManager.GetString("InitialPlayersCount", Culture);

        public static string InitialPot => ResourceManager.GetString("InitialPot", Culture);

        public static string IsFishOrAtLeast2RegsLeft => ResourceManager.GetString("IsFishOrAtLeast2RegsLeft", Culture);

        public static string IsHeroLeftInHand => ResourceManager.GetString("IsHeroLeftInHand", Culture);

        public static string PlayerBets => ResourceManager.GetString("PlayerBets", Culture);

        public static string PlayerCalls => ResourceManager.GetString("PlayerCalls", Culture);

        public static string PlayerChecks => ResourceManager.GetString("PlayerChecks", Culture);

        public static string PlayerFolds => ResourceManager.GetString("PlayerFolds", Culture);

        public static string PlayerRaises => ResourceManager.GetString("PlayerRaises", Culture);

        public static string PlayersPosition => ResourceManager.GetString("PlayersPosition", Culture);

        public static string PreflopRange => ResourceManager.GetString("PreflopRange", Culture);

        public static string VillainBets => ResourceManager.GetString("VillainBets", Culture);

        public static string VillainCalls => ResourceManager.GetString("VillainCalls", Culture);

        public static string VillainChecks => ResourceManager.GetString("VillainChecks", Culture);

        public static string VillainFolds => ResourceManager.GetString("VillainFolds", Culture);

        public static string VillainRaises => ResourceManager.GetString("VillainRaises", Culture);
    }
}
