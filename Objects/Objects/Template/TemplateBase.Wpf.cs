using System.Windows.Media;

namespace Objects.Template
{
    // WPF member of the templates, apart so that code run without WPF never compiles it.
    public partial class TemplateBase
    {
        /// <summary>
        /// Brush of the template's colour, for the WPF drawings.
        /// </summary>
        public Brush Brush
        {
            get { return new SolidColorBrush(System.Windows.Media.Color.FromArgb(Color.A, Color.R, Color.G, Color.B)); }
        }
    }
}
