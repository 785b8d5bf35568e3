using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using UtilityLibrary;
using UtilityLibrary.Tipi;
using UtilityLibrary.Units;
using XnaColor = Microsoft.Xna.Framework.Color;

namespace CommonIDEControls.CustomStandard
{
    /// <summary>
    /// Colour legend of the model view: a title, optionally a colour map (bands from the maximum
    /// down to the minimum, colour mode picker, editable extremes, refresh) and named colour items.
    /// Events come from the colour map's top row, a LegendItemControl, whose Tag the host uses to
    /// tell two legends apart.
    /// </summary>
    public class LegendControl : UserControl
    {
        public class ExtremeValuesEventArgs : EventArgs
        {
            public float minValue;
            public float maxValue;
            public ExtremeValuesEventArgs(float min, float max) { minValue = min; maxValue = max; }
        }
        public delegate void ExtremeValuesEventHandler(object sender, ExtremeValuesEventArgs arg);
        public event ExtremeValuesEventHandler ExtremeValuesEvent;

        public delegate void ColorModeEventHandler(object sender, ColorModeEnum colorMode);
        public event ColorModeEventHandler ColorModeEvent;

        public event EventHandler RefreshEvent;

        private readonly StackPanel _panel = new StackPanel();
        private readonly TextBlock _title = new TextBlock { FontWeight = FontWeights.Bold, Margin = new Thickness(2) };
        private readonly StackPanel _mapHeader = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(2) };
        private readonly ComboBox _comboMode = new ComboBox { MinWidth = 80 };
        private readonly Button _buttonRefresh = new Button { Content = "Refresh", Margin = new Thickness(4, 0, 0, 0) };
        private readonly StackPanel _items = new StackPanel();
        private LegendItemControl _maxItem;
        private LegendItemControl _minItem;
        private float _min;
        private float _max;
        private bool _filling;

        public LegendControl()
        {
            foreach (ColorModeEnum mode in Enum.GetValues(typeof(ColorModeEnum))) _comboMode.Items.Add(mode);
            _mapHeader.Children.Add(_comboMode);
            _mapHeader.Children.Add(_buttonRefresh);
            _mapHeader.Visibility = Visibility.Collapsed;
            _panel.Children.Add(_title);
            _panel.Children.Add(_mapHeader);
            _panel.Children.Add(_items);
            Content = _panel;

            _comboMode.SelectionChanged += (s, e) =>
            {
                if (_filling || _comboMode.SelectedItem == null) return;
                ColorModeEvent?.Invoke(EventSender, (ColorModeEnum)_comboMode.SelectedItem);
            };
            _buttonRefresh.Click += (s, e) => RefreshEvent?.Invoke(EventSender, EventArgs.Empty);
        }

        private object EventSender
        {
            get { return (object)_maxItem ?? this; }
        }

        /// <summary>Starts the legend: title and, when showColorMap, the colour map in colorMode over min..max.</summary>
        public void Init(string title, bool showColorMap, ColorModeEnum colorMode = ColorModeEnum.Histra, float min = 0, float max = 0, DimensionalFigureEnum figure = DimensionalFigureEnum.DEFAULT)
        {
            _title.Text = title;
            _min = min;
            _max = max;
            _mapHeader.Visibility = showColorMap ? Visibility.Visible : Visibility.Collapsed;
            _filling = true;
            _comboMode.SelectedItem = colorMode;
            _filling = false;
        }

        /// <summary>
        /// Fills the colour map with divisions + 1 rows from max down to min, each with the colour
        /// of its value in colorMode and the value in the default unit set written with format.
        /// The top and bottom values can be edited: that raises ExtremeValuesEvent.
        /// </summary>
        public void InitColorMap(float max, float min, DimensionalFigureEnum figure, ColorModeEnum colorMode, int divisions, string format)
        {
            _max = max;
            _min = min;
            _mapHeader.Visibility = Visibility.Visible;
            _filling = true;
            _comboMode.SelectedItem = colorMode;
            _filling = false;
            _items.Children.Clear();
            if (divisions < 1) divisions = 1;
            for (int k = 0; k <= divisions; k++)
            {
                float value = max - k * (max - min) / divisions;
                XnaColor c = CustomConverter.GetXNAColorFromValue(value, max, min, colorMode, divisions);
                float shown = UnitsManagement.UnitSetDefault.ConvertFromBase(value, figure);
                LegendItemControl item = new LegendItemControl(shown.ToString(format, CultureInfo.CurrentCulture), Color.FromArgb(c.A, c.R, c.G, c.B), k == 0 || k == divisions);
                if (k == 0) { _maxItem = item; item.ValueEdited += (s, text) => EditExtreme(figure, text, true); }
                if (k == divisions) { _minItem = item; item.ValueEdited += (s, text) => EditExtreme(figure, text, false); }
                _items.Children.Add(item);
            }
        }

        private void EditExtreme(DimensionalFigureEnum figure, string text, bool isMax)
        {
            float shown;
            if (!float.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out shown)) return;
            float value = UnitsManagement.UnitSetDefault.ConvertToBase(shown, figure);
            if (isMax) _max = value; else _min = value;
            ExtremeValuesEvent?.Invoke(isMax ? _maxItem : _minItem, new ExtremeValuesEventArgs(_min, _max));
        }

        /// <summary>Adds a row with a colour named as CustomConverter writes XNA colours.</summary>
        public void AddItem(string name, string colorName)
        {
            XnaColor c = CustomConverter.ConvertStringToXNAColor(colorName);
            _items.Children.Add(new LegendItemControl(name, Color.FromArgb(c.A, c.R, c.G, c.B), false));
        }

        /// <summary>Adds a row with the colour of a template.</summary>
        public void AddItem(string name, System.Drawing.Color color)
        {
            _items.Children.Add(new LegendItemControl(name, Color.FromArgb(color.A, color.R, color.G, color.B), false));
        }

        /// <summary>Adds the row of a spring/fibre phase with its name and colour for the response type.</summary>
        public void AddItem(PhaseEnum phase, ResponseTypeEnum responseType)
        {
            AddItem(CustomConverter.GetSpringPhaseEnumToString(phase, responseType), CustomConverter.GetXNAColorNameFromSpringPhaseEnum(phase, responseType));
        }

        public void Clear()
        {
            _items.Children.Clear();
            _maxItem = null;
            _minItem = null;
            _title.Text = "";
            _mapHeader.Visibility = Visibility.Collapsed;
        }
    }

    /// <summary>One row of a legend: colour swatch and text, the text editable for the colour map's extremes.</summary>
    public class LegendItemControl : UserControl
    {
        public event EventHandler<string> ValueEdited;

        public LegendItemControl(string text, Color color, bool editable)
        {
            StackPanel row = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(2, 1, 2, 1) };
            row.Children.Add(new Border { Width = 24, Height = 14, Background = new SolidColorBrush(color), BorderBrush = Brushes.Gray, BorderThickness = new Thickness(1), Margin = new Thickness(0, 0, 4, 0) });
            if (editable)
            {
                TextBox box = new TextBox { Text = text, MinWidth = 70 };
                box.LostFocus += (s, e) => { if (box.Text != text) { text = box.Text; ValueEdited?.Invoke(this, box.Text); } };
                box.KeyDown += (s, e) => { if (e.Key == Key.Enter && box.Text != text) { text = box.Text; ValueEdited?.Invoke(this, box.Text); } };
                row.Children.Add(box);
            }
            else
                row.Children.Add(new TextBlock { Text = text, VerticalAlignment = VerticalAlignment.Center });
            Content = row;
        }
    }
}
