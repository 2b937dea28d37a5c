/*
 * Maps each SideSoftware value to a short label, a poker room, and localized download links, and
 * classifies values as Pacific or caption tools. All of these are switch-based lookups with no
 * shared state. ToAbbr and ToRoom throw for values they do not list, while both download methods
 * fall back to a fixed address.
 */
using System;
using System.Windows;
using ZenreVex.Common;
using ZenreVex.Common.Providers;
using ZenreVex.Poker;

/// <summary>
/// Different Extensions
/// </summary>
namespace ZenreVex.Hud
{
    public static class SideSoftwareExtensions
    {
        /// <summary>
        /// Both Pacific variants share the "888C" label, so the label alone cannot tell them apart.
        /// </summary>
        public static string ToAbbr(this SideSoftware ss)
        {
            switch (ss)
            {
                case SideSoftware.StarsHelper:
                    return "SH";
                case SideSoftware.SessionLord:
                    return "SL";
                case SideSoftware.PacificCaption:
                    return "888C";
                case SideSoftware.PartyCaption:
                    return "PC";
				case SideSoftware.IPokerTools:
                    return "IPT";
				case SideSoftware.PacificCaption2:
                    return "888C";
                case SideSoftware.StarsCaption:
                    return "SC";
                case SideSoftware.WPNTools:
                    return "WPNTools";
                case SideSoftware.MPNTools:
                    return "MPNTools";
            }
            // Reached for any value without a case, including FullTiltCaption, which IsCaption
            // accepts.
            throw new NotImplementedException();
        }

        /// <summary>
        /// True for both Pacific caption variants, matching the two values that ToRoom maps to
        /// Rooms.Pacific.
        /// </summary>
        public static bool IsPacific(this SideSoftware ss)
        {
            return ss == SideSoftware.PacificCaption2 || ss == SideSoftware.PacificCaption;
        }

        /// <summary>
        /// Includes FullTiltCaption, which has no case in ToAbbr, ToRoom or the download methods.
        /// </summary>
        public static bool IsCaption(this SideSoftware ss)
        {
            return ss == SideSoftware.PacificCaption || ss == SideSoftware.PacificCaption2 || ss == SideSoftware.FullTiltCaption || ss == SideSoftware.StarsCaption;
        }


        /// <summary>
        /// Several tools share one room: StarsHelper, SessionLord and StarsCaption all give
        /// PokerStars, and both Pacific variants give Pacific.
        /// </summary>
        public static Rooms ToRoom(this SideSoftware sideSoftware)
        {
            switch (sideSoftware)
            {
                case SideSoftware.StarsHelper:
                case SideSoftware.SessionLord:
                case SideSoftware.StarsCaption:
                    {
                        return Rooms.PokerStars;
                    }
                case SideSoftware.PartyCaption:
                    {
                        return Rooms.PartyPoker;
                    }
                case SideSoftware.PacificCaption:
                case SideSoftware.PacificCaption2:
                    {
                        return Rooms.Pacific;
                    }
                case SideSoftware.IPokerTools:
                {
					return Rooms.IPoker;
				}
                case SideSoftware.WPNTools:
                    return Rooms.WinningPokerNetwork;
                case SideSoftware.MPNTools:
                    return Rooms.Microgaming;
            }
            // Any value not listed above, FullTiltCaption among them, raises
            // NotImplementedException instead of returning a room.
            throw new NotImplementedException();
        }

		/// <summary>
		/// SessionLord has a single link that both this method and DownloadUrlRu return, and both
		/// Pacific variants share PacificCaptionUrlEn.
		/// </summary>
		public static string DownloadUrlEn(this SideSoftware ss)
        {
			switch (ss)
            {
				case SideSoftware.StarsHelper:
					return ExternalUrlProvider.StarsHelperUrlEn;
				case SideSoftware.SessionLord:
					return ExternalUrlProvider.SessionLordUrl;
				case SideSoftware.IPokerTools:
					return ExternalUrlProvider.IPokerToolsEn;
				case SideSoftware.MPNTools:
					return ExternalUrlProvider.MPNToolsUrlEn;
				case SideSoftware.WPNTools:
					return ExternalUrlProvider.WPNToolsUrlEn;
				case SideSoftware.StarsCaption:
					return ExternalUrlProvider.StarsCaptionUrlEn;
				case SideSoftware.PartyCaption:
					return ExternalUrlProvider.PartyCaptionUrlEn;
				case SideSoftware.PacificCaption:
					return ExternalUrlProvider.PacificCaptionUrlEn;
				case SideSoftware.PacificCaption2:
					return ExternalUrlProvider.PacificCaptionUrlEn;
            }

            // Unlisted values get a fixed fallback address instead of an exception, unlike ToAbbr
            // and ToRoom.
            return "http://google.com";
        }	

		/// <summary>
		/// Mirrors DownloadUrlEn case for case with the Russian links, including the same fallback
		/// address.
		/// </summary>
		public static string DownloadUrlRu(this SideSoftware ss)
        {
			switch (ss)
            {
				case SideSoftware.StarsHelper:
					return ExternalUrlProvider.StarsHelperUrlRu;
				case SideSoftware.SessionLord:
					return ExternalUrlProvider.SessionLordUrl;
				case SideSoftware.IPokerTools:
					return ExternalUrlProvider.IPokerToolsRu;
				case SideSoftware.MPNTools:
					return ExternalUrlProvider.MPNToolsUrlRu;
				case SideSoftware.WPNTools:
					return ExternalUrlProvider.WPNToolsUrlRu;
				case SideSoftware.StarsCaption:
					return ExternalUrlProvider.StarsCaptionUrlRu;
				case SideSoftware.PartyCaption:
					return ExternalUrlProvider.PartyCaptionUrlRu;
				case SideSoftware.PacificCaption:
					return ExternalUrlProvider.PacificCaptionUrlRu;
				case SideSoftware.PacificCaption2:
					return ExternalUrlProvider.PacificCaptionUrlRu;
            }

            return "http://google.com";
        }
	}		
}
