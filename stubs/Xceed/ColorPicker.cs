// Stands in for the Xceed WPF Toolkit's ColorPicker: a drop-down of the named colours (plus the colour
// set from code when it has no name) holding SelectedColor and raising SelectedColorChanged.
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Xceed.Wpf.Toolkit
{
    public class ColorPicker : UserControl
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register("SelectedColor", typeof(Color), typeof(ColorPicker),
            new FrameworkPropertyMetadata(Colors.Black, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnSelectedColorChanged));
        public static readonly RoutedEvent SelectedColorChangedEvent = EventManager.RegisterRoutedEvent("SelectedColorChanged", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventHandler<Color>), typeof(ColorPicker));

        private readonly ComboBox _comboBox = new ComboBox();

        public ColorPicker()
        {
            foreach (PropertyInfo property in typeof(Colors).GetProperties(BindingFlags.Public | BindingFlags.Static))
                _comboBox.Items.Add(CreateItem((Color)property.GetValue(null), property.Name));
            _comboBox.SelectionChanged += (s, e) =>
            {
                ComboBoxItem item = _comboBox.SelectedItem as ComboBoxItem;
                if (item != null)
                    SelectedColor = (Color)item.Tag;
            };
            Content = _comboBox;
            SelectItem(SelectedColor);
        }

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public event RoutedPropertyChangedEventHandler<Color> SelectedColorChanged
        {
            add { AddHandler(SelectedColorChangedEvent, value); }
            remove { RemoveHandler(SelectedColorChangedEvent, value); }
        }

        private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ColorPicker picker = (ColorPicker)d;
            picker.SelectItem((Color)e.NewValue);
            picker.RaiseEvent(new RoutedPropertyChangedEventArgs<Color>((Color)e.OldValue, (Color)e.NewValue, SelectedColorChangedEvent));
        }

        /// <summary>
        /// Selects the item of the colour, adding one named by its #AARRGGBB code when no item has it.
        /// </summary>
        private void SelectItem(Color color)
        {
            foreach (ComboBoxItem item in _comboBox.Items)
            {
                if ((Color)item.Tag == color)
                {
                    _comboBox.SelectedItem = item;
                    return;
                }
            }
            _comboBox.SelectedIndex = _comboBox.Items.Add(CreateItem(color, color.ToString()));
        }

        private static ComboBoxItem CreateItem(Color color, string name)
        {
            StackPanel panel = new StackPanel { Orientation = Orientation.Horizontal };
            panel.Children.Add(new Rectangle { Width = 14, Height = 14, Margin = new Thickness(0, 0, 4, 0), Stroke = Brushes.Gray, Fill = new SolidColorBrush(color) });
            panel.Children.Add(new TextBlock { Text = name, VerticalAlignment = VerticalAlignment.Center });
            return new ComboBoxItem { Content = panel, Tag = color };
        }
    }
}
