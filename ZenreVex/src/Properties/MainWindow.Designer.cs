// Strongly-typed access to MainWindow.resx, in the Visual Studio designer's form.
namespace ZenreVex.Properties
{
    using System.Globalization;
    using System.Resources;

    public class MainWindow
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager =>
            resourceManager ?? (resourceManager = new ResourceManager("ZenreVex.src.Properties.MainWindow", typeof(MainWindow).Assembly));

        public static CultureInfo Culture { get; set; }

        public static string AreYouSureClearStats => ResourceManager.GetString("AreYouSureClearStats", Culture);

        public static string BuildStats => ResourceManager.GetString("BuildStats", Culture);

        public static string BuildStatsConsistencyError => ResourceManager.GetString("BuildStatsConsistencyError", Culture);

        public static string BuildStatsOperationDescription => ResourceManager.GetString("BuildStatsOperationDescription", Culture);

        public static string CopyHandHistory => ResourceManager.GetString("CopyHandHistory", Culture);

        public static string CountingHandsUpToDate => ResourceManager.GetString("CountingHandsUpToDate", Culture);

        public static string DownloadingRequiredUpdate => ResourceManager.GetString("DownloadingRequiredUpdate", Culture);

        public static string Hands => ResourceManager.GetString("Hands", Culture);

        public static string HandsPerSecond => ResourceManager.GetString("HandsPerSecond", Culture);

        public static string ImportProfilesDialogMsg => ResourceManager.GetString("ImportProfilesDialogMsg", Culture);

        public static string LighImportConsistencyWarning => ResourceManager.GetString("LighImportConsistencyWarning", Culture);

        public static string LoadingHandHistories => ResourceManager.GetString("LoadingHandHistories", Culture);

        public static string LoadingHandHistoriesIntoDb => ResourceManager.GetString("LoadingHandHistoriesIntoDb", Culture);

        public static string LoadingPlayersBaseStats => ResourceManager.GetString("LoadingPlayersBaseStats", Culture);

        public static string MarkHand => ResourceManager.GetString("MarkHand", Culture);

        public static string PreparingDatabase => ResourceManager.GetString("PreparingDatabase", Culture);

        public static string RegistrationSuccessMsg => ResourceManager.GetString("RegistrationSuccessMsg", Culture);

        public static string Replay => ResourceManager.GetString("Replay", Culture);

        public static string UnmarkHand => ResourceManager.GetString("UnmarkHand", Culture);

        public static string YouCantCangePlayerDuringImport => ResourceManager.GetString("YouCantCangePlayerDuringImport", Culture);
    }
}
