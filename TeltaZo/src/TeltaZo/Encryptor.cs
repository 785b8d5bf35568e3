using System;
using System.IO;
using System.Security.Cryptography;
using BelleLio;


namespace TeltaZo
{	
	/// <summary>
	/// Represents a class for data encryption.
	/// </summary>
	///<remarks> 
	///Encryption of strings (returned as Base64) and of stream contents is supported.
	///</remarks>
	public class Encryptor : IDisposable 
	{
		IconCollection cipher;
				
		/// <summary>
		/// Encryptor constructor
		/// </summary>
		/// <param name="algID">Encryption algorithm</param>
		/// <param name="key">Encryption key</param>
		public Encryptor(EncryptionAlgorithm algID, string key)
		{
			cipher=new IconCollection(algID, key);
		}

		/// <summary>
		/// When the string is given Encrypt it using Base 64.
		/// </summary>
		/// <param name="MainString">string</param>
		/// <returns>Encrypted string</returns>
		public string Encrypt(string MainString)
		{
			// Order matters here. The writer and the CryptoStream must be closed before ToArray so
			// the final padded block is flushed into memstr; reading earlier would lose the last
			// block. The using blocks dispose the streams again afterwards.
			using (var memstr=new MemoryStream())
			using (var codestr=new CryptoStream(memstr, cipher.SimAlg.CreateEncryptor(), CryptoStreamMode.Write))
			using (var strw=new StreamWriter(codestr))
			{
				strw.Write(MainString);
				strw.Close();
				codestr.Close();
				
				var tByteArray=memstr.ToArray();		
				memstr.Close();

				// Base64 gives 4 characters per 3 bytes, rounded up: 16 bytes become 24
				// characters.
				return Convert.ToBase64String(tByteArray);		
			}
		}

		/// <summary>
		/// Encrypt the contents of the stream.
		/// </summary>
		public void Encrypt(Stream source, Stream target)
		{
			// Disposing cs writes the final block and also closes target, so target cannot be
			// written to after this call.
			using (var cs=new CryptoStream(target, cipher.SimAlg.CreateEncryptor(), CryptoStreamMode.Write))
				source.CopyTo(cs);
		}
		
		#region IDisposable Members

		/// <summary>
		/// Use this to release storage
		/// </summary>
		public void Dispose()
		{
			// cipher is null afterwards, so any later Encrypt call on this instance throws
			// NullReferenceException.
			cipher.Dispose();
			cipher=null;
		}

		#endregion

		/// <summary>
		/// Encrypt the given string.
		/// </summary>
		/// <param name="MainString">String</param>
		/// <param name="algID">Encryption algorithm</param>
		/// <param name="EncryptionKey">Encryption key</param>
		/// <returns>Encrypted string</returns>
		public static string Encrypt(string MainString, EncryptionAlgorithm algID, string EncryptionKey)
		{
			using (var encryptor=new Encryptor(algID, EncryptionKey))
				return encryptor.Encrypt(MainString);
		}

		/// <summary>
		/// Encrypt the contents of the stream.
		/// </summary>
		/// <param name="algID">Encryption algorithm</param>
		/// <param name="EncryptionKey">Encryption key</param>
		public static void Encrypt(Stream source, Stream target, EncryptionAlgorithm algID, string EncryptionKey)
		{
			using (var encryptor=new Encryptor(algID, EncryptionKey))
				encryptor.Encrypt(source, target);
		}
		
		/// <summary>
		/// Encrypt the contents of the byte array.
		/// </summary>
		/// <param name="algID">Encryption algorithm</param>
		/// <param name="encryptionKey">Encryption key</param>
		public static void Encrypt(byte[] source, Stream target, EncryptionAlgorithm algID, string encryptionKey)
		{			
			// The MemoryStream wraps source for reading; it is closed along with the
			// CryptoStream's chain.
			using (var ms=new MemoryStream(source))
				Encrypt(ms, target, algID, encryptionKey);
		}
	}
	
	/// <summary>
	/// Represents a class for data decryption.
	/// </summary>
	///<remarks> 
	///Decryption of Base64 strings and of stream contents is supported.
	///</remarks>
	public class Decryptor : IDisposable
	{
		IconCollection cipher;

		/// <summary>
		/// Decryptor constructor
		/// </summary>
		/// <param name="algID">Encryption algorithm</param>
		/// <param name="key">Encryption key</param>
		public Decryptor(EncryptionAlgorithm algID, string key)
		{			
			cipher=new IconCollection(algID, key);
		}

		/// <summary>
		/// Decrypt a string encrypted with Base64
		/// </summary>
		/// <param name="MainString">Encrypted string</param>
		/// <returns>Output string</returns>
		public string Decrypt(string MainString)
		{
			// Surrounding whitespace is trimmed before decoding. Invalid Base64 throws
			// FormatException, and a wrong key or algorithm typically fails with
			// CryptographicException when the padding is removed.
			using (var memstr=new MemoryStream(Convert.FromBase64String(MainString.Trim())))
			using (var codestr=new CryptoStream(memstr, cipher.SimAlg.CreateDecryptor(), CryptoStreamMode.Read))
			using (var strr=new StreamReader(codestr))
			{
				string st=strr.ReadToEnd();
				if (st.EndsWith(@"\0\0"))
					st=st.Substring(0, st.Length-2);
				else if (st.EndsWith("\0"))
				    st=st.Substring(0, st.Length-1);
				
				strr.Close();
				codestr.Close();
				memstr.Close();

				return st;
			}
		}

		/// <summary>
		/// Decrypt the contents of the stream.
		/// </summary>
		public void Decrypt(Stream source, Stream target)
		{
			// Disposing cs also closes source.
			using (var cs=new CryptoStream(source, cipher.SimAlg.CreateDecryptor(), CryptoStreamMode.Read))
				cs.CopyTo(target);
		}

		#region IDisposable Members

		/// <summary>
		/// Does nothing; cipher keeps its references.
		/// </summary>
		public void Dispose()
		{
		}

		#endregion

		/// <summary>
		/// Decrypt the given string.
		/// </summary>
		/// <param name="MainString">Encrypted string</param>
		/// <param name="algID">Encryption algorithm</param>
		/// <param name="EncryptionKey">Encryption key</param>
		/// <returns>String</returns>
		public static string Decrypt(string MainString, EncryptionAlgorithm algID, string EncryptionKey)
		{
			// Each static call builds a new instance from the key, which is released at the end of
			// the call.
			using (var dec=new Decryptor(algID, EncryptionKey))
				return dec.Decrypt(MainString);
		}

		/// <summary>
		/// Decrypt the contents of the stream.
		/// </summary>
		/// <param name="algID">Encryption algorithm</param>
		/// <param name="EncryptionKey">Encryption key</param>
		public static void Decrypt(Stream source, Stream target, EncryptionAlgorithm algID, string EncryptionKey)
		{
			using (var dec=new Decryptor(algID, EncryptionKey))
				dec.Decrypt(source, target);
		}
		
		/// <summary>
		/// Decrypt the contents of the byte array.
		/// </summary>
		/// <param name="algID">Encryption algorithm</param>
		/// <param name="encryptionKey">Encryption key</param>
		public static void Decrypt(byte[] source, Stream target, EncryptionAlgorithm algID, string encryptionKey)
		{			
			using (var ms=new MemoryStream(source))
				Decrypt(ms, target, algID, encryptionKey);
		}
	}
}
