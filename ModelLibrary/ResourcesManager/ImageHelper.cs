using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ResourcesManager
{
    /// <summary>Pages of the help window.</summary>
    public enum HelpContentEnum
    {
        productInfo,
        userManual,
        theoryManual,
        webSite
    }

    /// <summary>
    /// Images of the program, kept as WPF resources of an assembly (WpfStyle's Images/...): as
    /// WPF image sources for the windows, as System.Drawing icons and images for the Windows
    /// Forms dialogs (read from the assembly's resources without WPF, so that these run where
    /// WPF does not: the class keeps no WPF-typed field).
    /// </summary>
    public static class ImageHelper
    {
        /// <summary>Icon of the program's windows.</summary>
        public static ImageSource Icon
        {
            get { return doGetImageSourceFromResource("WpfStyle", "Images/histra.ico"); }
        }

        public static ImageSource doGetImageSourceFromResource(string assemblyName, string path)
        {
            return new BitmapImage(new Uri("pack://application:,,,/" + assemblyName + ";component/" + path, UriKind.Absolute));
        }

        public static System.Drawing.Icon doGetIcon(string assemblyName, string path)
        {
            return new System.Drawing.Icon(GetResourceStream(assemblyName, path));
        }

        public static System.Drawing.Image doGetDrawingImage(string assemblyName, string path)
        {
            return System.Drawing.Image.FromStream(GetResourceStream(assemblyName, path));
        }

        /// <summary>
        /// The resource path of the assembly: WPF keeps its resources in "Name.g.resources",
        /// under their lower-case paths. FileNotFoundException when there is none.
        /// </summary>
        public static Stream GetResourceStream(string assemblyName, string path)
        {
            Assembly assembly = Assembly.Load(assemblyName);
            using (Stream s = assembly.GetManifestResourceStream(assemblyName + ".g.resources"))
            {
                if (s != null)
                    using (var reader = new ResourceReader(s))
                        foreach (DictionaryEntry e in reader)
                            if (string.Equals((string)e.Key, path.Replace('\\', '/'), StringComparison.OrdinalIgnoreCase) && e.Value is Stream data)
                            {
                                var copy = new MemoryStream();
                                data.CopyTo(copy);
                                copy.Position = 0;
                                return copy;
                            }
            }
            throw new FileNotFoundException("No resource " + path + " in " + assemblyName, path);
        }
    }
}
