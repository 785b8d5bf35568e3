using System;
using System.Drawing;

namespace TeltaZo
{
    public static class ColorUti
    {
        public static bool IsNull(Color c)
        {
            return c.IsEmpty;
        }

        /// <summary>
        /// HTML form: a known color's name or "#RRGGBB"; FromHtml reads it back.
        /// </summary>
        public static string ToHtml(Color c)
        {
            return ColorTranslator.ToHtml(c);
        }

        public static Color FromHtml(string html)
        {
            return ColorTranslator.FromHtml(html);
        }

        /// <summary>
        /// Always "#RRGGBB", named colors included.
        /// </summary>
        public static string ToHtmlHex(Color c)
        {
            return "#" + c.R.ToString("X2") + c.G.ToString("X2") + c.B.ToString("X2");
        }

        /// <summary>
        /// Each of red, green and blue times the factor, kept within 0-255; alpha unchanged.
        /// </summary>
        public static Color Multiply(Color c, double factor)
        {
            return Color.FromArgb(c.A, Channel(c.R * factor), Channel(c.G * factor), Channel(c.B * factor));
        }

        /// <summary>
        /// The luminance grey of the color (0.299 R + 0.587 G + 0.114 B).
        /// </summary>
        public static Color ToGray(Color c)
        {
            int g = Channel(0.299 * c.R + 0.587 * c.G + 0.114 * c.B);
            return Color.FromArgb(c.A, g, g, g);
        }

        /// <summary>
        /// Scales each channel's distance from mid grey by the factor: below 1 lowers contrast.
        /// </summary>
        public static Color Contrast(Color c, double factor)
        {
            return Color.FromArgb(c.A, Channel(128 + (c.R - 128) * factor), Channel(128 + (c.G - 128) * factor), Channel(128 + (c.B - 128) * factor));
        }

        static int Channel(double v)
        {
            return (int)Math.Round(Math.Max(0, Math.Min(255, v)));
        }
    }
}
