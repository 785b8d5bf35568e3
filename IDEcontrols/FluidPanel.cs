using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;

namespace IDEcontrols
{
    /// <summary>
    /// Panel that lays its items out left to right in cells of ItemWidth x ItemHeight, wrapping to
    /// a new row when the width is used up (the toolbar's icon panels).
    /// </summary>
    public class FluidPanel : UserControl
    {
        private readonly WrapPanel _panel = new WrapPanel { Orientation = Orientation.Horizontal };
        private ObservableCollection<UIElement> _itemsSource;

        public FluidPanel()
        {
            Content = _panel;
        }

        public double ItemWidth
        {
            get { return _panel.ItemWidth; }
            set { _panel.ItemWidth = value; }
        }

        public double ItemHeight
        {
            get { return _panel.ItemHeight; }
            set { _panel.ItemHeight = value; }
        }

        /// <summary>
        /// The items shown; later additions and removals in the collection show at once.
        /// </summary>
        public ObservableCollection<UIElement> ItemsSource
        {
            get { return _itemsSource; }
            set
            {
                if (_itemsSource != null) _itemsSource.CollectionChanged -= ItemsSource_CollectionChanged;
                _itemsSource = value;
                if (_itemsSource != null) _itemsSource.CollectionChanged += ItemsSource_CollectionChanged;
                Fill();
            }
        }

        private void ItemsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Fill();
        }

        private void Fill()
        {
            _panel.Children.Clear();
            if (_itemsSource == null) return;
            foreach (UIElement item in _itemsSource) _panel.Children.Add(item);
        }
    }
}
