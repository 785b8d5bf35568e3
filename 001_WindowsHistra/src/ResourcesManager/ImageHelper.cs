using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ResourcesManager
{
    /// <summary>
    /// Reads the program's images from the resources of an assembly (pack URIs), as WPF image
    /// sources for the windows and as System.Drawing images for the tray icon and the licence
    /// dialog.
    /// </summary>
    public static class ImageHelper
    {
        static ImageSource _icon;

        /// <summary>
        /// The icon of every window of the program.
        /// </summary>
        public static ImageSource Icon
        {
            get
            {
                if (_icon == null)
                    _icon = doGetImageSourceFromResource("WpfStyle", "Images/histra.ico");
                return _icon;
            }
        }

        static Uri GetPackUri(string assemblyName, string path)
        {
            return new Uri("pack://application:,,,/" + assemblyName + ";component/" + path, UriKind.Absolute);
        }

        static Stream GetResourceStream(string assemblyName, string path)
        {
            return Application.GetResourceStream(GetPackUri(assemblyName, path)).Stream;
        }

        public static ImageSource doGetImageSourceFromResource(string assemblyName, string path)
        {
            return BitmapFrame.Create(GetPackUri(assemblyName, path));
        }

        public static System.Drawing.Icon doGetIcon(string assemblyName, string path)
        {
            using (Stream stream = GetResourceStream(assemblyName, path))
            {
                return new System.Drawing.Icon(stream);
            }
        }

        public static System.Drawing.Image doGetDrawingImage(string assemblyName, string path)
        {
            // Image.FromStream needs its stream for the life of the image, so the bytes are copied.
            using (Stream stream = GetResourceStream(assemblyName, path))
            {
                MemoryStream copy = new MemoryStream();
                stream.CopyTo(copy);
                copy.Position = 0;
                return System.Drawing.Image.FromStream(copy);
            }
        }
    }
}
