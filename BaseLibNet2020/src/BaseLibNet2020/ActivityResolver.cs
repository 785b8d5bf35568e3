/*
 * Serves numbers and raw byte runs from one byte table. The static constructor loads the table
 * once from an embedded assembly resource, passing its stream through
 * ConfigEditor.GetOriginalStream. The controls then read their constants at fixed byte offsets.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Text;
using BaseLibNet2020;

namespace BaseLibNet2020
{
	internal class ActivityResolver
	{
		internal static readonly byte[] Bookmarks;
		internal readonly int Offset;
		/// <summary>
		/// Runs once per application domain before any static member is used, so Bookmarks is
		/// filled before any reader below touches it.
		/// </summary>
		static ActivityResolver()
		{
			if (Bookmarks == null)
			{
				string output = "QmFzZUxpYk5ldDIwMjAl";
				byte[] decbuff = System.Convert.FromBase64String(output);
				output = System.Text.Encoding.UTF8.GetString(decbuff, 0, decbuff.Length);
				Stream resource = Assembly.GetExecutingAssembly().GetManifestResourceStream(output);
				Bookmarks = ConfigEditor.GetOriginalStream(97L, resource);
			}
		}
		public ActivityResolver() { }
       
        internal static int GetInt32(int offset)
		{
			// BitConverter reads in the machine's byte order, so the table must be stored in that
			// order for these readers to return the intended values.
			return BitConverter.ToInt32(Bookmarks, offset);
		}
		internal static long GetInt64(int offset)
		{
			return BitConverter.ToInt64(Bookmarks, offset);
		}
		internal static Single GetSingle(int offset)
		{
			return BitConverter.ToSingle(Bookmarks, offset);
		}
		internal static Double GetDouble(int offset)
		{
			return BitConverter.ToDouble(Bookmarks, offset);
		}
		internal static void GetArray(Array destination, int offset)
		{
			int n = 0;
			// Length prefix. Top bit clear gives a one-byte length of 0–127. Top bits 10 give a
			// 14-bit length in two bytes, and top bits 11 give a 30-bit length in four bytes. For
			// example, 0x81 0x02 gives (0x01 << 8) | 0x02 = 258, and copying starts two bytes
			// later.
			if ((Bookmarks[offset] & 0x80) == 0)
			{
				n = Bookmarks[offset];
				offset++;
			}
			else if ((Bookmarks[offset] & 0x40) == 0)
			{
				n = (Bookmarks[offset] & ~0x80) << 8;
				n |= Bookmarks[offset + 1];
				offset += 2;
			}
			else
			{
				n = (Bookmarks[offset] & ~0xc0) << 24;
				n |= Bookmarks[offset + 1] << 16;
				n |= Bookmarks[offset + 2] << 8;
				n |= Bookmarks[offset + 3];
				offset += 4;
			}
			if (n < 1)
				return ;
			Buffer.BlockCopy(Bookmarks, offset, destination, 0, n);
		}
	}
}
