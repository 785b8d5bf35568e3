using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using DevExpress.Utils;

namespace TeltaZo
{
    public static partial class DevExpressUti
    {
        private sealed partial class DockManagerHolder
        {
            /// <summary>
            /// Only a layout saved with the manager's current layout version is loaded.
            /// </summary>
            public void OnBeforeLoadLayout(object sender, LayoutAllowEventArgs e)
            {
                e.Allow = e.PreviousVersion == (dockManager.LayoutVersion ?? string.Empty);
            }
        }

        private sealed partial class PropertyGridHolder
        {
            public void OnBeforeLoadLayout(object sender, LayoutAllowEventArgs e)
            {
                e.Allow = e.PreviousVersion == (propertyGrid.LayoutVersion ?? string.Empty);
            }
        }

        /// <summary>
        /// The text gzipped (UTF-8) and written as base64, so a layout fits in a setting.
        /// </summary>
        public static string Compress(this string text)
        {
            using (var output = new MemoryStream())
            {
                using (var gzip = new GZipStream(output, CompressionMode.Compress, true))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(text);
                    gzip.Write(bytes, 0, bytes.Length);
                }
                return Convert.ToBase64String(output.ToArray());
            }
        }

        /// <summary>
        /// Reverses Compress.
        /// </summary>
        public static string Decompress(this string text)
        {
            using (var input = new MemoryStream(Convert.FromBase64String(text)))
            using (var gzip = new GZipStream(input, CompressionMode.Decompress))
            using (var reader = new StreamReader(gzip, Encoding.UTF8))
                return reader.ReadToEnd();
        }
    }
}
