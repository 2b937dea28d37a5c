/*
 * Chooses the program's default language from the UI culture recorded before loading;
 * OnPreviewApplicatonLoading must run first, since a null DefaultCultureName always yields
 * English.
 */
using System.Threading;


namespace ZenreVex.Common
{
	public class LanguageHelper
	{
		public static string DefaultCultureName;

		public static Languages GetDefaultLanguage()
		{
			// For example "ru-RU" or "ba-RU" match, while "en-US" falls through to English.
			if (DefaultCultureName != null && (DefaultCultureName.StartsWith("ru-") || DefaultCultureName.EndsWith("-RU")))
			{
				return Languages.Русский;
			}

			return Languages.English;
		}

		public static void OnPreviewApplicatonLoading()
		{
			DefaultCultureName = Thread.CurrentThread.CurrentUICulture.Name;
		}
	}
}
