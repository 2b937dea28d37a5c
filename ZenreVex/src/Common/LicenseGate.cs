namespace ZenreVex
{
	/// <summary>
	/// The licence gate the code calls as ar.bnr.vgu(n): open only while the licence server has
	/// answered with an active trial or subscription. The number identifies the caller only.
	/// </summary>
	public static class ar
	{
		public static class bnr
		{
			public static bool vgu(int callerId) =>
				(LicenseProvider.TrialInfoAnswer?.TrialInfo(LicenseProvider.Decryptor)?.IsActive ?? false) ||
				(LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(LicenseProvider.Decryptor)?.IsActive ?? false);
		}
	}
}
