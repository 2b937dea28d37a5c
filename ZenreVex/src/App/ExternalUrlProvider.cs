using System.Reflection;
using ClientServerCommon;

namespace ZenreVex.Common.Providers
{
    /// <summary>Links to outside tools and converters; the server's VersionInfo.Urls sets each by field name.</summary>
    public static class ExternalUrlProvider
    {
        public static string PlanetConverterUrlEn, PlanetConverterUrlRu;
        public static string StarsHelperUrlEn, StarsHelperUrlRu, SessionLordUrl;
        public static string IPokerToolsEn, IPokerToolsRu, MPNToolsUrlEn, MPNToolsUrlRu, WPNToolsUrlEn, WPNToolsUrlRu;
        public static string StarsCaptionUrlEn, StarsCaptionUrlRu, PartyCaptionUrlEn, PartyCaptionUrlRu, PacificCaptionUrlEn, PacificCaptionUrlRu;

        public static void ReadLinksFromVersionInfo(VersionInfo versionInfo)
        {
            if (versionInfo.Urls == null)
                return;
            foreach (var field in typeof(ExternalUrlProvider).GetFields(BindingFlags.Public | BindingFlags.Static))
                if (versionInfo.Urls.TryGetValue(field.Name, out var url))
                    field.SetValue(null, url);
        }
    }
}
