/*
 * Encrypts strings to bytes or Base64 and back with Rijndael, using a key derived from the
 * passphrase given to the constructor. Each direction builds its transform on first use from the
 * MD5 hash of the passphrase and the fixed init vector, then reuses it for later calls. Text is
 * encoded as UTF-16 (Encoding.Unicode) on both sides, so bytes from Crypt decrypt back to the
 * original string with a Crypto made from the same passphrase.
 */
using System;
using System.Security.Cryptography;

namespace TeltaZo
{
    /// <summary>
    /// Sample Crypto class using rijndael.
    /// </summary>
    public class Crypto
    {
        private ICryptoTransform _encryptor = null;
        private ICryptoTransform _decryptor = null;
        /// <summary>
        /// Holds the passphrase as given; it is not hashed until a transform is first needed.
        /// </summary>
        private string _salt;
        

        private static readonly byte[] _initVector = new byte[]
            {
                0x05, 0x07, 0x1F, 0x0A,  0x17, 0x13, 0x2F, 0x25 
            };
        
        /// <summary>
        /// Constructor.
        /// Prepare crypting and decrypting.
        /// </summary>
        /// <param name="passphrase">Key phrase to use.</param>
        public Crypto(string passphrase)
        {
            _salt = passphrase;
          
        }

        /// <summary>
        /// Decrypt data.
        /// </summary>
        /// <param name="encryptedData">Encrypted data as byte array.</param>
        /// <returns>Decrypted String</returns>
        public string Decrypt(byte[] encryptedData)
        {
            byte[] decryptedBytes;
            // Created once per instance; every later call reuses this decryptor and treats each
            // whole message as one final block.
            if (_decryptor == null)
            {
                byte[] keyBytes = GetKeyBytes(this._salt);
                RijndaelManaged rm = new RijndaelManaged();
                this._decryptor = rm.CreateDecryptor(keyBytes, _initVector);
            }

            decryptedBytes = _decryptor.TransformFinalBlock(encryptedData, 0, encryptedData.Length);
            return System.Text.Encoding.Unicode.GetString(decryptedBytes);
        }

        public string DecryptFromBase64(string encryptedBase64)
        {
            return Decrypt(Convert.FromBase64String(encryptedBase64));
        }

        /// <summary>
        /// An MD5 hash is always 16 bytes, so the Rijndael key is 128 bits whatever the passphrase
        /// length; for example, "ab" becomes 4 UTF-16 bytes that hash to one 16-byte key.
        /// </summary>
        private byte[] GetKeyBytes(string theKey)
        {
            MD5CryptoServiceProvider rmX = new MD5CryptoServiceProvider();

            byte[] hashingData = System.Text.Encoding.Unicode.GetBytes(theKey);

            return rmX.ComputeHash(hashingData);
        }

        /// <summary>
        /// Encrypt data using RijndaelManaged.
        /// </summary>
        /// <param name="decryptedString">String data.</param>
        /// <returns>Encrypted byte array.</returns>
        public byte[] Crypt(string decryptedString)
        {
            byte[] encryptedBytes;
            if (_encryptor == null)
            {
                byte[] keyBytes = GetKeyBytes(this._salt);
                RijndaelManaged rm = new RijndaelManaged();
                this._encryptor = rm.CreateEncryptor(keyBytes, _initVector);
            }

            byte[] encryptedData = System.Text.Encoding.Unicode.GetBytes(decryptedString);

            encryptedBytes = _encryptor.TransformFinalBlock(encryptedData, 0, encryptedData.Length);
            return encryptedBytes;
        }

        /// <summary>
        /// Base64 turns the cipher bytes into text; DecryptFromBase64 reverses the same two steps
        /// in the opposite order.
        /// </summary>
        public string CryptToBase64(string decryptedData)
        {
            return Convert.ToBase64String(Crypt(decryptedData));
        }
             
    }
}
