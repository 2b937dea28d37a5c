using System.Security.Cryptography;

namespace ClientServerCommon
{
    public static class AssymetricCryptHelper
    {
        public static byte[] ExportPublicKey(RSACryptoServiceProvider rsa) => rsa.ExportCspBlob(false);

        public static RSACryptoServiceProvider GetPublicCryptor(byte[] publicKey)
        {
            var rsa = new RSACryptoServiceProvider();
            rsa.ImportCspBlob(publicKey);
            return rsa;
        }
    }

    /// <summary>AES-CBC with PKCS7 padding.</summary>
    public static class SymmetricCryptHelper
    {
        public static byte[] CreateKey() => RandomNumberGenerator.GetBytes(16);

        public static byte[] Encrypt(byte[] data, byte[] key, byte[] iv)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = key ?? throw new CryptographicException("No key is configured.");
                return aes.EncryptCbc(data, iv);
            }
        }

        public static byte[] Descrypt(byte[] data, byte[] key, byte[] iv)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = key ?? throw new CryptographicException("No key is configured.");
                return aes.DecryptCbc(data, iv);
            }
        }
    }
}
