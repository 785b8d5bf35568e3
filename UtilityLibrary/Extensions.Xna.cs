using System.Globalization;
using Microsoft.Xna.Framework;

namespace UtilityLibrary
{
    public static class Extensions
    {
        /// <summary>The coordinates of the point as "x; y; z", e.g. "1.5; 0; 2.25".</summary>
        public static string Print(this Vector3 v)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:0.###}; {1:0.###}; {2:0.###}", v.X, v.Y, v.Z);
        }
    }
}
