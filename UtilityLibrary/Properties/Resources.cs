using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace UtilityLibrary.Properties
{
    /// <summary>The resources of Properties/Resources.resx (placeholder images).</summary>
    internal static class Resources
    {
        private static ResourceManager resourceMan;

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                // Created on first use. The name must match the embedded resource's full name, or
                // every lookup throws MissingManifestResourceException.
                if (resourceMan == null)
                    resourceMan = new ResourceManager("UtilityLibrary.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture { get; set; }

        internal static Bitmap HISTRA_BRIDGES_orizz_colore
        {
            get { return (Bitmap)ResourceManager.GetObject("HISTRA_BRIDGES_orizz_colore", Culture); }
        }
    }
}
