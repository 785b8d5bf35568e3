using System;
using System.Linq;
using System.Security.Cryptography;


namespace BelleLio
{
	/// <summary>
	/// Holds the symmetric algorithm and key used for encryption and decryption.
	/// </summary>
	class IconCollection : IDisposable
	{
		/// <summary>
		/// Encryption algorithm
		/// </summary>
		TeltaZo.EncryptionAlgorithm algorithm;

		/// <summary>
		/// string
		/// </summary>
		string key;

		/// <summary>
		/// Symmetric
		///</summary>
		public SymmetricAlgorithm SimAlg=null;

		/// <summary>
		/// Sets up the algorithm with a key and IV derived from the key text (SHA-256 and MD5 of
		/// its UTF-8 bytes), so the same text always gives the same cipher.
		/// </summary>
		public IconCollection(TeltaZo.EncryptionAlgorithm algorithm, string key)
		{
			this.algorithm = algorithm;
			this.key = key;
			switch (algorithm)
			{
				case TeltaZo.EncryptionAlgorithm.DES: SimAlg = DES.Create(); break;
				case TeltaZo.EncryptionAlgorithm.Rc2: SimAlg = RC2.Create(); break;
				case TeltaZo.EncryptionAlgorithm.Rijndael: SimAlg = Rijndael.Create(); break;
				default: SimAlg = TripleDES.Create(); break;
			}
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(key);
			using (var sha = SHA256.Create())
			using (var md5 = MD5.Create())
			{
				SimAlg.Key = sha.ComputeHash(bytes).Take(SimAlg.KeySize / 8).ToArray();
				SimAlg.IV = md5.ComputeHash(bytes).Take(SimAlg.BlockSize / 8).ToArray();
			}
		}

		/// <summary>
		/// Releases the key and algorithm references.
		/// </summary>
		public void Dispose()
		{
			// Only clears the references held by this object.
			this.key=null;
			this.SimAlg=null;
		}
	}
}
