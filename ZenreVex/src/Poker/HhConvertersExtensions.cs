/*
 * Gives display names and per-language download targets for hand history converters. Name reads a
 * cached NameAttribute and falls back to the enum member's own name. The download methods return
 * the provider's value for PlanetConverter and one fixed fallback string for every other
 * converter.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Common.Providers;

namespace ZenreVex.Poker
{
  public static class HhConvertersExtensions
  {
    private static readonly EnumAttributesCache<HhConverters, NameAttribute> nameCache = new EnumAttributesCache<HhConverters, NameAttribute>();

    public static string Name(this HhConverters converter)
    {
      return nameCache.GetValue(converter)?.Value ?? converter.ToString();
    }

    public static string DownloadLinkRu(this HhConverters hhConverter)
    {
      switch (hhConverter)
      {
        case HhConverters.PlanetConverter:
          return ExternalUrlProvider.PlanetConverterUrlRu;
      }

      return "http://google.com";
    }

    public static string DownloadLinkEn(this HhConverters hhConverter)
    {
      switch (hhConverter)
      {
        case HhConverters.PlanetConverter:
          return ExternalUrlProvider.PlanetConverterUrlEn;
      }

      return "http://google.com";
    }
  }
}
