using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using ClientServerCommon;

namespace ZenreVex
{
    /// <summary>The licence answers Loader receives at start, read through the decryptor of the same session.</summary>
    public static class LicenseProvider
    {
        public static TrialInfoAnswer TrialInfoAnswer;
        public static LicenseInfoAnswer LicenseInfoAnswer;
        public static RSA Decryptor;

        public static bool IsPackPurchased(string packId) =>
            LicenseInfoAnswer?.PurchasedPacksInfo(Decryptor)?.GetActivePacksIds().Contains(packId) ?? false;
    }

    /// <summary>Identifies this machine to the licence server and telemetry.</summary>
    public class FingerPrintProvider : global::LicenseProvider.IFingerPrintProvider
    {
        public string GetFingerPrint() => Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(
            $"{Environment.MachineName}|{Environment.UserName}|{Environment.ProcessorCount}|{Environment.OSVersion.Platform}")));
    }
}

namespace LicenseProvider
{
    public interface IFingerPrintProvider
    {
        string GetFingerPrint();
    }
}
