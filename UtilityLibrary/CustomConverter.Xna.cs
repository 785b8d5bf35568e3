using System;
using System.Globalization;
using Microsoft.Xna.Framework;
using UtilityLibrary.Tipi;

namespace UtilityLibrary
{
    // Conversions of XNA colours.
    public static partial class CustomConverter
    {
        /// <summary>"#AARRGGBB" or "#RRGGBB" (as a WPF colour prints) to an XNA colour.</summary>
        public static Color ConvertStringToXNAColor(string color)
        {
            string hex = color.TrimStart('#');
            uint argb = uint.Parse(hex, NumberStyles.HexNumber);
            if (hex.Length == 6)
                argb |= 0xFF000000;
            return new Color((int)((argb >> 16) & 0xFF), (int)((argb >> 8) & 0xFF), (int)(argb & 0xFF), (int)(argb >> 24));
        }

        public static string ConvertXNAColorToString(Color color)
        {
            return "#" + color.A.ToString("X2") + color.R.ToString("X2") + color.G.ToString("X2") + color.B.ToString("X2");
        }

        public static System.Drawing.Color GetSystemDrawingColorFromXnaColor(Color color)
        {
            return System.Drawing.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        /// <summary>
        /// The colour of value on the colour map between min and max; with steps > 0 the range is
        /// split into that many bands of one colour each.
        /// </summary>
        public static Color GetXNAColorFromValue(float value, float max, float min, ColorModeEnum colorMode, int steps)
        {
            float t = max > min ? (value - min) / (max - min) : 0f;
            t = Math.Max(0f, Math.Min(1f, t));
            if (steps > 0)
                t = Math.Min(steps - 1, (int)(t * steps)) / (float)Math.Max(1, steps - 1);
            ColorMapItem[] map = DefaultValues.ColorMap;
            for (int i = 1; i < map.Length; i++)
            {
                if (t <= map[i].Value)
                {
                    float span = map[i].Value - map[i - 1].Value;
                    float f = span > 0 ? (t - map[i - 1].Value) / span : 1f;
                    Color a = map[i - 1].Color, b = map[i].Color;
                    return new Color((int)Math.Round(a.R + (b.R - a.R) * f), (int)Math.Round(a.G + (b.G - a.G) * f), (int)Math.Round(a.B + (b.B - a.B) * f), (int)Math.Round(a.A + (b.A - a.A) * f));
                }
            }
            return map[map.Length - 1].Color;
        }
    }
}
