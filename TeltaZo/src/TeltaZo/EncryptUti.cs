/*
 * Extension methods that send a stream or byte array to Encryptor or Decryptor, always with
 * TripleDes, and substitute StringUti.fr when the key passed is null. A round trip works only when
 * encryption and decryption receive the same key, or both receive null.
 */
using System.IO;

namespace TeltaZo
{
    public static class EncryptUti
    {
        public static void Encrypt(this Stream source, Stream target, string Key)
        {
            Encryptor.Encrypt(source, target, EncryptionAlgorithm.TripleDes, Key ?? StringUti.fr);
        }

        public static void Encrypt(this byte[] source, Stream target, string Key)
        {
            Encryptor.Encrypt(source, target, EncryptionAlgorithm.TripleDes, Key ?? StringUti.fr);
        }

        public static void Decrypt(this byte[] source, Stream target, string Key)
        {
            Decryptor.Decrypt(source, target, EncryptionAlgorithm.TripleDes, Key ?? StringUti.fr);
        }

        public static void Decrypt(this Stream source, Stream target, string Key)
        {
            Decryptor.Decrypt(source, target, EncryptionAlgorithm.TripleDes, Key ?? StringUti.fr);
        }
        
    }
}
