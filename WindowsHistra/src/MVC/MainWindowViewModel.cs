/*
 * View model for the main window. It exposes a dependency property for the visibility of the page
 * window and a path that draws a small gold circle. The visibility defaults to Collapsed. Change
 * notification goes through NotifyPropertyChanged, which the view model inherits from
 * ViewModelBase.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;

namespace WindowsHistra.MVC
{
    public class MainWindowViewModel : ViewModelBase
    {
        #region Proprietà finestra

        /// <summary>
        /// Restituisce o imposta la visibilità della PageWindow
        /// </summary>
        public System.Windows.Visibility isWindowModelVisible
        {
            get
            {
                return (System.Windows.Visibility)this.GetValue(isWindowModelVisibleProperty);
            }
            set
            {
                // The metadata callback also raises the notification, so a change made through the
                // setter notifies twice. A change made by a binding or style, which bypasses the
                // setter, still notifies once.
                this.SetValue(isWindowModelVisibleProperty, value);
                this.NotifyPropertyChanged("isWindowModelVisible");
            }
        }
        /// <summary>
        /// Dependency Property per la proprietà isWindowModelVisible
        /// </summary>
        public static readonly DependencyProperty isWindowModelVisibleProperty =
            DependencyProperty.Register("isWindowModelVisible",
                                        typeof(System.Windows.Visibility),
                                        typeof(MainWindowViewModel),
                                        new PropertyMetadata(Visibility.Collapsed, (d, e) => { (d as MainWindowViewModel).NotifyPropertyChanged("isWindowModelVisible"); }));

        #endregion

        #region Path

        public Path path_elementunlock
        {
            get
            {
                // Path
                Path oPath = new Path();

                // The ellipse has its center at (5,5) and a radius of 5, so the circle fills a 10
                // by 10 box from the origin.
                EllipseGeometry oEllipse = new EllipseGeometry();
                oEllipse.Center = new Point(5.0, 5.0);
                oEllipse.RadiusX = 5.0;
                oEllipse.RadiusY = 5.0;

                // Each read builds a new Path with a gold fill and a black stroke one unit thick.
                // Callers therefore never share one element, and a WPF element can have only one
                // parent.
                oPath = new Path { Fill = System.Windows.Media.Brushes.Gold, Stroke = System.Windows.Media.Brushes.Black, StrokeThickness = 1.0, Data = oEllipse };

                return oPath;
            }
        }

        #endregion
    }
}
