using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace IDEcontrols
{
    /// <summary>
    /// Clickable icon: shows the image at ImagePath (a pack URI of WpfStyle's images) stretched
    /// to the control's size. Clicks arrive through MouseLeftButtonDown; Tag carries the command.
    /// </summary>
    public class ImageIcon : UserControl
    {
        private readonly Image _image = new Image { Stretch = Stretch.Uniform };
        private string _imagePath;

        public ImageIcon()
        {
            Content = _image;
            Background = Brushes.Transparent;
        }

        public string ImagePath
        {
            get { return _imagePath; }
            set
            {
                _imagePath = value;
                _image.Source = string.IsNullOrEmpty(value) ? null : new BitmapImage(new Uri(value, UriKind.RelativeOrAbsolute));
            }
        }
    }
}
