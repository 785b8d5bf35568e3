using System;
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
		string sim;

		/// <summary>
		/// Symmetric
		///</summary>
		public SymmetricAlgorithm SimAlg=null;

		/// <summary>
		/// Releases the key and algorithm references.
		/// </summary>
		public void Dispose()
		{
			// Only clears the references held by this object.
			this.sim=null;
			this.SimAlg=null;
		}
	}
}
