/*
 * Recovers a byte payload from a stream that begins with a four-byte header. The first three bytes
 * are skipped, and the complement of the fourth selects optional DES decryption and Deflate
 * decompression. The locked entry overload hands the stream to the worker overload. The worker
 * decrypts into one shared static buffer, then decompresses from that buffer (or straight from the
 * input) into a second one, and copies the last stage out. Because both buffers are static and
 * reset on each call, calls must not overlap; the lock on the single-argument overload serializes
 * them. With neither flag set, the rest of the stream after the header is returned as is.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Globalization;
using System.Security.Cryptography;

namespace BaseLibNet2020
{
    internal class ConfigEditor
    {
        private static readonly object SyncLock;
        /// <summary>
        /// Sentinel sizes: MaxValue and MinValue mean the buffer capacity is taken from the input
        /// length rather than from a fixed number.
        /// </summary>
        private static readonly int decryptedLength;
        private static readonly int decompressedLength;
        /// <summary>
        /// Shared output buffers reused by every call; each call empties them with SetLength(0)
        /// before writing, so results are handed out as ToArray copies.
        /// </summary>
        private static readonly System.IO.MemoryStream decryptedStream;
        private static readonly System.IO.MemoryStream decompressedStream;
        /// <summary>
        /// Returned when the assembly name carries no public key token or the token reads null.
        /// </summary>
        private static readonly byte[] NoPublicKeyStrongName = new byte[0];

        static ConfigEditor()
        {
            decryptedStream = null;
            decompressedStream = null;
            decryptedLength = Int32.MaxValue;
            decompressedLength = Int32.MinValue;
            decryptedStream = new System.IO.MemoryStream(0);
            decompressedStream = new System.IO.MemoryStream(0);
            SyncLock = new object();
        }

        #region Utility methods

        private static String GetAssemblyNameInvariant(Assembly assembly)
        {
            var fullName = assembly.FullName;

            // Strip out the version, etc.
            var commaIdx = fullName.IndexOf(',');
            if (commaIdx >= 0)
            {
                fullName = fullName.Substring(0, commaIdx);
            }
            return fullName;
        }

        /// <summary>
        /// Parses the 16 hex digits after PublicKeyToken= into a long and reverses its
        /// little-endian bytes, so the eight bytes come out in the order the digits are written.
        /// Returns the empty array when there is no token or it reads null, and null if anything
        /// throws, for instance when fewer than 16 characters follow.
        /// </summary>
        private static byte[] TokenFromAssembly(Assembly assembly)
        {
            try
            {
                var str = assembly.FullName;
                var index = str.IndexOf("PublicKeyToken=");
                if (index < 0)
                {
                    index = str.IndexOf("publickeytoken=");
                }

                if (index < 0)
                {
                    return NoPublicKeyStrongName;
                }

                // 15 is the length of "PublicKeyToken=", so index now points at the first token
                // character.
                index += 15;
                if (str[index] == 'n' || str[index] == 'N')
                {
                    return NoPublicKeyStrongName;
                }

                var publicKeyToken = str.Substring(index, 16);
                long result = long.Parse(publicKeyToken, NumberStyles.HexNumber);
                var publicKey = BitConverter.GetBytes(result);
                Array.Reverse(publicKey);
                return publicKey;
            }
            catch
            {
            }
            return null;
        }
        #endregion


        //Get the original stream back
        internal static Byte[] GetOriginalStream(Stream stream)
        {
            lock (SyncLock)
            {
                // The lock covers the whole worker call, because the worker writes to the shared
                // static buffers.
                return GetOriginalStream(97, (object)stream);
            }
        }

        //Get the original stream back
        internal static Byte[] GetOriginalStream(long headerAddress, Stream stream)
        {
            try
            {
                // Goes through the locked overload; if that throws, the catch runs the worker
                // again without the lock, reading on from wherever the stream position was left.
                return GetOriginalStream(stream);
            }
            catch
            {
                return GetOriginalStream(97, (object)stream);
            }
        }

        internal static Byte[] GetOriginalStream(long headerAddress, object obj)
        {
            var stream = (Stream)obj;
            var source = stream;
            System.IO.MemoryStream result = null;

            // Skips the first three header bytes; the fourth is the flag byte.
            for (var ptr = 1; ptr < 4; ptr++)
                stream.ReadByte();

            var header = (ushort)stream.ReadByte();
            // The flags are stored inverted. Example: a stored byte 0xF5 becomes 0xFF0A after the
            // complement, so bit 2 (decrypt) and bit 8 (decompress) are both set.
            header = (ushort)~header;

            if ((header & 2) != 0)
            {
                var des = new DESCryptoServiceProvider();

                var keyBuffer = new Byte[8];
                // Layout after the header: 8 key bytes, then 8 IV bytes, then ciphertext to the
                // end of the stream.
                stream.Read(keyBuffer, 0, 8);
                des.Key = keyBuffer;

                var ivBuffer = new Byte[8];
                stream.Read(ivBuffer, 0, 8);

                var recheck = true;
                foreach (var b in ivBuffer)
                {
                    if (b != 0)
                    {
                        recheck = false;
                        break;
                    }
                }

                // An all-zero stored IV means the executing assembly's public key token bytes are
                // used as the IV instead.
                if (recheck)
                    ivBuffer = TokenFromAssembly(Assembly.GetExecutingAssembly());

                des.IV = ivBuffer;

                if (decryptedStream == null)
                {
                    if (decryptedLength == Int32.MaxValue)
                    {
                        decryptedStream.Capacity = (int)stream.Length;
                    }
                    else
                    {
                        decryptedStream.Capacity = decryptedLength;
                    }
                }

                // Empties whatever the previous call left in the shared buffer before writing.
                decryptedStream.SetLength(0);

                var decryptor = des.CreateDecryptor();
                var blockSize = decryptor.InputBlockSize;
                var outputBlock = new Byte[decryptor.OutputBlockSize];
                var inputBlock = new Byte[decryptor.InputBlockSize];

                var pos = (int)stream.Position;
                // Stops one block short so the last block goes through TransformFinalBlock, which
                // removes the padding. Example: position 20 and length 44 decrypt the blocks at 20
                // and 28 here; 36 + 8 = 44 is not less than 44, so bytes 36 to 43 form the final
                // block.
                while (pos + blockSize < stream.Length)
                {
                    stream.Read(inputBlock, 0, blockSize);
                    var amountWritten = decryptor.TransformBlock(inputBlock, 0, blockSize, outputBlock, 0);
                    decryptedStream.Write(outputBlock, 0, amountWritten);
                    pos += blockSize;
                }

                stream.Read(inputBlock, 0, (int)(stream.Length - pos));
                var finalBlock = decryptor.TransformFinalBlock(inputBlock, 0, (int)(stream.Length - pos));
                decryptedStream.Write(finalBlock, 0, finalBlock.Length);

                // Rewinds the decrypted buffer so decompression, if flagged, reads it from the
                // start.
                source = decryptedStream;
                source.Position = 0;
                result = decryptedStream;
            }

            if ((header & 8) != 0)
            {
                if (decompressedStream == null)
                {
                    if (decompressedLength == Int32.MinValue)
                    {
                        decompressedStream.Capacity = (int)source.Length * 2;
                    }
                    else
                    {
                        decompressedStream.Capacity = decompressedLength;
                    }
                }

                decompressedStream.SetLength(0);
                // Inflates from the decrypted buffer when decryption ran, otherwise from the input
                // stream at its position just after the header.
                var t = new DeflateStream(source, CompressionMode.Decompress);

                // Copies in 1000-byte chunks until Read returns 0, which marks the end of the
                // compressed data.
                var len = 1000;
                var buffer = new Byte[len];
                int bytesRead;
                do
                {
                    bytesRead = t.Read(buffer, 0, len);
                    if (bytesRead > 0)
                    {
                        decompressedStream.Write(buffer, 0, bytesRead);
                    }
                } while (bytesRead > 0);

                result = decompressedStream;
            }


            //Generic usecase
            if (result != null)
                return result.ToArray();

            // Neither flag set: the payload is the stream's remaining bytes, returned unchanged.
            var remaining = new Byte[stream.Length - stream.Position];
            stream.Read(remaining, 0, remaining.Length);

            return remaining;
        }
    }
}
