using System.Windows.Media;

namespace UtilityLibrary
{
    // WPF conversions, kept apart so that the other conversions load without WPF.
    public static partial class CustomConverter
    {
        /// <summary>"#292929" or "#FF00FF00" (or a colour name) as a frozen WPF brush.</summary>
        public static Brush GetSystemWindowsMediaBrushFromHtmlString(string htmlColor)
        {
            var brush = new SolidColorBrush((Color)ColorConverter.ConvertFromString(htmlColor));
            brush.Freeze();
            return brush;
        }
    }
}
