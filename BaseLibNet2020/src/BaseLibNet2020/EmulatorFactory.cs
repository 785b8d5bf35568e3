/*
 * Reads strings from a byte table loaded once from another embedded resource. Each string uses the
 * same one-, two- or four-byte length prefix as ActivityResolver.GetArray, and every result is
 * interned.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace BaseLibNet2020
{
	internal class EmulatorFactory
	{
		internal static readonly byte[] Bookmarks;
		static EmulatorFactory()
		{
			if (Bookmarks == null)
			{
				string output = "QmFzZUxpYk5ldDIwMjAk";
				byte[] decbuff = System.Convert.FromBase64String(output);
				output = System.Text.Encoding.UTF8.GetString(decbuff, 0, decbuff.Length);
				Stream resource = Assembly.GetExecutingAssembly().GetManifestResourceStream(output);
				Bookmarks = ConfigEditor.GetOriginalStream(97L, resource);
			}
		}
		public EmulatorFactory() { }

		internal static string GetString(int offset)
		{
			int n = 0;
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
			// A zero length returns string.Empty without reading any data bytes.
			if (n < 1)
				return string.Empty;
			// The length counts bytes, not characters. Encoding.Unicode is UTF-16 little-endian,
			// so a prefix of 10 yields 5 characters. Interning makes repeated reads of one offset
			// return the same instance.
			string text = Encoding.Unicode.GetString(Bookmarks, offset, n);
			return string.Intern(text);
		}
	}
}
