using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;

namespace TeltaZo
{
    public static class StringUti
    {
        /// <summary>
        /// Texts longer than this are not looked at for localization markers when asked to check.
        /// </summary>
        const int MaxLocalizedLength = 255;

        /// <summary>
        /// Default key of EncryptUti. Its value sits in a resource absent from the repo, so reading
        /// it throws MissingManifestResourceException.
        /// </summary>
        public static string fr => new ResourceManager(typeof(StringUti)).GetString(nameof(fr));

        public static bool IsNull(this string s)
        {
            return string.IsNullOrEmpty(s);
        }

        public static string EncodeBase64(this byte[] bytes)
        {
            return Convert.ToBase64String(bytes);
        }

        public static byte[] DecodeBase64ToBytes(this string s)
        {
            return Convert.FromBase64String(s);
        }

        /// <summary>
        /// Hidden texts (LanguageClassCommon's) are read by their literal from a resource absent
        /// from the repo, so this throws MissingManifestResourceException, as fr does.
        /// </summary>
        public static string DecodeBase64(this string s)
        {
            return new ResourceManager(typeof(StringUti)).GetString(s);
        }

        /// <summary>
        /// Encrypts with TripleDES and gives base64 safe in URLs and file names ('-', '_', no '=').
        /// </summary>
        public static string Encrypt64Url(this string s, string key)
        {
            return Encryptor.Encrypt(s, EncryptionAlgorithm.TripleDes, key).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }

        /// <summary>
        /// Reads a number written with '.' as decimal separator; text that is not a number gives
        /// defaultValue.
        /// </summary>
        public static double ToDoubleUSA(this string s, double defaultValue = double.NaN)
        {
            double d;
            if (s != null && double.TryParse(s.Trim(), System.Globalization.NumberStyles.Float, CultureUti.ciUSA, out d))
                return d;
            return defaultValue;
        }

        public static int ToInt(this string s, int defaultValue = Defs.NullI)
        {
            int i;
            if (s != null && int.TryParse(s.Trim(), out i))
                return i;
            return defaultValue;
        }

        public static long ToLong(this string s, long defaultValue = long.MaxValue)
        {
            long l;
            if (s != null && long.TryParse(s.Trim(), out l))
                return l;
            return defaultValue;
        }

        /// <summary>
        /// Lines of the text, split at "\r\n", "\n" or "\r"; removeEmpty drops blank lines.
        /// </summary>
        public static string[] ToLines(this string s, bool removeEmpty)
        {
            if (s == null)
                return new string[0];
            return s.Split(new[] { "\r\n", "\n", "\r" }, removeEmpty ? StringSplitOptions.RemoveEmptyEntries : StringSplitOptions.None);
        }

        public static string Truncate(this string s, int maxLength)
        {
            if (s == null || s.Length <= maxLength)
                return s;
            return s.Substring(0, maxLength);
        }

        /// <summary>
        /// Adds text after s with the separator between, or gives text alone when s is empty.
        /// </summary>
        public static string Append(this string s, string text, string separator)
        {
            if (s.IsNull())
                return text;
            if (text.IsNull())
                return s;
            return s + separator + text;
        }

        public static string Concat(string s1, string s2, string separator)
        {
            return Append(s1, s2, separator);
        }

        /// <summary>
        /// Splits at the first separator only: "align:left:x" gives "align" and "left:x".
        /// </summary>
        public static string[] SplitFirst(this string s, char separator)
        {
            return s.Split(new[] { separator }, 2);
        }

        public static string ReplaceAt(this string s, int index, int length, string replacement)
        {
            return s.Substring(0, index) + replacement + s.Substring(index + length);
        }

        /// <summary>
        /// Removes the first span from start to the next end (removeStart) and the last such span
        /// (removeEnd), markers included: ("&lt;$b x&gt;in&lt;$/b&gt;", "&lt;$", "&gt;", true, true) gives "in".
        /// </summary>
        public static string RemoveBetween(this string s, string start, string end, bool removeStart, bool removeEnd)
        {
            if (removeEnd)
                s = RemoveSpan(s, s.LastIndexOf(start), start, end);
            if (removeStart)
                s = RemoveSpan(s, s.IndexOf(start), start, end);
            return s;
        }

        static string RemoveSpan(string s, int i, string start, string end)
        {
            int j = i < 0 ? -1 : s.IndexOf(end, i + start.Length);
            return j < 0 ? s : s.Remove(i, j + end.Length - i);
        }

        public static string ToFilename(this string s)
        {
            foreach (char c in System.IO.Path.GetInvalidFileNameChars())
                s = s.Replace(c, '_');
            return s;
        }

        public static string EncodeHtml(this string s, bool replaceCR)
        {
            string html = System.Net.WebUtility.HtmlEncode(s);
            return replaceCR ? html.Replace("\r\n", "<br/>").Replace("\n", "<br/>") : html;
        }

        public static string ToHtml(this string s, bool replaceCR)
        {
            return EncodeHtml(s, replaceCR);
        }

        /// <summary>
        /// A hash that does not change between runs (string.GetHashCode may).
        /// </summary>
        public static int GetHashCode32(this string s)
        {
            unchecked
            {
                int h = 0;
                foreach (char c in s)
                    h = h * 31 + c;
                return h;
            }
        }

        public static string WildcardToRegex(string pattern)
        {
            return "^" + Regex.Escape(pattern).Replace("\\*", ".*").Replace("\\?", ".") + "$";
        }

        /// <summary>
        /// True for texts CultureUti.Delocalize resolves: a "%key" text or one holding "&lt;%-" placeholders.
        /// </summary>
        public static bool IsLocalized(string text, bool checkMaxLength)
        {
            if (text.IsNull() || (checkMaxLength && text.Length > MaxLocalizedLength))
                return false;
            return text.StartsWith("%") || text.Contains("<%-");
        }

        /// <summary>
        /// Encoding from a byte order mark; without one the fallback is returned.
        /// </summary>
        public static Encoding DetectEncoding(byte[] bom, Encoding fallbackEncoding)
        {
            if (bom.Length >= 4 && bom[0] == 0 && bom[1] == 0 && bom[2] == 0xfe && bom[3] == 0xff) return new UTF32Encoding(true, true);
            if (bom.Length >= 4 && bom[0] == 0xff && bom[1] == 0xfe && bom[2] == 0 && bom[3] == 0) return Encoding.UTF32;
            if (bom.Length >= 3 && bom[0] == 0xef && bom[1] == 0xbb && bom[2] == 0xbf) return Encoding.UTF8;
            if (bom.Length >= 2 && bom[0] == 0xff && bom[1] == 0xfe) return Encoding.Unicode;
            if (bom.Length >= 2 && bom[0] == 0xfe && bom[1] == 0xff) return Encoding.BigEndianUnicode;
            return fallbackEncoding;
        }

        /// <summary>
        /// prefix followed by random characters up to length, a '-' after every blockSize of them.
        /// </summary>
        public static string GenCode(string prefix, int length, int blockSize, bool onlyDigits)
        {
            var sb = new StringBuilder(prefix);
            string alphabet = onlyDigits ? "123456789" : SirioUti.AlfabetoCaratteriRandomCode;
            for (int i = 0; sb.Length < length; i++)
                sb.Append((i + 1) % (blockSize + 1) == 0 ? '-' : alphabet[SirioUti.rand.Next(0, alphabet.Length)]);
            return sb.ToString();
        }

        /// <summary>
        /// Reads a JSON text with SerializeJSonReader.
        /// </summary>
        public static T ReadFromString<T>(this string json) where T : class
        {
            return SerializeJSonReader.ReadFromString<T>(json);
        }
    }
}
