using System;
using System.Resources;
using System.Security.Cryptography;
using System.Text;

namespace Crypter
{
    /// <summary>Symmetric string encryption (AES, base64) of the licence config files and of the
    /// licence server's answers.</summary>
    public static class SecurityUtil
    {
        /// <summary>The key and salt sit in a resource absent from the repo: reading them throws
        /// MissingManifestResourceException, so nothing is encrypted or decrypted and the check refuses.</summary>
        private static string _passphrase => new ResourceManager(typeof(SecurityUtil)).GetString(nameof(_passphrase));
        private static byte[] _salt => Encoding.ASCII.GetBytes(new ResourceManager(typeof(SecurityUtil)).GetString(nameof(_salt)));

        public static string Encrypt(string plainText)
        {
            using (Aes aes = CreateAes())
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
            {
                byte[] data = Encoding.UTF8.GetBytes(plainText);
                return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        public static string Decrypt(string cipherText)
        {
            using (Aes aes = CreateAes())
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            {
                byte[] data = Convert.FromBase64String(cipherText);
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
            }
        }

        private static Aes CreateAes()
        {
            Aes aes = Aes.Create();
            using (Rfc2898DeriveBytes kdf = new Rfc2898DeriveBytes(_passphrase, _salt, 1000))
            {
                aes.Key = kdf.GetBytes(32);
                aes.IV = kdf.GetBytes(16);
            }
            return aes;
        }
    }
}
